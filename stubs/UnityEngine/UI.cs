// Stand-in for UnityEngine.UI, the engine's UI controls (the engine can't be had here): nothing is drawn;
// a text and an input field keep their text, which the host prints and may set.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class InputField : MonoBehaviour
	{
		public string text = string.Empty;
	}
}

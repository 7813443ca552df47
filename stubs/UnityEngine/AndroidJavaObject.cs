// Stand-in for UnityEngine.AndroidJavaObject, a bridge to Java objects (there is no Java here): the type
// only, for the field that a plugin agent declares; nothing calls it.
namespace UnityEngine
{
	public class AndroidJavaObject { }
}

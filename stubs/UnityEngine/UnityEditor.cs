// Stand-in for the UnityEditor namespace (the editor can't be had here): editor-only helpers name it,
// and nothing in it is called at run time. A namespace exists in a library only through a type in it.
namespace UnityEditor
{
	internal static class EditorOnly { }
}

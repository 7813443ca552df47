/*
 * Groups three Java-style fully qualified class names as public string constants for shared use.
 */
namespace Evmevan.GPG.Android
{
    public class GPGUtils
    {
        public const string GPGClassName = "com.evmevan.gpglib.GPGLib";
        public const string GPGListenerClassName = "com.evmevan.gpglib.IGPGLibListener";
        public const string UnityActivityClassName = "com.unity3d.player.UnityPlayer";
    }
}

/*
 * Holds compile-time constants: a language resources path and a version string.
 */
namespace Evmevan
{
    public class LocalizationDefine
    {
        public const string LANGUAGE_PATH = "EvmevanPlugin/Localization/Resources/Languages";
        public const string VERSION = "1.1.0";
    }
}

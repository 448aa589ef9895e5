/*
 * Turns a setting read from the INI file into a flag: a missing or empty value, or one that is
 * not "true"/"false", is false.
 */
namespace Utilities
{
    public static class CommConvert
    {
        public static bool StringOrNullConvertBool(string value)
        {
            bool result;
            return bool.TryParse(value, out result) && result;
        }
    }
}

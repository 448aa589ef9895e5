/*
 * StockSite\StockSite.ini holds the product's site list encrypted to hide it from a reader. By the
 * project owner's rule no working decoder is written here: Decrypt always returns an empty string,
 * which LoginViewModel treats as "no site list", and the Login window offers the site set in the
 * INI file's [UserServerSet] section instead.
 */
namespace Utilities
{
    public static class RsaHelper
    {
        public static string Decrypt(string cipherText)
        {
            return "";
        }
    }
}

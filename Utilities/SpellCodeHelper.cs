/*
 * Gives the upper-case pinyin initials of a Chinese name, e.g. for searching and sorting the stock
 * list. GB2312 orders its first-level characters by pinyin, so a character's GB2312 code tells its
 * initial from the table of code ranges below. Characters outside that range (letters, digits,
 * second-level characters) are kept as they are.
 */
using System.Text;

namespace Utilities
{
    public static class SpellCodeHelper
    {
        private static readonly Encoding gb2312 = Encoding.GetEncoding("gb2312");

        // The first GB2312 code of each initial, then the end of the first-level characters.
        private static readonly int[] areaCodes = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52980, 53689, 54481, 55290 };
        private const string initials = "ABCDEFGHJKLMNOPQRSTWXYZ";

        public static string GetSpellCode(string chinese)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in chinese)
            {
                sb.Append(GetInitial(c));
            }
            return sb.ToString();
        }

        private static char GetInitial(char c)
        {
            byte[] bytes = gb2312.GetBytes(c.ToString());
            if (bytes.Length != 2)
                return c;
            int code = bytes[0] * 256 + bytes[1];
            for (int i = 0; i < initials.Length; i++)
            {
                if (code >= areaCodes[i] && code < areaCodes[i + 1])
                    return initials[i];
            }
            return c;
        }
    }
}

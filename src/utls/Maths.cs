/*
 * Character and digit helpers used by MString. CharToInt turns one decimal digit character into
 * its value and returns -1 for anything else, so callers can stop at the first non-digit.
 * IsDigitsOnly tells whether a character is a decimal digit, and cNumber maps a digit value back
 * to its character (cNumber[3] is '3').
 */
namespace utls
{
    public static class Maths
    {
        /// <summary>
        /// Digit characters indexed by their value, so no int.ToString is needed to write a digit.
        /// </summary>
        public static readonly char[] cNumber = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        /// <summary>
        /// 字符转数字，不是数字返回-1
        /// </summary>
        /// <param name="c">字符</param>
        /// <returns>0-9，或-1</returns>
        public static int CharToInt(char c)
        {
            // Only the ASCII digits count; other Unicode digits (full-width and the like) return -1.
            if (IsDigitsOnly(c))
                return c - '0';
            return -1;
        }

        /// <summary>
        /// 是否为数字字符
        /// </summary>
        public static bool IsDigitsOnly(char c)
        {
            return c >= '0' && c <= '9';
        }
    }
}

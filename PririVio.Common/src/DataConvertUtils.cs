/*
 * Formats a byte count as a KB, MB, GB or TB string with two decimals, choosing the unit from the
 * length of the number's default string form rather than from its value.
 */
namespace PririVio.Common
{
  public  class DataConvertUtils
    {
        public static string GetSize(double b)
        {
            // Lengths below 7 give KB, 7 to 9 give MB, 10 to 12 give GB, and 13 or more give TB; a
            // fraction's digits and point count too. Example: 1048576 has 7 characters, so GetMB
            // divides twice by 1024 and gives 1.00MB; 500 becomes 500/1024, shown as 0.49KB.
            if (b.ToString().Length < 7)
                return GetKB(b);
            else if (b.ToString().Length >= 7 && b.ToString().Length < 10)
                return GetMB(b);
            else if (b.ToString().Length >= 10 && b.ToString().Length <= 12)
                return GetGB(b);
            else if (b.ToString().Length >= 13)
                return GetTB(b);
            return string.Empty;

        }
        /// <summary>
        /// Each helper divides by 1024 once per unit step, and F2 rounds to two decimals.
        /// </summary>
        private static string GetTB(double b)
        {
            for (int i = 0; i < 4; i++)
            {
                b = b / 1024;
            }
            return string.Format("{0}TB", b.ToString("F2"));
        }
        private static string GetGB(double b)
        {
            for (int i = 0; i < 3; i++)
            {
                b = b / 1024;
            }
            return string.Format("{0}GB", b.ToString("F2"));//保留小数点后两位
        }

        private static string GetMB(double b)
        {
            for (int i = 0; i < 2; i++)
            {
                b = b / 1024;
            }
            return string.Format("{0}MB", b.ToString("F2"));
        }

        private static string GetKB(double b)
        {
            for (int i = 0; i < 1; i++)
            {
                b = b / 1024;
            }
            return string.Format("{0}KB", b.ToString("F2"));
        }
    }
}

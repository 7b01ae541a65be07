using System.Linq;
using System.Text.RegularExpressions;
using VistingDoctor.Data;

namespace VistingDoctor.UI
{
    public static class Utils
    {
        /// <summary>
        /// Drops decimal points, Latin or Arabic, so only whole numbers are typed.
        /// </summary>
        public static string CleanStringFromDecimalPoints(string text)
        {
            return text == null ? null : new string(text.Where(c => c != '.' && c != '٫').ToArray());
        }

        /// <summary>
        /// Turns Arabic-Indic digits into 0-9 and keeps everything else, leading zeros included.
        /// </summary>
        public static string ConvertArabicIntegerToEnglish(string text)
        {
            return text == null ? null : new string(text.Select(c => c >= '٠' && c <= '٩' ? (char)('0' + c - '٠') : c).ToArray());
        }

        public static bool IsValidMobile(string mobile)
        {
            return Regex.IsMatch(mobile, Constants.MOBILE_REGEX);
        }

        /// <summary>
        /// Ten digits, the first 1 for a citizen or 2 for a resident.
        /// </summary>
        public static bool IsValidIqama(string iqama)
        {
            return Regex.IsMatch(iqama, "^[12][0-9]{9}$");
        }
    }
}

/*
 * Holds app-wide constants: the language codes and their settings key, a doctor-list page size of
 * 10, input validation patterns and a reports address.
 */
namespace VistingDoctor.Data
{
    public static class Constants
    {
        public static string AR_LANG_CODE = "ar";
        public static string EN_LANG_CODE = "en";
        public static string LANG_KEY = "LANG_KEY";
        public static int DOCTORS_PAGE_SIZE = 10;

        #region Validation Constants
        /// <summary>
        /// Matches only text with no digits and none of the listed symbols; an empty string also
        /// matches.
        /// </summary>
        public static readonly string TEXT_REGEX = "^[^<_>%$*\\-&()\\d\\\\.^#@!,~+=:{}\"?/|;]*$";
        public static readonly string MOBILE_REGEX = "^(009665|\\+9665|05)(5|0|3|6|4|9|1|8|7)([0-9]{7})$";
        #endregion

        public static string REPORTS_URL = "https://reports.example/VisitingDoctors/Reports/MobileReports?lang=";
    }
}

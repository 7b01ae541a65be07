/*
 * Route names for NavigateAsync. Plain names match the class names that App registers and push
 * onto the current stack.
 */
namespace VistingDoctor.UI.Views
{
    /// <summary>
    /// Navigation names. A name starting with "/" replaces the whole page stack.
    /// </summary>
    public static class Pages
    {
        public const string LoginPage = "LoginPage";
        public const string LoginVerificationCodePage = "LoginVerificationCodePage";
        /// <summary>
        /// The side menu, then its navigation page, then home, so home shows inside the menu.
        /// </summary>
        public const string HOME_CLEAR_BACK = "/MainSlideMenu/TransitionNavigationPage/HomePage";
        /// <summary>
        /// Login opens in a navigation page with no side menu around it.
        /// </summary>
        public const string LOGIN_CLEAR_BACK = "/TransitionNavigationPage/LoginPage";
        public const string SearchVD = "SearchVD";
        public const string VDSearchResults = "VDSearchResults";
        public const string VDDetailsPage = "VDDetailsPage";
        public const string ReportsPage = "ReportsPage";
        /// <summary>
        /// Each of these form pages is registered in App with its own view model.
        /// </summary>
        public const string FillEnrollmentDataPage = "FillEnrollmentDataPage";
        public const string PeriodicEvalsListPage = "PeriodicEvalsListPage";
        public const string FillPeriodicEvaluationPage = "FillPeriodicEvaluationPage";
        public const string FillFinalEvaluationPage = "FillFinalEvaluationPage";
        public const string FillHospitalEvaluationPage = "FillHospitalEvaluationPage";
    }
}

using VistingDoctor.Data;
using VistingDoctor.UI.DependancyServices;
using Xamarin.Forms;
using Settings = VistingDoctor.Data.Settings.Settings;

namespace VistingDoctor.UI.Resx
{
    /// <summary>
    /// The app's language: stored under LANG_KEY as AR_LANG_CODE or EN_LANG_CODE, and the device
    /// language until one is chosen.
    /// </summary>
    public static class Language
    {
        static string Stored()
        {
            return Settings.GetValue(Constants.LANG_KEY, DependencyService.Get<ILocalize>().GetDeviceLanguage());
        }

        public static bool IsArabic()
        {
            return Stored() == Constants.AR_LANG_CODE;
        }

        /// <summary>
        /// The culture code sent as Accept-Language and appended to the reports address.
        /// </summary>
        public static string GetLangCode()
        {
            return IsArabic() ? "ar-SA" : "en-US";
        }

        public static FlowDirection GetFlowDirection()
        {
            return IsArabic() ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        /// <summary>
        /// Switches between Arabic and English, tells the platform, and announces the new culture to
        /// the translate extensions.
        /// </summary>
        public static void ChangeLanguage()
        {
            var lang = IsArabic() ? Constants.EN_LANG_CODE : Constants.AR_LANG_CODE;
            Settings.SetValue(Constants.LANG_KEY, lang);
            var localize = DependencyService.Get<ILocalize>();
            localize.SetLocale(lang);
            MessagingCenter.Send<object, CultureChangedMessage>(new object(), string.Empty, new CultureChangedMessage(localize.GetCurrentCultureInfo()));
        }
    }
}

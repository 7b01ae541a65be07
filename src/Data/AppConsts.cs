using System.Globalization;
using VistingDoctor.UI.Resx;

namespace VistingDoctor.Data
{
    public static class AppConsts
    {
        /// <summary>
        /// Applies the stored language to the strings, so AppResources follows it.
        /// </summary>
        public static void Init()
        {
            AppResources.Culture = new CultureInfo(Language.GetLangCode());
            CultureInfo.CurrentUICulture = AppResources.Culture;
        }
    }
}

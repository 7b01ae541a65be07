/*
 * Reads the current culture and device language, and sets the locale from a language string.
 */
using System.Globalization;

namespace VistingDoctor.UI.DependancyServices
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

        void SetLocale(string lang);

        string GetDeviceLanguage();
    }
}

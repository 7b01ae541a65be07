/*
 * Carries the culture picked by a language switch to MessagingCenter subscribers.
 */
using System.Globalization;

namespace VistingDoctor.UI.Resx
{
    public class CultureChangedMessage
    {
        public CultureChangedMessage(CultureInfo newCultureInfo)
        {
            NewCultureInfo = newCultureInfo;
        }

        public CultureInfo NewCultureInfo { get; private set; }
    }
}

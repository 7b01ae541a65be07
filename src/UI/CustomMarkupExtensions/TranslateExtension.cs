/*
 * Resolves a key written in XAML to a localized string from an embedded resource set. On iOS and
 * Android the culture is read from the platform when the extension is constructed, and later
 * culture-changed messages replace it. The resource manager is built once, on the first lookup,
 * and is shared by all instances.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VistingDoctor.UI.Resx;
using VistingDoctor.UI.DependancyServices;

namespace VistingDoctor.UI.CustomMarkupExtensions
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private const string ResourceId = "VistingDoctor.UI.Resx.AppResources";
        public string Text { get; set; }

        static readonly Lazy<ResourceManager> ResMgr = new Lazy<ResourceManager>(
                 () => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        /// <summary>
        /// On other platforms this stays null, and the lookup then falls back to the current UI
        /// culture.
        /// </summary>
        CultureInfo ci;

        public TranslateExtension()
        {
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
                // A new culture only affects later ProvideValue calls, and nothing here refreshes
                // strings that were already returned.
                MessagingCenter.Subscribe<object, CultureChangedMessage>(this, string.Empty, OnCultureChanged);
            }
        }

        private void OnCultureChanged(object s, CultureChangedMessage ccm)
        {
            ci = ccm.NewCultureInfo;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return "";
            }

            // A key with no entry in any culture falls back to the key itself, so Text "Save" with
            // no resource entry shows "Save".
            var translation = ResMgr.Value.GetString(Text, ci);

            if (translation == null)
            {
                translation = Text;
            }

            return translation;
        }
    }
}

using Xamarin.Forms;

namespace VistingDoctor.UI.CustomViews
{
    /// <summary>
    /// An entry whose FinalValue holds the typed text with English digits; it is set before any
    /// other TextChanged handler runs.
    /// </summary>
    public class BoxEntry : Entry
    {
        public static readonly BindableProperty FinalValueProperty =
            BindableProperty.Create(nameof(FinalValue), typeof(string), typeof(BoxEntry), null, BindingMode.TwoWay);

        public string FinalValue
        {
            get => (string)GetValue(FinalValueProperty);
            set => SetValue(FinalValueProperty, value);
        }

        public BoxEntry()
        {
            TextChanged += (s, e) => FinalValue = Utils.ConvertArabicIntegerToEnglish(e.NewTextValue ?? "");
        }
    }
}

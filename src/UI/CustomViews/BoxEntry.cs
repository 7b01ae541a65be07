using Xamarin.Forms;

namespace VistingDoctor.UI.CustomViews
{
    /// <summary>
    /// An entry whose FianlValue holds the typed text with English digits; it is set before any
    /// other TextChanged handler runs.
    /// </summary>
    public class BoxEntry : Entry
    {
        public static readonly BindableProperty FianlValueProperty =
            BindableProperty.Create(nameof(FianlValue), typeof(string), typeof(BoxEntry), null, BindingMode.TwoWay);

        public string FianlValue
        {
            get => (string)GetValue(FianlValueProperty);
            set => SetValue(FianlValueProperty, value);
        }

        public BoxEntry()
        {
            TextChanged += (s, e) => FianlValue = Utils.ConvertArabicIntegerToEnglish(e.NewTextValue ?? "");
        }
    }
}

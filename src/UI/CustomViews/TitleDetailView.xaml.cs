/*
 * Shows a key and a value through two two-way bindable string properties that default to empty.
 * The constructor points the element named View at the control itself, so the XAML inside can bind
 * straight to Key and Value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VistingDoctor.UI.CustomViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TitleDetailView : ContentView
    {
        public static BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(TitleDetailView), "", BindingMode.TwoWay);

        public static BindableProperty KeyProperty = BindableProperty.Create(nameof(Key), typeof(string), typeof(TitleDetailView), "", BindingMode.TwoWay);


        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
        public string Key
        {
            get => (string)GetValue(KeyProperty);
            set => SetValue(KeyProperty, value);
        }


        public TitleDetailView()
        {
            InitializeComponent();

            VerticalOptions = LayoutOptions.Start;
            // Setting the inner element's context rather than the control's leaves the control's
            // own BindingContext free for outside bindings to Key and Value.
            View.BindingContext = this;
        }
    }
}

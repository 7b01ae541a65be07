/*
 * Home page: its XAML is compiled at build time, and its direction comes from BaseContentPage.
 */
using Xamarin.Forms.Xaml;

namespace VistingDoctor.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : BaseContentPage
    {
        public HomePage()
        {
            InitializeComponent();
        }
    }
}

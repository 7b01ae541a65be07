using VistingDoctor.UI.Resx;
using Xamarin.Forms;

namespace VistingDoctor.UI.Views
{
    /// <summary>
    /// The side menu around the pages; a TOGGLE_MENU message opens or closes it.
    /// </summary>
    public partial class MainSlideMenu : FlyoutPage
    {
        public static readonly string TOGGLE_MENU = "TOGGLE_MENU";

        public MainSlideMenu()
        {
            InitializeComponent();
            FlowDirection = Language.GetFlowDirection();
            MessagingCenter.Subscribe<object>(this, TOGGLE_MENU, sender => IsPresented = !IsPresented);
        }
    }
}

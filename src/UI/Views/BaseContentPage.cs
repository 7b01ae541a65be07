using VistingDoctor.UI.Resx;
using Xamarin.Forms;

namespace VistingDoctor.UI.Views
{
    /// <summary>
    /// Base of the app's pages: laid out in the language's direction.
    /// </summary>
    public class BaseContentPage : ContentPage
    {
        public BaseContentPage()
        {
            FlowDirection = Language.GetFlowDirection();
        }
    }
}

/*
 * Navigation page with a bindable transition type whose default depends on the language direction.
 * Both constructors apply the language's flow direction and white bar text.
 */
using VistingDoctor.UI.Resx;
using Xamarin.Forms;

namespace VistingDoctor.UI.Views
{
    public class TransitionNavigationPage:NavigationPage
    {
        /// <summary>
        /// The default is read once, when the static field is set up, so a later language change
        /// does not alter it.
        /// </summary>
        public static readonly BindableProperty TransitionTypeProperty =
            BindableProperty.Create(nameof(TransitionType),
                typeof(TransitionType),
                typeof(TransitionNavigationPage), 
                Language.IsArabic()?TransitionType.SlideFromRightIOS:TransitionType.SlideFromLeftIOS);

        public TransitionType TransitionType
        {
            get { 
                return (TransitionType)GetValue(TransitionTypeProperty); 
            }
            set
            {
                SetValue(TransitionTypeProperty, value);

            }
        }
        public TransitionNavigationPage():base()
        {
            FlowDirection=Language.GetFlowDirection();
            BarTextColor = Color.White;
        }
        public TransitionNavigationPage(Page root):base(root)
        {
            FlowDirection = Language.GetFlowDirection();
            BarTextColor = Color.White;
        }
    }
}

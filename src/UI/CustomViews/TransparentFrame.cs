/*
 * A Frame with a transparent background and border, no shadow and zero padding.
 */
using Xamarin.Forms;

namespace VistingDoctor.UI.CustomViews
{
    public class TransparentFrame:Frame
    {
        public TransparentFrame()
        {
            BackgroundColor = Color.Transparent;
            BorderColor = Color.Transparent;
            HasShadow = false;
            Padding = 0;
        }
    }
}

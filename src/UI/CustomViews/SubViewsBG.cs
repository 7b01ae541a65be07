/*
 * Fills a ContentView with a Forms9Patch image of the white box background resource, stretched in
 * both directions so it covers the whole view.
 */
using Forms9Patch;
using Xamarin.Forms;

namespace VistingDoctor.UI.CustomViews
{
    public class SubViewsBG : ContentView
    {
        public SubViewsBG()
        {
            var image = new Forms9Patch.Image()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = Forms9Patch.ImageSource.FromMultiResource("VistingDoctor.Resources.box_bg_white"),
            };
            Content = image;
        }
    }
}

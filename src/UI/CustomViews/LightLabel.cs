/*
 * A Label subclass that adds no members of its own.
 */
using Xamarin.Forms;

namespace VistingDoctor.UI.CustomViews
{
    public class LightLabel : Label
    {
    }
}

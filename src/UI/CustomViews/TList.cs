/*
 * Subclasses ListView and declares no members of its own.
 */
using Xamarin.Forms;

namespace VistingDoctor.UI.CustomViews
{
    public class TList : ListView
    {
        
    }
}

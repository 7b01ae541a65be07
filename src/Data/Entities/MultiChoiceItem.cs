/*
 * Holds one option in a multi-select list; IsSelected has no change notification, so bound views
 * do not refresh when it is set.
 */
using Xamarin.Forms;

namespace VistingDoctor.Data.Entities
{
    public class MultiChoiceItem
    {
        public MultiChoiceItem()
        {
        }

        public MultiChoiceItem(string Id,string Title, bool IsSelected)
        {
            this.Id = Id;
            this.Title = Title;
            this.IsSelected = IsSelected;
        }

        public string Title { get; set; }
        public bool IsSelected { get; set; }
        public string Id { get; set; }
    }
}

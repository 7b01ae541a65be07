namespace VistingDoctor.UI.Views
{
    public partial class VDSearchResults : BaseContentPage
    {
        public VDSearchResults()
        {
            InitializeComponent();
        }
    }
}

namespace VistingDoctor.UI.Views
{
    public partial class VDDetailsPage : BaseContentPage
    {
        public VDDetailsPage()
        {
            InitializeComponent();
        }
    }
}

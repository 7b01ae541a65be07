namespace VistingDoctor.UI.Views
{
    public partial class SearchVD : BaseContentPage
    {
        public SearchVD()
        {
            InitializeComponent();
        }
    }
}

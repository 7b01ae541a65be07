namespace VistingDoctor.UI.Views
{
    public partial class PeriodicEvalsListPage : BaseContentPage
    {
        public PeriodicEvalsListPage()
        {
            InitializeComponent();
        }
    }
}

namespace VistingDoctor.UI.Views
{
    public partial class FillPeriodicEvaluationPage : BaseContentPage
    {
        public FillPeriodicEvaluationPage()
        {
            InitializeComponent();
        }
    }
}

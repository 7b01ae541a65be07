/*
 * Final evaluation page: loads its XAML layout, with direction set by BaseContentPage.
 */
namespace VistingDoctor.UI.Views
{
    public partial class FillFinalEvaluationPage : BaseContentPage
    {
        public FillFinalEvaluationPage()
        {
            InitializeComponent();
        }
    }
}

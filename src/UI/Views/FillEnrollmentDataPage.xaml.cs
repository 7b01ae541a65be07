/*
 * Enrollment data page: loads its XAML layout, with direction set by BaseContentPage.
 */
namespace VistingDoctor.UI.Views
{
    public partial class FillEnrollmentDataPage : BaseContentPage
    {
        public FillEnrollmentDataPage()
        {
            InitializeComponent();
        }
    }
}

namespace VistingDoctor.UI.Views
{
    public partial class LoginPage : BaseContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
        }
    }
}

namespace VistingDoctor.UI.Views
{
    public partial class LoginVerificationCodePage : BaseContentPage
    {
        public LoginVerificationCodePage()
        {
            InitializeComponent();
        }
    }
}

/*
 * Checks the sign-in flows through the simulated phone: how the app starts, staff sign-in,
 * external and registered practitioners, and sign-in when device-token registration fails. Most
 * tests use the shared server from PhoneTest. One starts its own server instance with middleware
 * that refuses the token call, and points a freshly started phone at it.
 */
using System.Linq;
using System.Threading.Tasks;
using Host;
using Microsoft.AspNetCore.Builder;
using VisitingDoctors.Server;
using VistingDoctor.UI.Resx;
using VistingDoctor.UI.ViewModels;
using Xunit;

namespace VistingDoctor.Tests
{
    public class SignInTests : PhoneTest
    {
        [Fact]
        public void Start_opens_login_without_a_session_and_home_with_one()
        {
            // A new phone opens on the login page.
            ViewModel<LoginPageViewModel>();
            SignIn("admin", "Admin@123");

            // Restarting with the same server after sign-in goes straight home, so the session
            // outlives the restart.
            Phone.Start(url);

            ViewModel<HomePageViewModel>();
        }

        [Fact]
        public void Staff_sign_in_shows_name_role_and_task_count()
        {
            // An empty form raises the enter-username toast and stays on login.
            Phone.Tap("Sign in");
            Assert.True(Toasted(AppResources.enter_username));
            Assert.IsType<LoginPageViewModel>(Phone.CurrentPage.BindingContext);

            SignIn("dept.coordinator", "Dept@123");

            var home = ViewModel<HomePageViewModel>();
            // The task count loads after the home page, so it is awaited.
            Phone.WaitUntil(() => home.MyTasksCount != null);
            var user = store.FindUser("dept.coordinator");
            Assert.Equal(user.FullNameEn, home.UserName);
            Assert.Equal(AppResources.dept_coordinator, home.UserRoleName);
            Assert.Equal("12", home.MyTasksCount);
            Assert.True(Shows(user.FullNameEn) && Shows(AppResources.dept_coordinator) && Shows("12"));
        }

        [Fact]
        public void External_practitioner_signs_in_with_user_name_and_password()
        {
            Phone.Tap("Doctor");
            // The second picker option sets the doctor tab to the user-name and password sign-in
            // used below.
            Phone.Pick("Registered practitioner?", 1);
            // Back on the doctor tab, the type still follows the picker.
            Phone.Tap("Employee");
            Phone.Tap("Doctor");
            SignIn("ext.doctor", "Ext@12345");

            Assert.Equal("John Smith", ViewModel<HomePageViewModel>().UserName);
            // The device token reached the server with the sign-in.
            Assert.NotNull(store.FindUser("ext.doctor").DeviceToken);
        }

        [Fact]
        public void Sign_in_opens_home_when_registering_the_device_token_fails()
        {
            // Port 0 lets the system choose a free port; the bound address is read from Urls after
            // start.
            var refusing = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });
            refusing.Use((c, next) =>
            {
                // Only the token registration path gets a 500; every other request goes on to the
                // normal pipeline.
                if (!c.Request.Path.Value.EndsWith("/RegisterFireBaseToken")) return next(c);
                c.Response.StatusCode = 500;
                return Task.CompletedTask;
            });
            refusing.StartAsync().GetAwaiter().GetResult();
            try
            {
                // clearSettings starts the phone without settings kept from earlier runs.
                Phone.Start(refusing.Urls.First(), clearSettings: true);
                // No assertion follows; the test passes only if SignIn completes while the token
                // call fails.
                SignIn("admin", "Admin@123");
            }
            finally
            {
                // Stopping in finally shuts the extra server down even when sign-in fails.
                refusing.StopAsync().GetAwaiter().GetResult();
            }
        }

        [Fact]
        public void Registered_practitioner_signs_in_with_the_texted_code()
        {
            Phone.Tap("Doctor");
            // 0521234567 is rejected, matching the pattern test in RulesTests.
            Phone.Type("Mobile number", "0521234567");
            Phone.Type("Identity number", "1012345678");
            Phone.Tap("Sign in");
            Assert.True(Toasted(AppResources.enter_valid_mobile_no));

            // These are the Arabic digits the conversion test turns into 0551234567, and this
            // number is accepted.
            Phone.Type("Mobile number", "٠٥٥١٢٣٤٥٦٧");
            Phone.Tap("Sign in");
            ViewModel<LoginVerificationCodePageViewModel>();
            // SentCodes is keyed by identity number and holds the code the server sent for it.
            var code = store.SentCodes["1012345678"];
            Phone.Type("Verification code", code);
            Phone.Tap("Sign in");

            ViewModel<HomePageViewModel>();
            Phone.Settle();
            // After the UI settles, every progress dialog opened during sign-in has been closed.
            Assert.Equal(0, Phone.OpenProgressDialogs);
        }
    }
}

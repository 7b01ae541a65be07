/*
 * Drives the app end to end through PhoneTest's simulated phone against a server whose store the
 * tests change mid-run. The tests cover the Arabic switch and logout, opening a request from a
 * notification, an expired session, and a second user signing in after one. Each test signs in,
 * acts with Tap, Menu or Notify, then waits on view-model state, since pages load asynchronously.
 * Changing store.Sessions or a request's Status shows how the app reacts when the server's state
 * shifts under it.
 */
using Host;
using VisitingDoctors.Server;
using VistingDoctor.Data.Cache;
using VistingDoctor.UI.Resx;
using VistingDoctor.UI.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace VistingDoctor.Tests
{
    public class SessionTests : PhoneTest
    {
        [Fact]
        public void Menu_switches_to_arabic_and_logs_out_after_confirming()
        {
            SignIn("admin", "Admin@123");
            Phone.Menu();
            Phone.Tap(AppResources.language);

            // The wait ends only once home shows the Arabic full name, proving the switch reached
            // server-backed data as well as the layout.
            Phone.WaitUntil(() => Phone.CurrentPage?.BindingContext is HomePageViewModel home
                && home.UserName == store.FindUser("admin").FullNameAr);
            Assert.Equal(FlowDirection.RightToLeft, Phone.CurrentPage.FlowDirection);
            // AppResources now resolves in Arabic, so the resource lookup follows the language the
            // app picked.
            Assert.Equal("خطأ غير معروف", AppResources.unknown_error);
            Phone.Notify("vpr-1003");
            var details = ViewModel<VDDetailsPageViewModel>();
            Phone.WaitUntil(() => details.VDInfo.statusDisplayName != null);
            // The status name arrives in the chosen language.
            Assert.Equal("جديد", details.VDInfo.statusDisplayName);

            Phone.Back();
            Phone.Menu();
            Phone.Tap(AppResources.logout);
            // Logout asks for confirmation before acting.
            Assert.NotNull(Phone.PendingConfirm);
            Phone.Answer(true);

            ViewModel<LoginPageViewModel>();
            Assert.False(LocalCache.IsUserLogged());
            // The cleared token reads back as an empty string, not null.
            Assert.Equal("", LocalCache.GetUserToken());
        }

        [Fact]
        public void A_tapped_notification_opens_its_request()
        {
            SignIn("facility.coordinator", "Facility@123");

            Phone.Notify("vpr-1019");

            var details = ViewModel<VDDetailsPageViewModel>();
            Phone.WaitUntil(() => details.VDInfo.fullName != null);
            Assert.Equal("vpr-1019", details.VDInfo.id);
            Assert.True(details.ShowPeriodicEval);

            // Going back past the first page leaves the request open.
            Phone.Invoke(() => details.NavigateBack(9));
            // The same view-model instance stays current, so no page was rebuilt or replaced.
            Assert.Same(details, Phone.CurrentPage.BindingContext);
        }

        [Fact]
        public void An_expired_session_offers_sign_in_and_a_refused_action_shows_the_server_message()
        {
            SignIn("admin", "Admin@123");
            Phone.Notify("vpr-1004");
            var details = ViewModel<VDDetailsPageViewModel>();
            Phone.WaitUntil(() => details.ShowAcceptReject);
            // The request is approved on the server after the page loaded, so the accept the app
            // sends is refused.
            store.FindRequest("vpr-1004").Status = Status.Approved;
            Phone.Tap(AppResources.accept);
            // The expected toast is built from the server's Messages helper for the approved
            // state, so the app must show the server's text.
            Phone.WaitUntil(() => Toasted(Messages.Get(false, "state", Status.Approved)));

            // Dropping every session makes the next authenticated call fail.
            store.Sessions.Clear();
            Phone.Back();
            Phone.Tap(AppResources.my_tasks);
            var list = ViewModel<VDSearchResultsViewModel>();
            Phone.WaitUntil(() => list.AuthRequired);
            Assert.Equal(AppResources.re_login_msg, list.ErrorMessage);
            // The re-login message is set on the view model and also shown on screen.
            Assert.True(Shows(AppResources.re_login_msg));

            // The toast's action leads back to the login page.
            Phone.RunToastAction();
            ViewModel<LoginPageViewModel>();
        }

        [Fact]
        public void Another_user_signing_in_after_an_expired_session_sees_their_own_name_and_role()
        {
            SignIn("admin", "Admin@123");
            store.Sessions.Clear();
            Phone.Tap(AppResources.my_tasks);
            var list = ViewModel<VDSearchResultsViewModel>();
            Phone.WaitUntil(() => list.AuthRequired);
            Phone.Tap(AppResources.login);
            ViewModel<LoginPageViewModel>();

            SignIn("dept.coordinator", "Dept@123");

            var home = ViewModel<HomePageViewModel>();
            // Home shows the second user's name and role, not those kept from the admin session.
            Assert.Equal(store.FindUser("dept.coordinator").FullNameEn, home.UserName);
            Assert.Equal(AppResources.dept_coordinator, home.UserRoleName);
        }
    }
}

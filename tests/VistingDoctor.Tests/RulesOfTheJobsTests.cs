using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reactive.Linq;
using Host;
using Prism.Navigation;
using Refit;
using VistingDoctor.Data.Cache;
using VistingDoctor.Data.DataSources.Implementations;
using VistingDoctor.Data.Entities;
using VistingDoctor.Data.Repository.DataSources;
using VistingDoctor.Domain.Schedulers;
using VistingDoctor.UI.CustomViews;
using VistingDoctor.UI.Resx;
using VistingDoctor.UI.ViewModels;
using Xunit;

namespace VistingDoctor.Tests
{
    /// <summary>
    /// The rules the jobs rest on, run on the phone stand-in's platform.
    /// </summary>
    public class RulesOfTheJobsTests : PhoneTest
    {
        /// <summary>
        /// ApiException.Create is asynchronous, so the result is awaited by blocking; HandleFailure
        /// reads its status and body.
        /// </summary>
        static ApiException Api(HttpStatusCode status, string body) => ApiException.Create(
            new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1/"), HttpMethod.Post,
            new HttpResponseMessage(status) { Content = new StringContent(body) }, new RefitSettings()).GetAwaiter().GetResult();

        [Fact]
        public void State_flags_exclude_each_other_as_the_setters_say()
        {
            var vm = new BaseVDViewModel();
            vm.Error = true;
            vm.AuthRequired = true;
            vm.ShowRetry = true;
            // Set in the order Error, AuthRequired, ShowRetry, only the first and last stay on.
            Assert.True(vm.Error && vm.ShowRetry);
            Assert.False(vm.AuthRequired);

            vm.Loading = true;
            // Loading clears every failure flag, and Success in turn clears Loading.
            Assert.False(vm.Error || vm.ShowRetry || vm.AuthRequired);
            vm.Success = true;
            Assert.False(vm.Loading);
        }

        [Fact]
        public void Failures_pick_their_message_and_actions()
        {
            var vm = new BaseVDViewModel();
            // An invalid_grant body maps to the wrong-user-name message and also shows it as a
            // toast.
            vm.HandleFailure(Api(HttpStatusCode.BadRequest, "{\"error\":\"invalid_grant\"}"), 0, false, false);
            Assert.Equal(AppResources.username_not_correct, vm.ErrorMessage);
            Assert.True(Toasted(AppResources.username_not_correct));

            // With the default arguments the not_registered_practitioner body sets Error and its
            // own message.
            vm.HandleFailure(Api(HttpStatusCode.BadRequest, "{\"error\":\"not_registered_practitioner\"}"));
            Assert.Equal(AppResources.user_not_registered, vm.ErrorMessage);
            Assert.True(vm.Error);

            // With the third argument true the toast carries a retry action.
            vm.HandleFailure(Api(HttpStatusCode.ServiceUnavailable, ""), 0, true, false);
            Assert.Equal(AppResources.service_navailable, vm.ErrorMessage);
            Assert.Equal(AppResources.retry, Phone.Toasts.Last().ActionText);

            // A socket failure inside an HttpRequestException counts as no connection.
            vm.HandleFailure(new HttpRequestException("refused", new System.Net.Sockets.SocketException()), 0, false, false);
            Assert.Equal(AppResources.no_connection, vm.ErrorMessage);
            Assert.Equal(AppResources.no_connection, Phone.Toasts.Last().Text);

            // Any other exception falls back to the unknown-error message and offers retry.
            vm.HandleFailure(new InvalidOperationException("boom"));
            Assert.Equal(AppResources.unknown_error, vm.ErrorMessage);
            Assert.True(vm.ShowRetry);
        }

        [Fact]
        public void A_range_error_clears_only_when_the_range_becomes_valid()
        {
            var question = new EvaluationQuestion { HasError = true };
            // With To at 10, a From of 12 keeps the error while 3 makes the range valid and clears
            // it.
            question.RangeTo = 10;
            question.RangeFrom = 12;
            Assert.True(question.HasError);
            question.RangeFrom = 3;
            Assert.False(question.HasError);

            question.HasError = true;
            // Choosing an answer clears the error as well.
            question.SelectedAnswerID = "11";
            Assert.False(question.HasError);
        }

        [Fact]
        public void An_emptied_range_box_reads_as_not_entered()
        {
            var question = new EvaluationQuestion { IsRangeQuestion = true };
            Phone.Invoke(() =>
            {
                // Controls are built and changed on the phone's main thread through Invoke.
                var cell = new RangeQuestionView { BindingContext = question };
                var from = ((Xamarin.Forms.Grid)cell.View).Children.OfType<BoxEntry>().First();
                // An Arabic-Indic digit in the box reaches the question as 5.
                from.Text = "٥";
                Assert.Equal(5, question.RangeFromFinal);
                from.Text = "";
                Assert.Equal("-1", from.FinalValue);
            });
            // The -1 meaning not entered stays on the question after the box is emptied.
            Assert.Equal(-1, question.RangeFromFinal);
        }

        [Fact]
        public void Clearing_login_info_keeps_the_name_and_logging_out_clears_all()
        {
            var cache = new LocalCache();
            // Marks a user as logged in with a token and name, and stores user info.
            LocalCache.UserLogged(new LoginResponseEntity { access_token = "token", userName = "admin" });
            cache.SaveUserInfo("{}");
            Assert.True(LocalCache.IsUserLogged());

            // Clearing login info drops only the token: the name and user info stay, and the token
            // reads as an empty string.
            cache.ClearLoginInfo();
            Assert.False(LocalCache.IsUserLogged());
            Assert.Equal("", LocalCache.GetUserToken());
            Assert.Equal("admin", cache.GetUserName());
            Assert.Equal("{}", cache.GetUserInfo());

            // Logging out also removes user info (null) and the name (empty).
            LocalCache.UserLoggedOut();
            Assert.Null(cache.GetUserInfo());
            Assert.Equal("", cache.GetUserName());
        }

        [Fact]
        public void User_info_is_fetched_once_then_served_from_the_cache()
        {
            var cache = new LocalCache();
            // Uses the real cloud data store against the test server, with the cache holding login
            // and user info.
            var factory = new VDDataStoreFactory(new CloudVDDataStore(new CloudAPI()), cache);
            factory.SaveLoginInfo(factory.Login("admin", "Admin@123", "1").Wait());

            // Wait blocks for the observable's last value; the first call fetches from the server
            // and fills the cache, which the next line waits for.
            Assert.Equal("admin", factory.GetUserInfo().Wait().value.userName);
            Phone.WaitUntil(() => cache.GetUserInfo() != null);
            var name = store.FindUser("admin").FullNameEn;
            // The server-side rename must not show: the second call is answered from the cache.
            store.FindUser("admin").FullNameEn = "Renamed";

            Assert.Equal(name, factory.GetUserInfo().Wait().value.fullNameEn);
        }

        [Fact]
        public void Enrollment_of_an_external_practitioner_needs_visa_entries_and_a_later_end()
        {
            // Only validation runs here, so the view model is built without a navigation service.
            var vm = new FillEnrollmentDataPageViewModel(null, new SchedulerFacade(), null);
            // Practitioner type 3 is the value the assertion below shows marks the practitioner as
            // external.
            vm.OnNavigatedTo(new NavigationParameters
            {
                { FillEnrollmentDataPageViewModel.DOCTOR_ID, "vpr-1014" },
                { FillEnrollmentDataPageViewModel.PRACTITIONER_TYPE, 3 }
            });
            vm.ContractStartDateSelectedCommand.Execute(new DateTime(2027, 1, 10));
            // Start and end on the same day is refused with contract_start_before_end, so the end
            // must be strictly later.
            vm.ContractEndDateSelectedCommand.Execute(new DateTime(2027, 1, 10));
            // A valid salary leaves only the date and visa errors.
            vm.SalaryFinal = "9000";

            vm.SubmitCommand.Execute();

            Assert.True(vm.IsExternalPractitioner);
            Assert.Equal(AppResources.contract_start_before_end, vm.ContractEndErrorMsg);
            // External practitioners also need visa start, visa end and re-entry count, which were
            // never set.
            Assert.True(vm.VisaStartHasError && vm.VisaEndHasError && vm.ReentriesCountHasError);
            Assert.False(vm.SalaryHasError);
            Assert.True(Toasted(AppResources.fill_all_fields));
        }

        [Fact]
        public void A_radio_button_given_a_new_command_runs_it_once_a_tap()
        {
            int first = 0, second = 0;
            Phone.Invoke(() =>
            {
                var radio = new RadioButton { ClickedCommand = new Xamarin.Forms.Command(() => first++) };
                // Every tap recognizer on the content is fired, so a leftover handler for the old
                // command would show as first going above zero.
                radio.ClickedCommand = new Xamarin.Forms.Command(() => second++);
                foreach (var tap in radio.Content.GestureRecognizers.OfType<Xamarin.Forms.TapGestureRecognizer>().ToList()) tap.SendTapped(radio.Content);
            });
            Assert.Equal((0, 1), (first, second));
        }

        [Fact]
        public void Periodic_answers_are_checked_per_question_kind()
        {
            var vm = new FillPeriodicEvaluationPageViewModel(null, new SchedulerFacade(), null);
            // One question of each failing kind plus one valid range; a multi-select question with
            // an empty answer object counts as unanswered.
            var choice = new EvaluationQuestion { IsMultiSelectQuestion = true, questionAnswerDto = new() };
            var none = new EvaluationQuestion { IsRangeQuestion = true, RangeFromFinal = -1, RangeToFinal = -1 };
            var noTo = new EvaluationQuestion { IsRangeQuestion = true, RangeFromFinal = 5, RangeToFinal = -1 };
            var reversed = new EvaluationQuestion { IsRangeQuestion = true, RangeFromFinal = 8, RangeToFinal = 3 };
            // A range starting at 0 is valid, so only -1 means not entered.
            var valid = new EvaluationQuestion { IsRangeQuestion = true, RangeFromFinal = 0, RangeToFinal = 3 };
            foreach (var q in new[] { choice, none, noTo, reversed, valid }) vm.Items.Add(q);

            vm.SaveEvaluationCommand.Execute();

            Assert.Equal(AppResources.answer_question, choice.ErrorMessage);
            Assert.Equal(AppResources.answer_question, none.ErrorMessage);
            Assert.Equal(AppResources.to_required, noTo.ErrorMessage);
            Assert.Equal(AppResources.max_less_min, reversed.ErrorMessage);
            Assert.False(valid.HasError);
            // The failing questions raise a single answer-all toast.
            Assert.True(Toasted(AppResources.answe_all));

            // Save before anything loaded has nothing to send.
            new FillPeriodicEvaluationPageViewModel(null, new SchedulerFacade(), null).SaveEvaluationCommand.Execute();
            // A save with no questions loaded still reports answer-all, making the second toast.
            Assert.Equal(2, Phone.Toasts.Count(t => t.Text == AppResources.answe_all));
        }
    }
}

using System;
using System.Linq;
using Host;
using VisitingDoctors.Server;
using VistingDoctor.Data;
using VistingDoctor.UI.Resx;
using VistingDoctor.UI.ViewModels;
using Xam.Plugin.WebView.Abstractions;
using Xunit;

namespace VistingDoctor.Tests
{
    public class FormTests : PhoneTest
    {
        /// <summary>
        /// Matches on Kind exactly and on Text by substring; the empty default matches every item
        /// of that kind, so All("date") lists each date picker and [0], [1] pick the first and
        /// second.
        /// </summary>
        static ScreenItem[] All(string kind, string text = "") =>
            Phone.Items().Where(i => i.Kind == kind && i.Text.Contains(text)).ToArray();

        /// <summary>
        /// Signs in as admin, then opens the request through a notification carrying its id.
        /// </summary>
        static VDDetailsPageViewModel OpenRequest(string id)
        {
            SignIn("admin", "Admin@123");
            Phone.Notify(id);
            var details = ViewModel<VDDetailsPageViewModel>();
            // The details view model exists before its data arrives; waiting for the
            // practitioner's name keeps later taps from hitting a half-loaded page.
            Phone.WaitUntil(() => details.VDInfo.fullName != null);
            return details;
        }

        [Fact]
        public void Enrollment_is_submitted_after_the_empty_form_shows_its_errors()
        {
            OpenRequest("vpr-1013");
            Phone.Tap(AppResources.enrollment_data);
            var form = ViewModel<FillEnrollmentDataPageViewModel>();
            // Submitting the untouched form must raise the three required-field errors and show
            // their messages.
            Phone.Tap(AppResources.submit);
            Assert.True(form.ContractStartHasError && form.ContractEndHasError && form.SalaryHasError);
            Assert.True(Shows(AppResources.enter_contract_startdate) && Shows(AppResources.enter_salary));

            var dates = All("date");
            Phone.SetDate(dates[0].Number, new DateTime(2027, 2, 1));
            Phone.SetDate(dates[1].Number, new DateTime(2027, 12, 31));
            // Typing a value and then clearing it checks that an emptied salary box counts as
            // missing, while the dates set above clear the contract-end error.
            Phone.Type(AppResources.salary, "5000");
            Phone.Type(AppResources.salary, "");
            Phone.Tap(AppResources.submit);
            Assert.True(form.SalaryHasError && !form.ContractEndHasError);
            // The salary is typed in Arabic-Indic digits; the assertions below expect it stored as
            // 15000.
            Phone.Type(AppResources.salary, "١٥٠٠٠");
            Phone.Tap(AppResources.submit);

            // Waiting for the details page again means the submit has finished before the store is
            // read.
            ViewModel<VDDetailsPageViewModel>();
            var request = store.FindRequest("vpr-1013");
            Assert.Equal(Status.Enrolled, request.Status);
            Assert.Equal(15000m, request.Enrollment.Salary);
            Assert.Equal(new DateTime(2027, 2, 1), request.Enrollment.ContractStart);
        }

        [Fact]
        public void Periodic_evaluation_is_saved_and_a_cleared_range_is_reported()
        {
            var details = OpenRequest("vpr-1020");
            Phone.Tap(details.PeriodicEvalText);
            // Request vpr-1020 already has two periodic evaluations, so its link opens the list
            // rather than a form.
            Assert.Equal(2, ViewModel<PeriodicEvalsListPageViewModel>().EvalsList.Count);
            Phone.Back();
            // Two backs leave the list and then the details, so the next notification opens a
            // fresh details page.
            Phone.Back();
            Phone.Notify("vpr-1019");
            details = ViewModel<VDDetailsPageViewModel>();
            // For vpr-1019 the link text switches to the initial-evaluation label once the details
            // load, and the tap below finds the link by that label.
            Phone.WaitUntil(() => details.PeriodicEvalText == AppResources.initial_evaluation);
            Phone.Tap(AppResources.initial_evaluation);
            var form = ViewModel<FillPeriodicEvaluationPageViewModel>();
            // The form loads its questions asynchronously; tapping before Success would find no
            // choices.
            Phone.WaitUntil(() => form.Success);
            Phone.Tap(All("tap", "Good")[0].Number);
            Phone.Tap(All("tap", "Excellent")[1].Number);
            // Range boxes are labelled from and to, so the [0] and [1] indexes pick the first and
            // second range questions.
            var from = All("entry", AppResources.from);
            var to = All("entry", AppResources.to);
            Phone.Type(from[0].Number, "3");
            Phone.Type(to[0].Number, "9");
            Phone.Type(from[1].Number, "1");
            Phone.Type(to[1].Number, "4");
            // Clearing the second "to" box leaves a range with a start and no end, which save must
            // report as to_required.
            Phone.Type(to[1].Number, "");
            Phone.Tap(AppResources.save);
            Assert.True(Shows(AppResources.to_required));

            Phone.Type(to[1].Number, "4");
            Phone.Type(AppResources.notes, "On time");
            Phone.Tap(AppResources.save);

            ViewModel<VDDetailsPageViewModel>();
            // The saved evaluation must be closed, keep the notes, hold the chosen answer id and
            // the second range as typed (1 to 4).
            var evaluation = store.FindRequest("vpr-1019").PeriodicEvaluations.Single(e => e.Id == "pe-1019-2");
            Assert.True(evaluation.Closed);
            Assert.Equal("On time", evaluation.Notes);
            Assert.Contains(evaluation.Answers, a => a.McqEvaluationAnswerId == "24");
            Assert.Contains(evaluation.Answers, a => a.RangeFrom == 1 && a.RangeTo == 4);
        }

        [Fact]
        public void Final_evaluation_finishes_the_request()
        {
            OpenRequest("vpr-1021");
            Phone.Tap(AppResources.final_evaluation);
            ViewModel<FillFinalEvaluationPageViewModel>();
            Phone.Type(AppResources.lectures_count, "2");
            Phone.Type(AppResources.patients_count_telescope, "30");
            Phone.Type(AppResources.patients_count_operations, "12");
            Phone.Type(AppResources.patients_count_referral, "5");
            // The first choice labelled good is the one rating the final evaluation needs.
            Phone.Tap(All("tap", AppResources.good)[0].Number);
            Phone.Tap(AppResources.save);

            ViewModel<VDDetailsPageViewModel>();
            var request = store.FindRequest("vpr-1021");
            Assert.Equal(Status.Finished, request.Status);
            // The expected value is the four counts typed above in order, plus the chosen answer's
            // value.
            Assert.Equal(new FinalEvaluation(2, 30, 12, 5, "3"), request.FinalEvaluation);
        }

        [Fact]
        public void Facility_evaluation_is_blocked_by_a_missing_answer_then_saved()
        {
            OpenRequest("vpr-1020");
            Phone.Tap(AppResources.facility_evaluation);
            var form = ViewModel<FillHospitalEvaluationPageViewModel>();
            // The two yes choices answer the two yes/no questions; the six text fields below are
            // filled and the policies field is left empty.
            var yes = All("tap", AppResources.yes);
            Phone.Tap(yes[0].Number);
            Phone.Tap(yes[1].Number);
            foreach (var field in new[] { AppResources.dept_arrangements, AppResources.equipment_evaluation, AppResources.medical_services_evaluation,
                AppResources.performance_improvement, AppResources.visit_evaluation, AppResources.technical_evaluation })
            {
                Phone.Type(field, "Fine");
            }
            Phone.Tap(AppResources.save);
            Assert.True(form.PoliciesError);
            Assert.True(Toasted(AppResources.answe_all));
            // A blocked save must not reach the server, so the request still has no facility
            // evaluation.
            Assert.Null(store.FindRequest("vpr-1020").FacilityEvaluation);

            Phone.Type(AppResources.policies_evaluation, "Clear");
            Phone.Tap(AppResources.save);

            ViewModel<VDDetailsPageViewModel>();
            Assert.Equal("Clear", store.FindRequest("vpr-1020").FacilityEvaluation.Policy);
        }

        [Fact]
        public void Reports_load_in_the_language_go_back_inside_and_report_a_load_error()
        {
            SignIn("admin", "Admin@123");
            Phone.Tap(AppResources.reports);
            var reports = ViewModel<ReportsPageViewModel>();
            Phone.WaitUntil(() => reports.Success);
            var web = (FormsWebView)All("web")[0].Element;
            // The page loads the reports URL with the UI culture's name appended; PhoneTest pins
            // that culture to en-US.
            Assert.Equal(Constants.REPORTS_URL + "en-US", web.Source);

            Phone.Tap(All("link", "Enrolled")[0].Number);
            // Following a link inside the web view adds a second history entry, so CanGoBack turns
            // true.
            Phone.WaitUntil(() => web.CanGoBack && web.Content.Contains("1019"));
            // With web history to go back through, the app's back button steps back inside the web
            // view rather than leaving the page.
            Phone.Tap(AppResources.back);
            Phone.WaitUntil(() => !web.CanGoBack && web.Content.Contains("Total"));
            // Same view model instance proves the page was not left or rebuilt.
            Assert.Same(reports, Phone.CurrentPage.BindingContext);
            Phone.Tap(AppResources.back);
            ViewModel<HomePageViewModel>();

            // With the server stopped the load gets no answer, which the page must show as the
            // unknown-error message.
            server.StopAsync().GetAwaiter().GetResult();
            Phone.Tap(AppResources.reports);
            reports = ViewModel<ReportsPageViewModel>();
            Phone.WaitUntil(() => reports.Error);
            Assert.Equal(AppResources.unknown_error, reports.ErrorMessage);
        }
    }
}

/*
 * Covers the lists, search filters and request details against the seeded server store, signing in
 * under different roles. The paged list is checked for its page size of ten, load-more,
 * pull-to-refresh and the order of the two when they overlap, and for marking and then clearing a
 * failed refresh. Search is checked for its leading all entries and for narrowing by specialty.
 * The details page is checked for accept, reject needing notes, and a retry after a failed reload.
 */
using System.Linq;
using Host;
using VisitingDoctors.Server;
using VistingDoctor.UI.Resx;
using VistingDoctor.UI.ViewModels;
using Xunit;

namespace VistingDoctor.Tests
{
    public class ListTests : PhoneTest
    {
        /// <summary>
        /// Item numbers can change once a list reloads, so the list is looked up again before each
        /// pull.
        /// </summary>
        static int ListNumber() => Phone.Items().First(i => i.Kind == "list").Number;

        [Fact]
        public void My_tasks_page_by_ten_load_more_refresh_and_open_details()
        {
            SignIn("dept.coordinator", "Dept@123");
            Phone.Tap(AppResources.my_tasks);
            var list = ViewModel<VDSearchResultsViewModel>();
            // Ten items with more pages left shows the first page holds exactly ten.
            Phone.WaitUntil(() => list.VDItems.Count == 10 && list.HasMorePages);

            // A pull right after a load-more tap shows page 1 alone.
            var loadMore = (Xamarin.Forms.Button)Phone.Find(AppResources.load_more, "button").Element;
            var listView = (Xamarin.Forms.ListView)Phone.Items().First(i => i.Kind == "list").Element;
            // Both are sent inside one Invoke so the refresh starts while the load-more page is
            // still in flight; Settle then lets any late reply land before counting.
            Phone.Invoke(() => { loadMore.SendClicked(); listView.BeginRefresh(); });
            Phone.WaitUntil(() => !list.IsRefreshing);
            Phone.Settle();
            Assert.Equal(10, list.VDItems.Count);
            Assert.True(list.HasMorePages);

            Phone.Tap(AppResources.load_more);
            // Twelve after one load-more: the second page adds the last two and HasMorePages turns
            // off.
            Phone.WaitUntil(() => list.VDItems.Count == 12);
            Assert.False(list.HasMorePages);

            // A failed refresh is marked until a later one works.
            var sessions = store.Sessions.ToList();
            // Emptying the server's sessions makes the next list request fail; the copy taken
            // first lets them be put back by key.
            store.Sessions.Clear();
            Phone.Pull(ListNumber());
            Phone.WaitUntil(() => list.LoadMoreFail && !list.IsRefreshing);
            foreach (var session in sessions) store.Sessions[session.Key] = session.Value;
            Phone.Pull(ListNumber());
            // A working refresh goes back to page one, so the count returns to ten and the failure
            // flag clears.
            Phone.WaitUntil(() => list.VDItems.Count == 10 && !list.IsRefreshing);
            Assert.False(list.LoadMoreFail);

            var first = list.VDItems[0];
            // Tapping an item by its full name must open details for that same id.
            Phone.Tap(first.fullName);
            Assert.Equal(first.id, ViewModel<VDDetailsPageViewModel>().VDInfo.id);
        }

        [Fact]
        public void Approved_requests_list_holds_approved_and_later_requests()
        {
            SignIn("facility.coordinator", "Facility@123");
            Phone.Tap(AppResources.approved_requests);
            var list = ViewModel<VDSearchResultsViewModel>();
            Phone.WaitUntil(() => list.Success);
            // Loads every page, waiting for the count to grow after each tap so a tap never lands
            // before the previous page arrived.
            while (list.HasMorePages)
            {
                var count = list.VDItems.Count;
                Phone.Tap(AppResources.load_more);
                Phone.WaitUntil(() => list.VDItems.Count > count);
            }

            Assert.Equal(AppResources.approved_work_list, Phone.CurrentPage.Title);
            // Every request that is neither new nor rejected must appear; both sides are sorted
            // because the list order is not checked.
            var approved = store.Requests.Where(r => r.Status != Status.New && r.Status != Status.Rejected).Select(r => r.Id);
            Assert.Equal(approved.OrderBy(i => i), list.VDItems.Select(i => i.id).OrderBy(i => i));
        }

        [Fact]
        public void Search_filters_start_with_all_and_a_specialty_narrows_the_results()
        {
            SignIn("admin", "Admin@123");
            Phone.Tap(AppResources.search);
            var search = ViewModel<SearchVDViewModel>();
            Phone.WaitUntil(() => search.Success);
            // Both pickers start with an all entry at index 0.
            Assert.Equal(AppResources.all, search.SpecializationItems[0].text);
            Assert.Equal(AppResources.all, search.StatusItems[0].text);

            // The picker is driven by index, so the index of specialty "1" is looked up rather
            // than assumed.
            var specialty = search.SpecializationItems.ToList().FindIndex(i => i.value == "1");
            Phone.Pick(AppResources.specialty, specialty);
            Phone.Tap(AppResources.search);

            var list = ViewModel<VDSearchResultsViewModel>();
            Phone.WaitUntil(() => list.Success || list.NoContent);
            var expected = store.Requests.Where(r => r.Status == Status.Enrolled && r.SpecialtyId == "1").Select(r => r.Id);
            Assert.Equal(expected.OrderBy(i => i), list.VDItems.Select(i => i.id).OrderBy(i => i));
            // Guards the check above: some enrolled requests have another specialty, so a filter
            // that did nothing would fail here.
            Assert.True(store.Requests.Count(r => r.Status == Status.Enrolled) > expected.Count());
        }

        [Fact]
        public void Details_accept_a_new_request_and_reject_needs_notes()
        {
            SignIn("admin", "Admin@123");
            Phone.Notify("vpr-1002");
            var details = ViewModel<VDDetailsPageViewModel>();
            Phone.WaitUntil(() => details.ShowAcceptReject);
            // Reject without notes must flag the notes, toast a request for them and leave the
            // request new on the server.
            Phone.Tap(AppResources.reject);
            Assert.True(details.NotesError);
            Assert.True(Toasted(AppResources.fill_notes));
            Assert.Equal(Status.New, store.FindRequest("vpr-1002").Status);

            Phone.Type(AppResources.notes, "Missing papers");
            Phone.Tap(AppResources.reject);
            // A successful reject returns to the home page, which is awaited before reading the
            // store.
            ViewModel<HomePageViewModel>();
            Assert.Equal(Status.Rejected, store.FindRequest("vpr-1002").Status);
            Assert.Equal("Missing papers", store.FindRequest("vpr-1002").AdopterComments);

            Phone.Notify("vpr-1001");
            details = ViewModel<VDDetailsPageViewModel>();
            // Accept is only tapped once the details have loaded.
            Phone.WaitUntil(() => details.VDInfo.fullName != null);
            Phone.Tap(AppResources.accept);

            ViewModel<HomePageViewModel>();
            Assert.Equal(Status.Approved, store.FindRequest("vpr-1001").Status);
        }

        [Fact]
        public void Details_retry_after_a_failed_reload_shows_the_request_without_error_or_loading()
        {
            SignIn("admin", "Admin@123");
            Phone.Notify("vpr-1003");
            var details = ViewModel<VDDetailsPageViewModel>();
            Phone.WaitUntil(() => details.VDInfo.fullName != null);
            var practitioner = store.PractitionerOf(store.FindRequest("vpr-1003"));
            // Without its practitioner the server fails the reload with a 500.
            store.Practitioners.Remove(practitioner);
            // A pull on the refresh view reloads the details from the server.
            Phone.Pull(Phone.Items().First(i => i.Kind == "refresh").Number);
            Phone.WaitUntil(() => details.Error && details.ShowRetry);

            // Restoring the practitioner lets the retry succeed.
            store.Practitioners.Add(practitioner);
            Phone.Tap(AppResources.retry);

            Phone.WaitUntil(() => !details.IsBusy);
            Assert.True(details.Success);
            // After a successful retry neither the error text nor the loading text may stay on
            // screen.
            Assert.False(Shows(AppResources.unknown_error) || Shows(AppResources.loading));
        }
    }
}

/*
 * Sets up the app's container and its first screen. RegisterTypes makes the data layers single
 * shared instances, gives each resolve a new use case, and maps each page to its view model under
 * its class name. OnInitialized then applies the stored language and takes any stored reports
 * address. It also hooks tapped push notifications, then opens home or login depending on the
 * cached sign-in state. A tapped notification becomes an OPEN_REQUEST message that carries the
 * request id.
 */
using Plugin.FirebasePushNotification;
using Prism;
using Prism.Ioc;
using VistingDoctor.Data;
using VistingDoctor.Data.Cache;
using VistingDoctor.Data.DataSources.Implementations;
using VistingDoctor.Data.Repository.DataSources;
using VistingDoctor.Domain.Repository;
using VistingDoctor.Domain.Schedulers;
using VistingDoctor.Domain.UseCases;
using VistingDoctor.UI.ViewModels;
using VistingDoctor.UI.Views;
using Xamarin.Forms;
using Settings = VistingDoctor.Data.Settings.Settings;

namespace VistingDoctor.Launcher
{
    /// <summary>
    /// The app: registers its services and pages, then opens home for a signed-in user, else
    /// login.
    /// </summary>
    public class App : PrismApplication
    {
        /// <summary>
        /// Setting that, when stored, replaces Constants.REPORTS_URL.
        /// </summary>
        public static readonly string REPORTS_URL = "REPORTS_URL";

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<ISchedulerFacade, SchedulerFacade>();
            containerRegistry.RegisterSingleton<ILocalCache, LocalCache>();
            // One client for the whole app: its Authorization header is the session.
            containerRegistry.RegisterSingleton<CloudAPI>();
            // One data store behind one repository, shared by the whole app.
            containerRegistry.RegisterSingleton<IVDDataStore, CloudVDDataStore>();
            containerRegistry.RegisterSingleton<VDDataStoreFactory>();
            containerRegistry.RegisterSingleton<IVDRepository, VDRepository>();
            // These are not singletons: each resolve gets a new use case.
            containerRegistry.Register<SearchUseCase, SearchUseCase>();
            containerRegistry.Register<FillEnrollmentDataUseCase, FillEnrollmentDataUseCase>();

            // This page is registered without a view model; it is the navigation frame that the
            // clear-back paths in Pages pass through.
            containerRegistry.RegisterForNavigation<TransitionNavigationPage>();
            containerRegistry.RegisterForNavigation<MainSlideMenu, MainSlideMenuViewModel>();
            containerRegistry.RegisterForNavigation<LoginPage, LoginPageViewModel>();
            containerRegistry.RegisterForNavigation<LoginVerificationCodePage, LoginVerificationCodePageViewModel>();
            containerRegistry.RegisterForNavigation<HomePage, HomePageViewModel>();
            containerRegistry.RegisterForNavigation<SearchVD, SearchVDViewModel>();
            containerRegistry.RegisterForNavigation<VDSearchResults, VDSearchResultsViewModel>();
            containerRegistry.RegisterForNavigation<VDDetailsPage, VDDetailsPageViewModel>();
            containerRegistry.RegisterForNavigation<ReportsPage, ReportsPageViewModel>();
            containerRegistry.RegisterForNavigation<FillEnrollmentDataPage, FillEnrollmentDataPageViewModel>();
            containerRegistry.RegisterForNavigation<PeriodicEvalsListPage, PeriodicEvalsListPageViewModel>();
            containerRegistry.RegisterForNavigation<FillPeriodicEvaluationPage, FillPeriodicEvaluationPageViewModel>();
            containerRegistry.RegisterForNavigation<FillFinalEvaluationPage, FillFinalEvaluationPageViewModel>();
            containerRegistry.RegisterForNavigation<FillHospitalEvaluationPage, FillHospitalEvaluationPageViewModel>();
        }

        protected override void OnInitialized()
        {
            // This runs first so that the strings read by the first page follow the stored
            // language.
            AppConsts.Init();
            // With a null default, the built-in address stays unless a value has been stored.
            var reportsUrl = Settings.GetValue(REPORTS_URL, null);
            if (reportsUrl != null)
            {
                Constants.REPORTS_URL = reportsUrl;
            }
            // A static handler, so the app made again after a language switch replaces it.
            CrossFirebasePushNotification.Current.OnNotificationOpened -= NotificationOpened;
            CrossFirebasePushNotification.Current.OnNotificationOpened += NotificationOpened;
            // Both targets start with "/", so the page stack is replaced rather than pushed onto.
            NavigationService.NavigateAsync(LocalCache.IsUserLogged() ? Pages.HOME_CLEAR_BACK : Pages.LOGIN_CLEAR_BACK);
        }

        /// <summary>
        /// A tapped notification opens its request, or the task list when it names none.
        /// </summary>
        static void NotificationOpened(object source, FirebasePushNotificationResponseEventArgs e)
        {
            // For example, Data holding REQUEST_ID 42 gives "42". Missing Data or a missing key
            // gives "", and a null value gives null, which is turned into "" below.
            var requestId = e.Data != null && e.Data.TryGetValue(HomePageViewModel.REQUEST_ID, out var id) ? id?.ToString() : "";
            // An empty id still sends the message, and then it stands for the task list.
            MessagingCenter.Send((App)Current, HomePageViewModel.OPEN_REQUEST, requestId ?? "");
        }
    }
}

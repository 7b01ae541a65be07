/*
 * Drives the home screen: shows the user's name and role, sets which entries the role may use,
 * shows the count of the user's tasks and routes taps to other pages. User info comes from a
 * navigation parameter or, until one fetch succeeds, from the data store. Once applied, it is
 * forwarded to the side menu view model through MessagingCenter. While the page is visible it
 * handles OPEN_REQUEST messages from App by opening the task list or a request's details page. The
 * task count is fetched again on every navigation to this page.
 */
using Xamarin.Forms;
using System;
using System.Reactive.Linq;
using Prism.Commands;
using Prism.Navigation;
using VistingDoctor.UI.Resx;
using VistingDoctor.UI.Views;
using VistingDoctor.Data;
using VistingDoctor.Launcher;
using Prism.Common;
using VistingDoctor.Data.Entities;
using VistingDoctor.Domain.UseCases;
using VistingDoctor.Data.Repository.DataSources;
using VistingDoctor.Domain.Schedulers;

namespace VistingDoctor.UI.ViewModels
{
    public class HomePageViewModel : BaseVDViewModel 
    {
        public DelegateCommand MyTasksCommand { get; set; }
        public DelegateCommand ApprovedRequestsCommand { get; set; }
        public DelegateCommand SearchCommand { get; set; }
        public DelegateCommand ReportsCommand { get; set; }
        public DelegateCommand SideMenuCommand { get; set; }
        public DelegateCommand AppearingCommand { get; }
        public DelegateCommand DisappearingCommand { get;  }


        /// <summary>
        /// MessagingCenter message name: subscribed on Appearing and unsubscribed on Disappearing,
        /// so OPEN_REQUEST messages are handled only between those two events.
        /// </summary>
        public static string REQUEST_ID = "REQUEST_ID";
        public static string OPEN_REQUEST = "OPEN_REQUEST";
        public static readonly string USER_INFO;

        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { SetProperty(ref _UserName, value); }
        }

        private string _UserRoleName;
        public string UserRoleName
        {
            get { return _UserRoleName; }
            set { SetProperty(ref _UserRoleName, value); }
        }

        private string _UserRoleID;
        public string UserRoleID
        {
            get { return _UserRoleID; }
            set { SetProperty(ref _UserRoleID, value); }
        }

        private bool _HasViewRequestsAccess;
        public bool HasViewRequestsAccess
        {
            get { return _HasViewRequestsAccess; }
            set { SetProperty(ref _HasViewRequestsAccess, value); }
        }

        private bool _HasSearchAccess;
        public bool HasSearchAccess
        {
            get { return _HasSearchAccess; }
            set { SetProperty(ref _HasSearchAccess, value); }
        }

        private bool _GeneralAccess;
        public bool GeneralAccess
        {
            get { return _GeneralAccess; }
            set { SetProperty(ref _GeneralAccess, value); }
        }

        private bool _MyTasksEnabled;
        public bool MyTasksEnabled
        {
            get { return _MyTasksEnabled; }
            set { SetProperty(ref _MyTasksEnabled, value); }
        }

        private string _MyTasksCount;
        public string MyTasksCount
        {
            get { return _MyTasksCount; }
            set { SetProperty(ref _MyTasksCount, value); }
        }

        /// <summary>
        /// Set once user info has been applied, so later navigations back to this page skip the
        /// data store request.
        /// </summary>
        private bool userInfoLoaded;

        private readonly VDDataStoreFactory dataStoreFactory;
        private readonly ISchedulerFacade iSchedulerFacade;
        private readonly SearchUseCase searchUsecase;

        public HomePageViewModel(INavigationService navigationService,VDDataStoreFactory dataStoreFactory, SearchUseCase searchUsecase,  ISchedulerFacade iSchedulerFacade) : base(navigationService)
        {
            this.dataStoreFactory = dataStoreFactory;
            this.searchUsecase = searchUsecase;
            this.iSchedulerFacade = iSchedulerFacade;
            // Starts true; OpenMyTasks turns it off for the length of its navigation so the view
            // can block a second tap.
            MyTasksEnabled = true;

            MyTasksCommand = new DelegateCommand(OpenMyTasks);
            ApprovedRequestsCommand = new DelegateCommand(ShowApprovedRequests);
		
            // Opens the search page without parameters, and like OpenReports does not await the
            // navigation.
            SearchCommand = new DelegateCommand(()=> {
                navigationService.NavigateAsync(Pages.SearchVD);
            });
            ReportsCommand = new DelegateCommand(OpenReports);
            AppearingCommand = new DelegateCommand(RegisterMessages);
            DisappearingCommand = new DelegateCommand(()=> { MessagingCenter.Unsubscribe<App, string>(this, OPEN_REQUEST); });

            SideMenuCommand = new DelegateCommand(()=> {
                MessagingCenter.Send<object>(this, MainSlideMenu.TOGGLE_MENU);
            });
        }


        /// <summary>
        /// Applies user info from the parameter when present, otherwise fetches it while no fetch
        /// has yet succeeded; the task count is requested every time.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.ContainsKey(USER_INFO)) {
                UserInfoSuccess(parameters.GetValue<UserInfo>(USER_INFO));
            } else if (!userInfoLoaded) {
                subscription = dataStoreFactory.GetUserInfo()
                    .SubscribeOn(iSchedulerFacade.GetIOScheduler())
                    .ObserveOn(iSchedulerFacade.GetMainScheduler())
                    .Subscribe(UserInfoSuccess, UserInfoFail);
            }
            LoadMyTasksCount();
        }



        private void UserInfoSuccess(UserInfo info)
        {
            // Chooses the Arabic or English full name by current language and takes the role from
            // the first entry of roles only.
            UserName = Language.IsArabic() ? info.value.fullNameAr : info.value.fullNameEn;
            UserRoleID = info.value.roles[0].roleId;
            UserRoleName = Rules.GetRoleName(UserRoleID);
            HasSearchAccess = Rules.HasSearchAccess(UserRoleID);

            // Search access is checked first, and view-requests access only when search is denied;
            // if both end false, view-requests access is forced on, so afterwards at least one is
            // true. Example: a role with neither right gets HasViewRequestsAccess true.
            if (HasSearchAccess == false)
            {
                HasViewRequestsAccess = Rules.HasViewRequestsAccess(UserRoleID);
            }

            if (HasViewRequestsAccess == false && HasSearchAccess == false) {
                HasViewRequestsAccess = true;
            }
            userInfoLoaded = true;
            // Forwards the same info to the side menu view model under its USER_INFO message.
            MessagingCenter.Send<object, UserInfo>(this, MainSlideMenuViewModel.USER_INFO, info);
        }


        private void UserInfoFail(Exception err)
        {
            HandleFailure(err, 0, false, false);
        }


        /// <summary>
        /// Only totalItemCount of the result is used, shown as the string MyTasksCount.
        /// </summary>
        void LoadMyTasksCount() {
            subscription = searchUsecase.GetMyTasks(1, 1)
                .SubscribeOn(iSchedulerFacade.GetIOScheduler())
                .ObserveOn(iSchedulerFacade.GetMainScheduler())
                .Subscribe(SearchSuccess, SearchFailure);
        }


        private void SearchSuccess(SearchResults result)
        {
            MyTasksCount = result.value.totalItemCount.ToString();
            subscription.Dispose();
        }


        private void SearchFailure(Exception ex)
        {
            // A failed count request is ignored and MyTasksCount keeps its last value.
            subscription.Dispose();
        }



        private async void OpenMyTasks()
        {
            // Re-enabled only after the NavigateAsync task completes.
            MyTasksEnabled = false;
            NavigationParameters parameters = new NavigationParameters(){
                {VDSearchResultsViewModel.DATA_TYPE , VDSearchResultsViewModel.DataType.MyTasks }
            };
            await navigationService.NavigateAsync(Pages.VDSearchResults, parameters);
            MyTasksEnabled = true;
        }



        private void RegisterMessages() {
            MessagingCenter.Subscribe<App, string>(this, OPEN_REQUEST, (sender, args) => {
                OpenAlert(args);
            });
        }

        private async void OpenAlert(string alertId)
        {
            // A null or empty id opens the task list; any other id opens that request's details
            // page, passed under VDDetailsPageViewModel's REQUEST_ID key.
            if (string.IsNullOrEmpty(alertId))
            {
                OpenMyTasks();
            }
            else { 
                NavigationParameters p = new NavigationParameters();
                p.Add(VDDetailsPageViewModel.REQUEST_ID ,alertId);
                await navigationService.NavigateAsync(Pages.VDDetailsPage,p);
            }

        }



        private async void ShowApprovedRequests()
        {
            NavigationParameters parameters = new NavigationParameters
            {
                {VDSearchResultsViewModel.DATA_TYPE , VDSearchResultsViewModel.DataType.ApprovedRequests}
            };
            await navigationService.NavigateAsync(Pages.VDSearchResults, parameters);
        }



        private void OpenReports()
        {
            navigationService.NavigateAsync(Pages.ReportsPage);
        }


    }
}

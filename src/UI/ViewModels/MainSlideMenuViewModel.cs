/*
 * Backs the slide-out menu, which shows the signed-in user's name and role, signs out after a
 * confirmation dialog, and switches the app language. User data arrives as a USER_INFO
 * MessagingCenter message handled in the constructor, not through navigation parameters. Logout
 * first asks the menu view to close with a TOGGLE_MENU message. It then runs the confirmation and
 * the server logout, and on success navigates to the login page with the back stack cleared.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using VistingDoctor.Data;
using VistingDoctor.Data.Entities;
using VistingDoctor.Data.Repository.DataSources;
using VistingDoctor.UI.Resx;
using VistingDoctor.UI.Views;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;
using VistingDoctor.Domain.Schedulers;

namespace VistingDoctor.UI.ViewModels
{
    public class MainSlideMenuViewModel : BaseVDViewModel, INavigatedAware
    {
        #region fields
        /// <summary>
        /// Message name that other code sends with a UserInfo payload to fill the menu header.
        /// </summary>
        public static String USER_INFO = "USER_INFO";
        private readonly VDDataStoreFactory dataStoreFactory;
        private readonly ISchedulerFacade iSchedulerFacade;
        #endregion
        #region Properties

        #region Commands

        public DelegateCommand LogoutCommand { get; set; }
        public DelegateCommand LangCommand { get; set; }
        #endregion

        #region UserName


        string _UserName;
        public string UserName
        {
            get => _UserName;
            set => SetProperty(ref _UserName, value);
        }


        #endregion

        #region UserRoleName


        string _UserRoleName;
        public string UserRoleName
        {
            get => _UserRoleName;
            set => SetProperty(ref _UserRoleName, value);
        }


        #endregion

        #region UserRoleID


        string _UserRoleID;
        public string UserRoleID
        {
            get => _UserRoleID;
            set => SetProperty(ref _UserRoleID, value);
        }


        #endregion



        #region IsLogin


        string _IsLogin;
        public string IsLogin
        {
            get => _IsLogin;
            set => SetProperty(ref _IsLogin, value);
        }


        #endregion

        #region IsLogout


        bool _IsLogout;
        public bool IsLogout
        {
            get => _IsLogout;
            set => SetProperty(ref _IsLogout, value);
        }


        #endregion


        #endregion

        #region init
        public MainSlideMenuViewModel(INavigationService navigation, VDDataStoreFactory dataStoreFactory, ISchedulerFacade iSchedulerFacade) : base(navigation)
        {
            this.dataStoreFactory = dataStoreFactory;
            this.iSchedulerFacade = iSchedulerFacade;
            LogoutCommand = new DelegateCommand(Logout);
            LangCommand = new DelegateCommand(ChangeLanguage);
            // Takes the Arabic or English full name according to the current language, and uses
            // only the first role; an empty roles list throws here. The role name is derived from
            // the role id in the language that is active when the message arrives.
            MessagingCenter.Subscribe<object, VistingDoctor.Data.Entities.UserInfo>(this, USER_INFO, (sender, info) =>
            {
                UserName = Language.IsArabic() ? info.value.fullNameAr : info.value.fullNameEn;
                UserRoleID = info.value.roles[0].roleId;
                UserRoleName = Rules.GetRoleName(UserRoleID);

            });
        }
        #endregion

        #region Control
        private void Logout()
        {
            // ConfirmLogout is started without being awaited, so the menu toggles and this method
            // returns while the dialog is still open.
            HideMenu();
            ConfirmLogout();
        }
        /// <summary>
        /// After the language switch and the AppConsts reinit, only iOS refreshes the role name and
        /// reloads home with a cleared back stack. On other platforms this method does nothing
        /// more.
        /// </summary>
        private void ChangeLanguage()
        {
            Language.ChangeLanguage();
            AppConsts.Init();
          
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
            {
                UserRoleName = Rules.GetRoleName(UserRoleID);
                navigationService.NavigateAsync(Pages.HOME_CLEAR_BACK);
            }

        }

        private void HideMenu()
        {
            MessagingCenter.Send<object>(this, MainSlideMenu.TOGGLE_MENU);
        }

        /// <summary>
        /// Returns the user's choice, not the logout result. On confirm it starts the logout
        /// request and returns without waiting for it.
        /// </summary>
        private async Task<bool> ConfirmLogout()
        {
            bool confirmed = await UserDialogs.Instance.ConfirmAsync(AppResources.confirm_logout_message, AppResources.confirm_logout_title, AppResources.logout, AppResources.cancel);
            if (confirmed)
            {
                dataStoreFactory.Logout()
               .SubscribeOn(iSchedulerFacade.GetIOScheduler())
               .ObserveOn(iSchedulerFacade.GetMainScheduler())
               .Subscribe(
                   x =>
                   {
                       navigationService.NavigateAsync(Pages.LOGIN_CLEAR_BACK);
                   },
                   err =>
                   {
                       // No navigation happens on failure; the error goes to the inherited
                       // HandleFailure.
                       HandleFailure(err, 0, false, false);
                   }

               );
            }

            return confirmed;
        }
        #endregion
    }
}

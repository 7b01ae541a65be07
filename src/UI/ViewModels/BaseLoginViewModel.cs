/*
 * Abstract base for login screens that leaves checking input and sending the request to subclasses
 * and runs the shared steps after a successful login. The constructor registers for push
 * notifications and binds SignInCommand to DoSignIn. DoSignIn calls the subclass's Validate and
 * then SignIn. Subclasses report the result through LoginSuccess or LoginFailure. LoginSuccess
 * stores the response, waits for both the user info and a push-token registration result, then
 * navigates to the home page with that user info.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Acr.UserDialogs;
using Plugin.FirebasePushNotification;
using Prism.Commands;
using Prism.Ioc;
using Prism.Navigation;
using VistingDoctor.Data;
using VistingDoctor.Data.Entities;
using VistingDoctor.Data.Repository.DataSources;
using VistingDoctor.Domain.Schedulers;
using VistingDoctor.UI.Resx;
using VistingDoctor.UI.Views;
using Xamarin.Forms;

namespace VistingDoctor.UI.ViewModels
{
    public abstract class BaseLoginViewModel : BaseVDViewModel
    {
        protected const int USER_EMPLOYEE = 1;
        protected const int USER_INTERNAL_DOCTOR = 2;
        protected const int USER_EXTERNAL_DOCTOR = 3;


        protected readonly VDDataStoreFactory dataStoreFactory;
        protected readonly ISchedulerFacade iSchedulerFacade;

        public DelegateCommand SignInCommand { get; set; }

        /// <summary>
        /// Starts as USER_EMPLOYEE (1).
        /// </summary>
        protected int userType = USER_EMPLOYEE;

        public BaseLoginViewModel(INavigationService navigation,
                                  VDDataStoreFactory dataStoreFactory, ISchedulerFacade iSchedulerFacade
                                 ) : base(navigation)
        {
            this.dataStoreFactory = dataStoreFactory;
            this.iSchedulerFacade = iSchedulerFacade;

            CrossFirebasePushNotification.Current
                                         .RegisterForPushNotifications();
            SignInCommand = new DelegateCommand(DoSignIn);
        }

        void DoSignIn()
        {
            // When Validate returns false, no dialog appears and SignIn is not called. The dialog
            // shown here is hidden only in InfoSuccess or LoginFailure, so a SignIn that reaches
            // neither leaves it open.
            if (Validate())
            {
                ShowLoadingDialog();
                SignIn();
            }
        }
        protected abstract bool Validate();
        protected abstract void SignIn();

        protected void LoginSuccess(LoginResponseEntity loginResponse)
        {
            dataStoreFactory.SaveLoginInfo(loginResponse);
            var info = dataStoreFactory.GetUserInfo();
            var fireRes = RegisterToken();
            // CombineLatest emits only after both sources have emitted. Token errors are already
            // caught in RegisterToken, so a failed registration still lets navigation happen. Each
            // later emission from either source runs InfoSuccess again.
            Observable.CombineLatest(info, fireRes, (userInfo, tokenResponse) =>
            {
                return new { userInfo, tokenResponse };
            })
            .SubscribeOn(iSchedulerFacade.GetIOScheduler()).ObserveOn(iSchedulerFacade.GetMainScheduler())
            .Subscribe(result =>
            {
                InfoSuccess(result.userInfo, result.tokenResponse);
            }, LoginFailure);
        }

        protected IObservable<RegisterTokenResponse> RegisterToken()
        {
            var token = CrossFirebasePushNotification.Current.Token;
            // With no push token, or when registering it fails, a local failed response marked
            // isOwnResponse stands in, so login still completes.
            var ownResponse = Observable.Return(new RegisterTokenResponse() { success = false, isOwnResponse = true });
            if (string.IsNullOrEmpty(token))
            {
                return ownResponse;
            }
            else
            {
                // Catch swaps any error from the registration call for the local failed response.
                return dataStoreFactory.RegisterFireBaseToken(new RegisterTokenRequest() { Token = token })
                    .Catch(ownResponse);
            }
        }

        protected void InfoSuccess(UserInfo info, RegisterTokenResponse message)
        {
            HideLoadingDialog();
            NavigationParameters p = new NavigationParameters();
            p.Add(HomePageViewModel.USER_INFO, info);
            // The token response passed in is not used by this method.
            navigationService.NavigateAsync(Pages.HOME_CLEAR_BACK, p);
        }

        protected void LoginFailure(Exception error)
        {
            HideLoadingDialog();
            HandleFailure(error, 0, false, false, false);
        }
    }
}

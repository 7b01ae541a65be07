/*
 * Second step of the internal-doctor login. The iqama and mobile number arrive as navigation
 * parameters and are kept in fields that both the resend command and SignIn read. Validate only
 * requires a non-empty code and sets CodeHasError for the view. SignIn then logs in with the iqama
 * number as the user name, the code as the password and the tag "2".
 */
using System;
using System.Reactive.Linq;
using Prism.Commands;
using Prism.Navigation;
using VistingDoctor.Data;
using VistingDoctor.Data.Repository.DataSources;
using VistingDoctor.Domain.Schedulers;

namespace VistingDoctor.UI.ViewModels
{
    public class LoginVerificationCodePageViewModel :BaseLoginViewModel
    {
        #region Fields

        /// <summary>
        /// Parameter keys shared with LoginPageViewModel, which writes them when it navigates here.
        /// </summary>
        public static string MOBILE_NO = "MOBILE_NO";
        public static string IQAMA_NO = "IQAMA_NO";

        /// <summary>
        /// These stay null until OnNavigatedTo runs, so a resend or sign-in before navigation would
        /// send null values.
        /// </summary>
        string iqamaNumber;
        string mobileNumber;

        #endregion



        #region Commands

        public DelegateCommand ResendCommand { get; set; }

        #endregion

        #region Properties

        #region CodeHasError
        bool _CodeHasError;
        public bool CodeHasError
        {
            get => _CodeHasError;
            set => SetProperty(ref _CodeHasError, value);
        }
        #endregion

        #region ActivationCode
        string _ActivationCode;
        public string ActivationCode
        {
            get => _ActivationCode;
            set => SetProperty(ref _ActivationCode, value);
        }
        #endregion

        #region ActivationCodeFinalValue
        string _ActivationCodeFinalValue;
        public string ActivationCodeFinalValue
        {
            get => _ActivationCodeFinalValue;
            set => SetProperty(ref _ActivationCodeFinalValue, value);
        }
        #endregion


        #endregion
        #region init
        public LoginVerificationCodePageViewModel(INavigationService navigation, VDDataStoreFactory dataStoreFactory, ISchedulerFacade iSchedulerFacade) : base(navigation, dataStoreFactory, iSchedulerFacade)
        {
            // Shows the loading dialog itself; ResendSuccess hides it, and failures go through the
            // inherited LoginFailure.
            ResendCommand = new DelegateCommand(() => {
                ShowLoadingDialog();

                subscription = dataStoreFactory.SendVerificationCodeReq(iqamaNumber,mobileNumber)
                    .SubscribeOn(iSchedulerFacade.GetIOScheduler())
                    .ObserveOn(iSchedulerFacade.GetMainScheduler())
                    .Subscribe(ResendSuccess, LoginFailure);

            });
        }


        #endregion

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            mobileNumber = parameters.GetValue<string>(MOBILE_NO);
            iqamaNumber = parameters.GetValue<string>(IQAMA_NO);

        }

        private void ResendSuccess(Data.Entities.SendVerificationCodeRes res)
        {
            HideLoadingDialog();
            ShowToast(Resx.AppResources.code_sent_success);
        }

        /// <summary>
        /// Uses IsNullOrEmpty, so a whitespace-only code passes here, unlike the login page's
        /// checks. Only ActivationCodeFinalValue is checked, and ActivationCode is not read in this
        /// class.
        /// </summary>
        protected override bool Validate()
        {
            if (string.IsNullOrEmpty(ActivationCodeFinalValue))
            {
                CodeHasError = true;
                return false;
            }
            else
            {
                CodeHasError = false;
                return true;
            }
        }

        /// <summary>
        /// Sends the iqama from navigation rather than anything typed on this page, together with
        /// the entered code.
        /// </summary>
        protected override void SignIn()
        {
            subscription = dataStoreFactory.Login(iqamaNumber, ActivationCodeFinalValue, "2")
                .SubscribeOn(iSchedulerFacade.GetIOScheduler())
                .ObserveOn(iSchedulerFacade.GetMainScheduler())
                .Subscribe(LoginSuccess, LoginFailure);
        }
    }
}

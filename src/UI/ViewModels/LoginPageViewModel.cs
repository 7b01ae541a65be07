/*
 * Drives the login screen, which has an employee tab and a doctor tab; the doctor tab also has a
 * yes/no picker that splits doctors into registered (internal) and external ones. The tab handlers
 * and the picker command set the inherited userType, and the Validate and SignIn overrides branch
 * on it. Employees and external doctors sign in directly with user name and password, tagged "1".
 * Internal doctors instead request a verification code with their iqama and mobile number, and on
 * success the app moves to LoginVerificationCodePage with both values. Server calls run on the IO
 * scheduler and report back on the main scheduler, so the callbacks can set bound properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;

using Acr.UserDialogs;
using VistingDoctor.Data.Entities;
using VistingDoctor.Data.Repository.DataSources;
using VistingDoctor.UI.Resx;
using VistingDoctor.UI.Views;
using Prism.Commands;
using Prism.Navigation;
using VistingDoctor.Data;
using VistingDoctor.Domain.Schedulers;

namespace VistingDoctor.UI.ViewModels
{
    public class LoginPageViewModel : BaseLoginViewModel
    {


        #region Properties


        #region UserName
        string _username;
        public string UserName
        {
            get => _username;
            set => SetProperty(ref _username, value);
        }
        #endregion



        #region Password
        string _password;
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }
        #endregion


        #region LogoImg
        string _LogoImg;
        public string LogoImg
        {
            get => _LogoImg;
            set => SetProperty(ref _LogoImg, value);
        }
        #endregion


        #region TitleImage
        string _TitleImage;
        public string TitleImage
        {
            get => _TitleImage;
            set => SetProperty(ref _TitleImage, value);
        }
        #endregion


        #region IsEmployee
        /// <summary>
        /// The tab handlers always set IsEmployee and IsDoctor to opposite values, so only one tab
        /// is active at a time.
        /// </summary>
        bool _IsEmployee;
        public bool IsEmployee
        {
            get => _IsEmployee;
            set => SetProperty(ref _IsEmployee, value);
        }
        #endregion


        #region IsDoctor
        bool _IsDoctor;
        public bool IsDoctor
        {
            get => _IsDoctor;
            set => SetProperty(ref _IsDoctor, value);
        }
        #endregion


        #region IsRegisteredDoctor
        /// <summary>
        /// IsRegisteredDoctor and IsExternalDoctor are set as a pair from the picker index. The
        /// constructor starts with registered true and external false, which matches index 0.
        /// </summary>
        bool _IsRegisteredDoctor;
        public bool IsRegisteredDoctor
        {
            get => _IsRegisteredDoctor;
            set => SetProperty(ref _IsRegisteredDoctor, value);
        }
        #endregion


        #region IsExternalDoctor
        bool _IsExternalDoctor;
        public bool IsExternalDoctor
        {
            get => _IsExternalDoctor;
            set => SetProperty(ref _IsExternalDoctor, value);
        }
        #endregion



        #region AnswerSelectedName
        /// <summary>
        /// Label for the picker's current choice, copied from the Title of the selected DoctorType.
        /// </summary>
        string _AnswerSelectedName;
        public string AnswerSelectedName
        {
            get => _AnswerSelectedName;
            set => SetProperty(ref _AnswerSelectedName, value);
        }
        #endregion
        #region MobileNumber
        string _MobileNumber;
        public string MobileNumber
        {
            get => _MobileNumber;
            set => SetProperty(ref _MobileNumber, value);
        }
        #endregion

        #region MobileNumberFinal
        /// <summary>
        /// MobileNumber and IqamaNo have these Final counterparts, and validation and the
        /// verification request read only the Final ones.
        /// </summary>
        string _MobileNumberFinal;
        public string MobileNumberFinal
        {
            get => _MobileNumberFinal;
            set => SetProperty(ref _MobileNumberFinal, value);
        }
        #endregion

        #region IqamaNo
        string _IqamaNo;
        public string IqamaNo
        {
            get => _IqamaNo;
            set => SetProperty(ref _IqamaNo, value);
        }
        #endregion
        #region IqamaNoFinal
        string _IqamaNoFinal;
        public string IqamaNoFinal
        {
            get => _IqamaNoFinal;
            set => SetProperty(ref _IqamaNoFinal, value);
        }
        #endregion


        #region EmployeeButtonTextColor
        /// <summary>
        /// Hex colour strings for the tab captions: the active tab gets WHITE and the other gets
        /// LIGHT_GREEN.
        /// </summary>
        string _EmployeeButtonTextColor;
        public string EmployeeButtonTextColor
        {
            get => _EmployeeButtonTextColor;
            set => SetProperty(ref _EmployeeButtonTextColor, value);
        }
        #endregion

        #region DoctorButtonTextColor
        string _DoctorButtonTextColor;
        public string DoctorButtonTextColor
        {
            get => _DoctorButtonTextColor;
            set => SetProperty(ref _DoctorButtonTextColor, value);
        }
        #endregion

        #region DoctorTypes
        /// <summary>
        /// Picker entries in a fixed order: index 0 is the "yes" answer mapped to
        /// USER_INTERNAL_DOCTOR, and index 1 is the "no" answer mapped to USER_EXTERNAL_DOCTOR. The
        /// index-based lookups in this class depend on this order.
        /// </summary>
        public ObservableCollection<DoctorType> items { get; set; }

        /// <summary>
        /// Plain auto-property with no change notification. It is read only when DoctorTypeChanged,
        /// DoctorClicked or the constructor run, so those see whatever the binding last wrote.
        /// </summary>
        public int DoctorTypeSelectedIndex { get; set; }
        #endregion


        #endregion


        #region Commands
        public DelegateCommand DoctorCommand { get; set; }
        public DelegateCommand EmployeeCommand { get; set; }

        public DelegateCommand DoctorTypeChanged { get; set; }


        #endregion


        #region Colors

        private const string WHITE = "#ffffff";

        private const string LIGHT_GREEN = "#a9cfbd";


        #endregion

        #region init
        /// <summary>
        /// Starts on the employee tab with the registered-doctor answer preselected and picks the
        /// Arabic or English logo and title image names. It then wires the commands and fills the
        /// picker list.
        /// </summary>
        public LoginPageViewModel(INavigationService navigationService, VDDataStoreFactory dataStoreFactory, ISchedulerFacade iSchedulerFacade) : base(navigationService, dataStoreFactory, iSchedulerFacade)
        {
            // EmployeeClicked only touches colours, flags and userType, so it can run before items
            // exists; DoctorClicked reads items and could not run this early.
            EmployeeClicked();
            IsRegisteredDoctor = true;

            LogoImg = Language.IsArabic() ? "login_logo" : "login_logo_en";
            TitleImage = Language.IsArabic() ? "login_title" : "login_title_en";

            DoctorCommand = new DelegateCommand(DoctorClicked);
            EmployeeCommand = new DelegateCommand(EmployeeClicked);
            // Recomputes everything that depends on the picker. Example: index 1 gives
            // IsExternalDoctor true, IsRegisteredDoctor false, the "no" label and userType
            // USER_EXTERNAL_DOCTOR, so the next Validate checks user name and password.
            DoctorTypeChanged = new DelegateCommand(() =>
            {
                IsExternalDoctor = DoctorTypeSelectedIndex != 0;
                IsRegisteredDoctor = DoctorTypeSelectedIndex == 0;
                AnswerSelectedName = items[DoctorTypeSelectedIndex].Title;
                userType = items[DoctorTypeSelectedIndex].Id;
            });
            items = new ObservableCollection<DoctorType>() {
                new DoctorType() {
                    Title = AppResources.yes,
                    Id=USER_INTERNAL_DOCTOR

                },
                new DoctorType() {
                    Title = AppResources.no,
                    Id=USER_EXTERNAL_DOCTOR
                }
            };
            // DoctorTypeSelectedIndex is still 0 here, so the label starts as the first entry. It
            // must run after items is filled.
            AnswerSelectedName = items[DoctorTypeSelectedIndex].Title;

        }

        #endregion


        void DoctorClicked()
        {
            DoctorButtonTextColor = WHITE;
            EmployeeButtonTextColor = LIGHT_GREEN;
            IsDoctor = true;
            IsEmployee = false;
            // The doctor tab takes the type its picker shows: registered (2) or external (3).
            userType = items[DoctorTypeSelectedIndex].Id;
        }

        void EmployeeClicked()
        {
            DoctorButtonTextColor = LIGHT_GREEN;
            EmployeeButtonTextColor = WHITE;
            IsDoctor = false;
            IsEmployee = true;
            userType = USER_EMPLOYEE;
        }






        /// <summary>
        /// A userType outside the three known values falls through both branches and starts no
        /// request. The request is kept in the inherited subscription field.
        /// </summary>
        protected override void SignIn()
        {

            // The third Login argument is "1" on this path, while the verification page passes
            // "2".
            if (userType == USER_EMPLOYEE || userType==USER_EXTERNAL_DOCTOR)
            {
                subscription = dataStoreFactory.Login(UserName, Password, "1")
                .SubscribeOn(iSchedulerFacade.GetIOScheduler())
                .ObserveOn(iSchedulerFacade.GetMainScheduler())
                .Subscribe(LoginSuccess, LoginFailure);
            }
            else if(userType==USER_INTERNAL_DOCTOR)
            {
                // Success continues in VerificationCodeSuccess, and errors share LoginFailure with
                // the password path.
                subscription = dataStoreFactory.SendVerificationCodeReq(IqamaNoFinal, MobileNumberFinal)
                    .SubscribeOn(iSchedulerFacade.GetIOScheduler())
                    .ObserveOn(iSchedulerFacade.GetMainScheduler())
                    .Subscribe(VerificationCodeSuccess, LoginFailure);
            }
        }

        /// <summary>
        /// Any userType other than the three known ones fails validation without showing a toast.
        /// </summary>
        protected override bool Validate()
        {
            switch (userType)
            {
                case USER_EMPLOYEE:
                    return ValidateUsernamePassword();
                case USER_INTERNAL_DOCTOR:
                    return ValidateMobileIqama();
                case USER_EXTERNAL_DOCTOR:
                    return ValidateUsernamePassword();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Whitespace-only input counts as missing. User name is checked first, so at most one
        /// toast shows per attempt.
        /// </summary>
        private bool ValidateUsernamePassword()
        {

            if (string.IsNullOrWhiteSpace(UserName))
            {
                ShowToast(AppResources.enter_username);
                return false;

            }


            if (string.IsNullOrWhiteSpace(Password))
            {
                ShowToast(AppResources.enter_password);
                return false;

            }

            return true;
        }

        /// <summary>
        /// Presence checks for both fields run before either format check, with mobile before iqama
        /// each time. Example: an empty mobile together with a malformed iqama reports only the
        /// missing mobile. The format rules are in Utils.IsValidMobile and Utils.IsValidIqama.
        /// </summary>
        private bool ValidateMobileIqama()
        {

            if (string.IsNullOrWhiteSpace(MobileNumberFinal))
            {
                ShowToast(AppResources.enter_mobile_no);
                return false;
            }


            if (string.IsNullOrWhiteSpace(IqamaNoFinal))
            {
                ShowToast(AppResources.enter_iqama_no);
                return false;
            }

            if (!Utils.IsValidMobile(MobileNumberFinal))
            {
                ShowToast(AppResources.enter_valid_mobile_no);
                return false;
            }

            if (!Utils.IsValidIqama(IqamaNoFinal))
            {
                ShowToast(AppResources.enter_valid_iqama_no);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ignores the response body, hides the loading dialog, and forwards the iqama and mobile
        /// number under the keys that LoginVerificationCodePageViewModel reads in OnNavigatedTo.
        /// </summary>
        private void VerificationCodeSuccess(SendVerificationCodeRes res)
        {
            HideLoadingDialog();
            NavigationParameters param = new NavigationParameters {
                { LoginVerificationCodePageViewModel.IQAMA_NO ,IqamaNoFinal},
                { LoginVerificationCodePageViewModel.MOBILE_NO ,MobileNumberFinal}

            };
            navigationService.NavigateAsync(Pages.LoginVerificationCodePage, param);
        }








    }
}

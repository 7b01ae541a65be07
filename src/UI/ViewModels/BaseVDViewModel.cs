/*
 * Holds the screen state, error handling and navigation helpers shared by view models built on
 * Prism's BindableBase. Seven bool flags describe which state a page shows. Setting one of them
 * true first resets the flags it conflicts with, then raises its own change. HandleFailure turns
 * an API or network exception into a localized ErrorMessage. For a full-screen error it sets these
 * flags; otherwise it hands off to ShowErrorToast, whose Retry and Login actions lead back to
 * RetryRequest and ShowLogin. Navigation uses the injected navigation service, while the loading
 * dialog and toasts use Acr.UserDialogs and a DependencyService IToast.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Net;
using System.Net.Http;
using VistingDoctor.Data.Entities;
using VistingDoctor.UI.DependancyServices;
using VistingDoctor.UI.Views;
using Xamarin.Forms;
using static Acr.UserDialogs.UserDialogs;
using Refit;
using Newtonsoft.Json;
using VistingDoctor.UI.Resx;

namespace VistingDoctor.UI.ViewModels {
    public class BaseVDViewModel : BindableBase, INavigationAware {
        protected INavigationService navigationService { get; }
        /// <summary>
        /// Set by ShowLoadingDialog and disposed by HideLoadingDialog. It is null until the first
        /// show, and only the most recent dialog is held, so each show should be paired with a hide
        /// before the next show.
        /// </summary>
        public IProgressDialog loadingDialog { get; private set; }
        public IDisposable subscription;

        #region Commands
        /// <summary>
        /// Built in Init by both constructors. RetryCommand always calls RetryRequest with code 0;
        /// other codes reach RetryRequest only through the retry actions of ShowErrorToast.
        /// </summary>
        public DelegateCommand RetryCommand { get; set; }
        public DelegateCommand LoginCommand { get; set; }
        public DelegateCommand BackCommand { get; set; }
        #endregion

        #region Properties
        /// <summary>
        /// Setting Loading true clears every other state flag, ShowRetry included, so starting a
        /// retry hides the retry button. Setting it false clears nothing else.
        /// </summary>
        public bool Loading {
            get { return _loading; }
            set {
                if (value) {
                    ShowRetry = false;
                    Error = false;
                    Success = false;
                    WaitLoading = false;
                    AuthRequired = false;
                    NoContent = false;
                }
                // The other flags are cleared before this field changes, so bound views see them
                // reset before Loading itself is raised.
                SetProperty(ref _loading, value);
            }
        }

        /// <summary>
        /// Success clears the other states but leaves ShowRetry as it was.
        /// </summary>
        public bool Success {
            get { return _success; }
            set {
                if (value) {
                    Loading = false;
                    Error = false;
                    WaitLoading = false;
                    AuthRequired = false;
                    NoContent = false;
                }
                SetProperty(ref _success, value);
            }
        }

        /// <summary>
        /// Error leaves AuthRequired and ShowRetry alone, which lets HandleFailure set Error first
        /// and then add either flag on top. The clears in every setter pass only false, and a false
        /// value clears nothing further, so the setters never recurse into each other.
        /// </summary>
        public bool Error {
            get { return _error; }
            set {
                if (value) {
                    Loading = false;
                    Success = false;
                    WaitLoading = false;
                    NoContent = false;
                }
                SetProperty(ref _error, value);
            }
        }

        public bool WaitLoading {
            get { return _waiting_for_load; }
            set {
                if (value) {
                    Loading = false;
                    Success = false;
                    Error = false;
                    AuthRequired = false;
                    NoContent = false;
                }
                SetProperty(ref _waiting_for_load, value);
            }
        }

        /// <summary>
        /// Leaves Error set, so an unauthorized response shows the error state and the login
        /// requirement together.
        /// </summary>
        public bool AuthRequired {
            get { return _auth_required; }
            set {
                if (value) {
                    Loading = false;
                    Success = false;
                    WaitLoading = false;
                    NoContent = false;
                }
                SetProperty(ref _auth_required, value);
            }
        }

        /// <summary>
        /// Leaves Error and ShowRetry as they were.
        /// </summary>
        public bool NoContent {
            get { return _no_content; }
            set {
                if (value) {
                    Loading = false;
                    Success = false;
                    WaitLoading = false;
                    AuthRequired = false;
                }
                SetProperty(ref _no_content, value);
            }
        }

        /// <summary>
        /// ShowRetry can sit alongside Error or Success; it ends only the loading, waiting and
        /// login-required states.
        /// </summary>
        public bool ShowRetry {
            get { return _showRetry; }
            set {
                if (value) {
                    Loading = false;
                    WaitLoading = false;
                    AuthRequired = false;
                }
                SetProperty(ref _showRetry, value);
            }
        }

        /// <summary>
        /// These message properties carry no state rules. Of them, only ErrorMessage is written in
        /// this class, by HandleFailure.
        /// </summary>
        public string NoContentMessage {
            get { return _no_message; }
            set {
                SetProperty(ref _no_message, value);
            }
        }

        public string LoadingMessage {
            get { return _loading_message; }
            set {
                SetProperty(ref _loading_message, value);
            }
        }

        public string ErrorMessage {
            get { return _error_message; }
            set {
                SetProperty(ref _error_message, value);
            }
        }

        public string BeforeLoadingMessage {
            get { return _before_loading_message; }
            set {
                SetProperty(ref _before_loading_message, value);
            }
        }



        private bool _loading;
        private bool _success;
        private bool _error;
        private bool _waiting_for_load;
        private bool _auth_required;
        private bool _no_content;
        private bool _showRetry;

        private string _no_message;
        private string _loading_message;
        private string _error_message;
        private string _before_loading_message;





        #endregion

        #region Constructor
        public BaseVDViewModel() {
            Init();
        }

        /// <summary>
        /// Pass the navigation service here; with the parameterless constructor, navigationService
        /// stays null and GoBack, ShowLogin and NavigateBack will throw.
        /// </summary>
        public BaseVDViewModel(INavigationService navigationService) {
            this.navigationService = navigationService;
            Init();
        }
        #endregion

        #region Navigation

        /// <summary>
        /// Shared by both constructors so the commands exist whether or not a navigation service
        /// was given.
        /// </summary>
        private void Init() {
            RetryCommand = new DelegateCommand(() => { RetryRequest(); });
            LoginCommand = new DelegateCommand(ShowLogin);
            BackCommand = new DelegateCommand(GoBack);
        }


        /// <summary>
        /// The base version only switches to the loading state. Subclasses override this to reissue
        /// the call identified by ReqCode, the same code passed to HandleFailure.
        /// </summary>
        public virtual void RetryRequest(int ReqCode = 0) {
            // Base behaviour: a retry only resets the page to the loading state, which clears
            // Error, ShowRetry and the other flags.
            Loading = true;
        }

        public virtual void GoBack() {
            // The returned task is not awaited, so GoBack returns before navigation finishes.
            this.navigationService.GoBackAsync();
        }

        /// <summary>
        /// Reached from LoginCommand and, through HandleUnAuth, from the login actions in
        /// ShowErrorToast.
        /// </summary>
        public async void ShowLogin() {
            await navigationService.NavigateAsync(Pages.LoginPage);
        }

        /// <summary>
        /// Rebuilds the current navigation path without its last backCount segments. For example,
        /// "/Nav/A/B/C" splits into five parts, the first empty; with backCount 1 the first four
        /// are kept, giving "/Nav/A/B/".
        /// </summary>
        public void NavigateBack(int backCount) {

            var backTo = "";
            var currentPath = navigationService.GetNavigationUriPath();
            var segments = currentPath.Split('/');
            // If backCount is at least the number of segments, the loop does not run and backTo
            // stays empty. A trailing '/' in the path yields an empty last segment, which counts
            // as one of the segments removed.
            for (int i = 0; i < segments.Length - backCount; i++) {
                backTo += segments[i] + "/";
            }
            // The path is a navigation path, not an address, so it is built as a relative Uri.
            navigationService.NavigateAsync(new Uri(backTo, UriKind.Relative), null, false, true);
        }
        #endregion

        #region Error methood
        /// <summary>
        /// Handle exception that may occur when calling API
        /// </summary>
        public void HandleFailure(Exception exception, int ReqCode = 0, bool ShowRetryButton = false, bool isFullScreen = true, bool isLogin = false) {
            // Error is set first so the states chosen below are layered on top of it; ShowRetry
            // and AuthRequired both leave Error set.
            if (isFullScreen)
                Error = true;
            // Refit's ApiException carries the HTTP status and the raw response body used below.
            if (exception is ApiException apiException) {
                switch (apiException.StatusCode) {
                    // Unlike every other case, the login prompt is shown even in full-screen mode.
                    case HttpStatusCode.Unauthorized:
                        ErrorMessage = UI.Resx.AppResources.re_login_msg;
                        ShowErrorToast(ErrorMessage, ReqCode, ShowRetryButton, true);
                        if (isFullScreen)
                            AuthRequired = true;
                        break;
                    case HttpStatusCode.BadRequest:
                        // The body is tested for these markers in order, and the first match wins.
                        // A body containing both "invalid_grant" and "errorMessage" therefore
                        // takes this branch.
                        if (apiException.Content.Contains("invalid_grant")) {
                            var badRequest = JsonConvert.DeserializeObject<BadRequestError>(apiException.Content);
                            // When the parsed body has no error_description, the generic
                            // wrong-username message is used.
                            ErrorMessage = badRequest.error_description??AppResources.username_not_correct;
                            if (!isFullScreen)
                                ShowErrorToast(ErrorMessage, ReqCode, ShowRetryButton);
                        }
                        else if (apiException.Content.Contains("not_registered_practitioner")) {
                            ErrorMessage = AppResources.user_not_registered;
                            if (!isFullScreen)
                                ShowErrorToast(ErrorMessage, ReqCode, ShowRetryButton);
                        }
                        else if (apiException.Content.Contains("errorMessage")) {
                            var badRequest = JsonConvert.DeserializeObject<BadRequestError>(apiException.Content);
                            ErrorMessage = badRequest.errorMessage;
                            if (!isFullScreen)
                                ShowErrorToast(ErrorMessage, ReqCode, ShowRetryButton);
                        }
                        else if (apiException.Content.Contains("error_description")) {
                            var badRequest = JsonConvert.DeserializeObject<BadRequestError>(apiException.Content);
                            ErrorMessage = badRequest.error_description;
                            if (!isFullScreen)
                                ShowErrorToast(ErrorMessage, ReqCode, ShowRetryButton);
                        }
                        else {
                            // Within BadRequest, only this unrecognized-body branch offers a
                            // retry; the recognized errors set only the message.
                            ErrorMessage = AppResources.bad_request;
                            ShowRetry = true;
                            if (!isFullScreen)
                                ShowErrorToast(ErrorMessage, ReqCode, ShowRetryButton);
                        }
                        break;
                    case HttpStatusCode.ServiceUnavailable:
                        ErrorMessage = UI.Resx.AppResources.service_navailable;
                        ShowRetry = true;
                        if (!isFullScreen)
                            ShowErrorToast(ErrorMessage, ReqCode, ShowRetryButton);
                        break;
                    default:
                        ErrorMessage = UI.Resx.AppResources.unknown_error;
                        ShowRetry = true;
                        if (!isFullScreen)
                            ShowErrorToast(ErrorMessage, ReqCode, ShowRetryButton);
                        break;
                }
            }
            else if (exception is HttpRequestException httpException) {
                // A WebException inner cause picks the message by its status; any other cause is
                // reported as no connection, as the WebException default is.
                if (httpException.InnerException is WebException webException) {
                    switch (webException.Status) {
                        case WebExceptionStatus.ConnectFailure:
                            ErrorMessage = UI.Resx.AppResources.no_connection;
                            break;
                        case WebExceptionStatus.Timeout:
                            ErrorMessage = UI.Resx.AppResources.request_timeout;
                            break;
                        default:
                            ErrorMessage = UI.Resx.AppResources.no_connection;
                            break;
                    }
                }
                else {
                    ErrorMessage = UI.Resx.AppResources.no_connection;
                }
                ShowRetry = true;
                if (!isFullScreen)
                    ShowErrorToast(ErrorMessage, ReqCode, ShowRetryButton);
            }
            else if (exception.Message.Contains("Unable to resolve host")) {
                ErrorMessage = UI.Resx.AppResources.no_connection;
                ShowRetry = true;
                if (!isFullScreen)
                    ShowErrorToast(ErrorMessage, ReqCode, ShowRetryButton);
            }
            else if (exception is WebException) {
                ErrorMessage = UI.Resx.AppResources.request_timeout;
                ShowRetry = true;
                if (!isFullScreen)
                    ShowErrorToast(ErrorMessage, ReqCode, ShowRetryButton);
            }
            else {
                ErrorMessage = UI.Resx.AppResources.unknown_error;
                ShowRetry = true;
                if (!isFullScreen)
                    ShowErrorToast(ErrorMessage, ReqCode, ShowRetryButton);
            }
        }

        /// <summary>
        /// The ShowRetry parameter shadows the property of the same name and controls only the
        /// button on this prompt, not the page state.
        /// </summary>
        public async void ShowErrorToast(string message, int ReqCode = 0, bool ShowRetry = false, bool ShowLogin = false) {
            // On Android, an action toast appears only when an action is requested; a plain
            // message goes through the platform IToast instead.
            if (Xamarin.Forms.Device.RuntimePlatform == Device.Android) {
                if (ShowRetry || ShowLogin) {
                    var config = new ToastConfig(message);
                    config.SetBackgroundColor(System.Drawing.Color.Black)
                        .SetMessageTextColor(System.Drawing.Color.White)
                        .SetDuration(TimeSpan.FromSeconds(3))
                        .SetPosition(ToastPosition.Top);
                    // Login takes precedence when both flags are true, so the toast carries a
                    // single action.
                    if (ShowLogin) {
                        config.SetAction(x => {
                            x.SetText(AppResources.login)
                            .SetAction(HandleUnAuth);
                        });
                    }
                    else if (ShowRetry) {
                        config.SetAction(x => {
                            x.SetText(AppResources.retry)
                            .SetAction(() => {
                                RetryRequest(ReqCode);
                            });
                        });
                    }
                    Instance.Toast(config);
                }
                else {
                    ShowToast(message);
                }
            }
            else if (Device.RuntimePlatform == Device.iOS) {
                if (ShowLogin) {
                    // The method is async void, so callers continue before the user answers.
                    var userResponse = await Instance.ConfirmAsync(message, "", AppResources.login, AppResources.cancel);
                    if (userResponse)
                        HandleUnAuth();
                }
                else if (ShowRetry) {
                    var userResponse = await Instance.ConfirmAsync(message, "",AppResources.retry, AppResources.cancel);
                    if (userResponse)
                        RetryRequest(ReqCode);
                }
                else {
                    ShowToast(message);
                }
            }
        }

        /// <summary>
        /// Used as the action for login prompts on both platforms.
        /// </summary>
        private void HandleUnAuth() {
            ShowLogin();
        }
        #endregion

        #region Loading
        /// <summary>
        /// An indeterminate progress dialog behind a black mask, with an empty title.
        /// </summary>
        public void ShowLoadingDialog() {
            var config = new ProgressDialogConfig {
                IsDeterministic = false,
                MaskType = MaskType.Black,
                Title = "",
            };
            // Replaces any earlier reference without disposing it.
            loadingDialog = Instance.Progress(config);

        }

        public void HideLoadingDialog() {
            // Any exception from disposing, including a null dialog when no show has happened, is
            // written to the console instead of propagating.
            try {
                loadingDialog.Dispose();
            }
            catch (Exception ee) {
                Console.Write(ee.StackTrace);
            }
        }
        #endregion

        #region Toast
        /// <summary>
        /// Resolves the platform IToast on every call.
        /// </summary>
        public void ShowToast(string message) {
            DependencyService.Get<IToast>()
                .ShowToas(message);
        }
        #endregion

        #region Base
        /// <summary>
        /// Empty navigation hooks for subclasses to override; the base class keeps no state across
        /// navigation.
        /// </summary>
        public virtual void OnNavigatedFrom(INavigationParameters parameters) { }
        public virtual void OnNavigatedTo(INavigationParameters parameters) { }
        public virtual void OnNavigatingTo(INavigationParameters parameters) { }
        #endregion
    }
}

/*
 * Backs a page that shows web reports: PageSource is the reports URL with the current language
 * code appended, and the view loads it. Loading is raised on arrival, a loaded page sets Success,
 * and a LOAD_ERROR message switches to an error state with a generic message and no retry. Back
 * handling goes both ways through MessagingCenter: DoBackCommand tells the view through
 * ReportsPage.BACK, and a GO_BACK message from elsewhere makes this view model go back.
 */
using System;
using VistingDoctor.Data;
using VistingDoctor.UI.Resx;
using VistingDoctor.UI.Views;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace VistingDoctor.UI.ViewModels
{
    public class ReportsPageViewModel : BaseVDViewModel
    {


        #region constants
        public static string GO_BACK = "Go_BACK";
        public static string LOAD_ERROR = "LOAD_ERROR";
        #endregion

        #region Properties

        #region Commands

        public DelegateCommand OnNavigationStartedCommand { get; set; }
        public DelegateCommand OnContentLoadedCommand { get; set; }
        public DelegateCommand DoBackCommand { get; set; }
        #endregion
        #region PageSource


        string _PageSource;
        public string PageSource
        {
            get => _PageSource;
            set => SetProperty(ref _PageSource, value);
        }


        #endregion


        #endregion

        #region init
        public ReportsPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            OnNavigationStartedCommand = new DelegateCommand(() => { Console.Write(""); });
            OnContentLoadedCommand = new DelegateCommand(() => { Success = true; });
            DoBackCommand = new DelegateCommand(() => { MessagingCenter.Send<object>(this, ReportsPage.BACK); });
            // These handlers are subscribed in the constructor and are not tied to navigation
            // events.
            MessagingCenter.Subscribe<object>(this, GO_BACK, (sender) => { GoBack(); });
            MessagingCenter.Subscribe<object>(this, LOAD_ERROR, (sender) => {
                ShowRetry = false;
                Error = true;
                this.ErrorMessage = AppResources.unknown_error;
            });

        }

        #endregion

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            Loading = true;
            PageSource = Constants.REPORTS_URL + Language.GetLangCode();
        }

        /// <summary>
        /// Runs the base retry handling, then rebuilds PageSource from the language that is current
        /// now.
        /// </summary>
        public override void RetryRequest(int ReqCode = 0)
        {
            base.RetryRequest(ReqCode);
            PageSource = Constants.REPORTS_URL + Language.GetLangCode();

        }

    }
}

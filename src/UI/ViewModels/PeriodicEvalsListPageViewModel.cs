/*
 * Shows a list of periodic evaluations passed in through navigation, opens the chosen one on
 * FillPeriodicEvaluationPage with its id and title, and then closes itself. While shown it sets
 * the static IS_PRESENT flag and listens for a BACK message that also closes it. OnNavigatedFrom
 * clears the flag and drops the listener.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VistingDoctor.Data.Entities;
using VistingDoctor.UI.Resx;
using VistingDoctor.UI.Views;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace VistingDoctor.UI.ViewModels
{
    public class PeriodicEvalsListPageViewModel : BaseVDViewModel
    {
        #region Queries
        public static readonly string ITEMS_LIST = "ITEMS_LIST";
        public static readonly string REQUEST_ID = "REQUEST_ID";
        public static readonly string BACK = "BACK";
        #endregion

        /// <summary>
        /// Static, so it reflects whichever instance was navigated to or from last, not any
        /// particular page.
        /// </summary>
        public static bool IS_PRESENT;

        #region init
        public PeriodicEvalsListPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            EvalsList = new ObservableCollection<PeriodicEvalItem>();
            ItemSelectedCommand = new DelegateCommand<PeriodicEvalItem>(OpenEvalDetails);
         }
        #endregion

        #region Properties


        #region Commands

        public DelegateCommand<PeriodicEvalItem> ItemSelectedCommand { get; }

        #endregion

        #region EvalsList


        public ObservableCollection<PeriodicEvalItem> EvalsList { get; set; }


        #endregion







        #region Fields


        string requestID;

        #endregion


        #endregion










        /// <summary>
        /// Starts the navigation to the fill page and then calls GoBack. NavigateAsync is not
        /// awaited, so both requests are issued in this order.
        /// </summary>
        void OpenEvalDetails(PeriodicEvalItem item)
        {


            NavigationParameters param = new NavigationParameters {
                 {
                    FillPeriodicEvaluationPageViewModel.PeriodicEvaluationID,item.Id
                 },
                { FillPeriodicEvaluationPageViewModel.PeriodicEvaluationTitle,item.Title}
            };
            navigationService.NavigateAsync(Pages.FillPeriodicEvaluationPage, param);

            GoBack();

        }





        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            IS_PRESENT = true;
            // Items are appended rather than replaced, so arriving again with ITEMS_LIST adds to
            // the entries already listed.
            if (parameters.ContainsKey(ITEMS_LIST))
            {
                parameters.GetValue<List<PeriodicEvalItem>>(ITEMS_LIST).ForEach(EvalsList.Add);
            }

            if (parameters.ContainsKey(REQUEST_ID))
            {
                requestID = parameters.GetValue<string>(REQUEST_ID);
            }

            // Paired with the Unsubscribe in OnNavigatedFrom, so each arrival subscribes again
            // after the previous departure removed the handler.
            MessagingCenter.Subscribe<object>(this, BACK, (sender) => { GoBack(); });
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            IS_PRESENT = false;
            MessagingCenter.Unsubscribe<object>(this, BACK);

        }
    }
}

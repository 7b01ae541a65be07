/*
 * Backs the search filter page. On first arrival it fetches the specialization and status lookups
 * through SearchUseCase and binds them to two pickers, with an "all" entry holding a null value at
 * the top of each list. Each picker's index setter copies the chosen entry's text into a name
 * property. DoSearch then sends the chosen values to VDSearchResults with the search data type,
 * where null means no filter. The fetch runs on the IO scheduler and fills the collections on the
 * main scheduler.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Threading.Tasks;
using VistingDoctor.Data.Entities;
using VistingDoctor.Domain.UseCases;
using VistingDoctor.UI.Resx;
using VistingDoctor.UI.Views;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;
using VistingDoctor.Domain.Schedulers;

namespace VistingDoctor.UI.ViewModels
{
    public class SearchVDViewModel : BaseVDViewModel
    {

        #region Properties

        #region Commands

        public DelegateCommand SearchCommand { get; set; }


        #endregion

        #region SpecializationItems



        public ObservableCollection<LookupItem> SpecializationItems { get; set; }


        #endregion



        #region StatusItems



        public ObservableCollection<LookupItem> StatusItems { get; set; }


        #endregion


        #region SpecializationSelectedIndex

        int _SpecializationSelectedIndex;
        public int SpecializationSelectedIndex
        {
            get => _SpecializationSelectedIndex;
            // Index -1 means no selection: it skips the lookup and leaves the previous name in
            // place. Any other value must be a valid index into SpecializationItems, and the name
            // is set before the index changes.
            set
            {
                if (value != -1)
                {
                    SpecializationSelectedName = SpecializationItems[value].text;
                }
                SetProperty(ref _SpecializationSelectedIndex, value);
            }
        }
        #endregion


        #region SpecializationSelectedName

        String _SpecializationSelectedName;
        public String SpecializationSelectedName
        {
            get => _SpecializationSelectedName;
            set => SetProperty(ref _SpecializationSelectedName, value);
        }
        #endregion


        #region StatusSelectedName

        String _StatusSelectedName;
        public String StatusSelectedName
        {
            get => _StatusSelectedName;
            set => SetProperty(ref _StatusSelectedName, value);
        }
        #endregion


        #region StatusSelectedIndex

        int _StatusSelectedIndex;
        public int StatusSelectedIndex
        {
            get => _StatusSelectedIndex;
            // Same rule as SpecializationSelectedIndex: -1 skips the lookup, and any other value
            // indexes StatusItems.
            set
            {
                if (value != -1)
                {
                    StatusSelectedName = StatusItems[value].text;
                }

                SetProperty(ref _StatusSelectedIndex, value);
            }
        }
        #endregion




        #endregion






        readonly SearchUseCase searchUsecase;
        private readonly ISchedulerFacade iSchedulerFacade;




        #region Init
        public SearchVDViewModel(SearchUseCase searchUsecase, INavigationService navigationService, ISchedulerFacade iSchedulerFacade) : base(navigationService)
        {
            this.searchUsecase = searchUsecase;
            this.iSchedulerFacade = iSchedulerFacade;

            Init();
        }



        #endregion

        public override void OnNavigatedTo(INavigationParameters parameters)
        {

            // Loads only if a list is still empty, so coming back to this page keeps the fetched
            // filters and the current selections.
            if (SpecializationItems.Count == 0 ||  StatusItems.Count == 0)
            {
                Loading = true;
                Load();
            }



        }

        /// <summary>
        /// Waits 500 ms before requesting; Loading is already true from OnNavigatedTo. Because it
        /// is async void, callers cannot await it.
        /// </summary>
        async void Load() {

            await Task.Delay(500);
            GetSearchFilters();
        }



        #region Control
       
        /// <summary>
        /// The indices are set to -1 before the collections exist, which works only because -1
        /// skips the item lookup in their setters.
        /// </summary>
        void Init()
        {
            SearchCommand = new DelegateCommand(DoSearch);
            SpecializationSelectedIndex = -1;
            StatusSelectedIndex = -1;
            SpecializationItems = new ObservableCollection<LookupItem>();
            StatusItems = new ObservableCollection<LookupItem>();

        }

        void DoSearch()
        {

            // If nothing is chosen, or the "all" entry is chosen, the specialization or status
            // value sent is null.
            NavigationParameters param = new NavigationParameters {
                { VDSearchResultsViewModel.DATA_TYPE ,VDSearchResultsViewModel.TYPE_SEARCH },
                { VDSearchResultsViewModel.SPECIALIZATION_ID ,GetSpecializationVal() },
                {VDSearchResultsViewModel.STATUS_ID,GetStatusVal() }
            };
            navigationService.NavigateAsync(Pages.VDSearchResults, param);
        }

  
        /// <summary>
        /// Both -1 and index 0 yield null, since index 0 is the "all" entry added in
        /// GetSearchFilters.
        /// </summary>
        string GetSpecializationVal()
        {
            if (SpecializationSelectedIndex != -1)
            {
                return SpecializationItems[SpecializationSelectedIndex].value;
            }
            else
            {
                return null;
            }
        }
        string GetStatusVal()
        {
            if (StatusSelectedIndex != -1)
            {
                return StatusItems[StatusSelectedIndex].value;
            }
            else
            {
                return null;
            }
        }

         int nextPageIndex;
        /// <summary>
        /// Resets nextPageIndex to 1 and returns it, so every call returns 1.
        /// </summary>
        int GetNextPageIndex()
        {
            nextPageIndex = 1;
            return nextPageIndex;
        }

        void GetSearchFilters()
        {
            // Rebuilds both lists instead of appending, so a retry does not duplicate entries.
            // Example: three specialists from the server give four items, and picker index 2
            // selects the second specialist.
            subscription = searchUsecase.GetSearchFilters()
                    .SubscribeOn(iSchedulerFacade.GetIOScheduler())
                    .ObserveOn(iSchedulerFacade.GetMainScheduler())
                    .Subscribe(x =>
                    {

                        SpecializationItems.Clear();
                        SpecializationItems.Add(new Data.Entities.LookupItem() {
                            text = AppResources.all,
                            value=null
                        });
                        x.SpecialistsList.ForEach(SpecializationItems.Add);
                        StatusItems.Clear();
                        StatusItems.Add(new Data.Entities.LookupItem() {
                            text = AppResources.all,
                            value = null
                        });
                        x.StatusList.ForEach(StatusItems.Add);
                        Success = true;
                        // Drops the request once its result has been applied; the error branch
                        // does the same.
                        subscription.Dispose();
                    }, ex =>
                    {
                        Error = true;
                        subscription.Dispose();
                        HandleFailure(ex);
                    });
        }



        /// <summary>
        /// The ReqCode argument is ignored: the base retry handling always receives 0, and then the
        /// filters are requested again.
        /// </summary>
        public override void RetryRequest(int ReqCode = 0)
        {
            base.RetryRequest(0);
            GetSearchFilters();
        }
        #endregion
    }
}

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
    /// <summary>
    /// Doctor search form: loads the specialty and status filters and opens the results page with
    /// the chosen values.
    /// </summary>
    public class SearchVDViewModel : BaseVDViewModel
    {

        #region Properties

        #region Commands

        public DelegateCommand SearchCommand { get; set; }


        #endregion

        #region SpecilizationItems



        public ObservableCollection<LookupItem> SpecilizationItems { get; set; }


        #endregion



        #region StausItems



        public ObservableCollection<LookupItem> StausItems { get; set; }


        #endregion


        #region SpecilizationSelectedIndex

        int _SpecilizationSelectedIndex;
        public int SpecilizationSelectedIndex
        {
            get => _SpecilizationSelectedIndex;
            set
            {
                // -1 means nothing is selected and skips the lookup, so it is safe to use before
                // the lists are filled.
                if (value != -1)
                {
                    SpecilizationSelectedName = SpecilizationItems[value].text;
                }
                SetProperty(ref _SpecilizationSelectedIndex, value);
            }
        }
        #endregion


        #region SpecilizationSelectedName

        String _SpecilizationSelectedName;
        public String SpecilizationSelectedName
        {
            get => _SpecilizationSelectedName;
            set => SetProperty(ref _SpecilizationSelectedName, value);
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
            set
            {
                if (value != -1)
                {
                    StatusSelectedName = StausItems[value].text;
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

            // Filters load only once. After a successful load, each list holds at least its "All"
            // entry, so later visits skip the load.
            if (SpecilizationItems.Count == 0 ||  StausItems.Count == 0)
            {
                Loading = true;
                Load();
            }



        }

        async void Load() {

            await Task.Delay(500);
            GetSeachFilters();
        }



        #region Control
       
        void Init()
        {
            SearchCommand = new DelegateCommand(DoSearch);
            // Set before the lists are created; this works only because -1 never indexes the
            // lists.
            SpecilizationSelectedIndex = -1;
            StatusSelectedIndex = -1;
            SpecilizationItems = new ObservableCollection<LookupItem>();
            StausItems = new ObservableCollection<LookupItem>();

        }

        void DoSearch()
        {

            // A null specialty or status means no filter. Both "nothing picked" and "All" send
            // null.
            NavigationParameters param = new NavigationParameters {
                { VDSearchResultsViewModel.DATA_TYPE ,VDSearchResultsViewModel.TYPE_SEARCH },
                { VDSearchResultsViewModel.SPECIALIZATION_ID ,GetSpecializationVal() },
                {VDSearchResultsViewModel.STATUS_ID,GetStatusVal() }
            };
            navigationService.NavigateAsync(Pages.VDSearchResults, param);
        }

  
        /// <summary>
        /// For example, index 0 is "All" and gives null, and index 3 gives the value of the third
        /// item from the server.
        /// </summary>
        string GetSpecializationVal()
        {
            if (SpecilizationSelectedIndex != -1)
            {
                return SpecilizationItems[SpecilizationSelectedIndex].value;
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
                return StausItems[StatusSelectedIndex].value;
            }
            else
            {
                return null;
            }
        }

         int nextPageIndex;
        int GetNextPageIndex()
        {
            nextPageIndex = 1;
            return nextPageIndex;
        }

        void GetSeachFilters()
        {
            subscription = searchUsecase.GetSeachFilters()
                    .SubscribeOn(iSchedulerFacade.GetIOScheduler())
                    .ObserveOn(iSchedulerFacade.GetMainScheduler())
                    .Subscribe(x =>
                    {

                        // Clears the lists before refilling them, so a retry does not add the
                        // items twice.
                        SpecilizationItems.Clear();
                        // "All" sits at index 0, so server items start at index 1.
                        SpecilizationItems.Add(new Data.Entities.LookupItem() {
                            text = AppResources.all,
                            value=null
                        });
                        x.SpecialistsList.ForEach(SpecilizationItems.Add);
                        StausItems.Clear();
                        StausItems.Add(new Data.Entities.LookupItem() {
                            text = AppResources.all,
                            value = null
                        });
                        x.StausList.ForEach(StausItems.Add);
                        Success = true;
                        // Disposed after the first result, since the filters are fetched only once
                        // per request.
                        subscription.Dispose();
                    }, ex =>
                    {
                        Error = true;
                        subscription.Dispose();
                        HandleFilure(ex);
                    });
        }



        /// <summary>
        /// Always passes 0, whatever ReqCode is given, and always fetches the filters again.
        /// </summary>
        public override void RetryRequest(int ReqCode = 0)
        {
            base.RetryRequest(0);
            GetSeachFilters();
        }
        #endregion
    }
}

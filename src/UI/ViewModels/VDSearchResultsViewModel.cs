/*
 * Shows a paged list of visiting-doctor requests of one of three kinds: my tasks, a search by
 * specialization and status, or approved requests, chosen by the DATA_TYPE int passed on
 * navigation. OnNavigatingTo sets the kind, title and empty message. OnNavigatedTo loads the first
 * page, or reloads when the details page has set the static REFRESH flag. LoadMore and Refresh
 * both go through Load, which picks the use-case call for the kind and hands each page to
 * SearchSuccess or SearchFailure on the main scheduler. IsRefreshing ties them together: it makes
 * the page index 1 and makes SearchSuccess clear the list before adding.
 */
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using VistingDoctor.Data;
using VistingDoctor.Data.Entities;
using VistingDoctor.Domain.Schedulers;
using VistingDoctor.Domain.UseCases;
using VistingDoctor.UI.Views;
using static VistingDoctor.UI.Resx.AppResources;

namespace VistingDoctor.UI.ViewModels
{
    public class VDSearchResultsViewModel : BaseVDViewModel
    {
        public static readonly string DATA_TYPE = "DATA_TYPE";
        public static readonly string SPECIALIZATION_ID = "SPECIALIZATION_ID";
        public static readonly string STATUS_ID = "STATUS_ID";
        public const int TYPE_MY_TASKS = 1, TYPE_SEARCH = 2, TYPE_APPROVED_REQUEST = 3;
        /// <summary>
        /// The list kinds as callers pass them in DATA_TYPE; each equals its TYPE_ number, since
        /// OnNavigatingTo reads the value as int.
        /// </summary>
        public enum DataType
        {
            MyTasks = TYPE_MY_TASKS,
            Search = TYPE_SEARCH,
            ApprovedRequests = TYPE_APPROVED_REQUEST
        }
        /// <summary>
        /// VDDetailsPageViewModel sets this after a status change or a detail reload. OnNavigatedTo
        /// consumes it only when items are already listed.
        /// </summary>
        public static bool REFRESH;
        /// <summary>
        /// Holds one of the TYPE_ constants; any other value leaves the title unset and makes Load
        /// send no request.
        /// </summary>
        int requestType;
        SearchUseCase searchUsecase;
        ISchedulerFacade iSchedulerFacade;


        public DelegateCommand<VisitingDoctorItem> ItemSelectedCommand { get; set; }
        public DelegateCommand LoadMoreCommand { get; set; }
        public DelegateCommand RefreshCommand { get; set; }


        bool _IsRefreshing;
        public bool IsRefreshing
        {
            get => _IsRefreshing;
            set => SetProperty(ref _IsRefreshing, value);
        }

        public ObservableCollection<VisitingDoctorItem> VDItems { get; set; }
        bool _hasMorePages;

        public bool HasMorePages
        {
            get => _hasMorePages;
            set => SetProperty(ref _hasMorePages, value);
        }
        bool _loadMoreFail;

        public bool LoadMoreFail
        {
            get => _loadMoreFail;
            set => SetProperty(ref _loadMoreFail, value);
        }
        string _PageTitle;
        public string PageTitle
        {
            get => _PageTitle;
            set => SetProperty(ref _PageTitle, value);
        }
        /// <summary>
        /// The 1-based index of the last page asked for.
        /// </summary>
        int nextPageIndex;

        public VDSearchResultsViewModel(SearchUseCase searchUsecase,
           INavigationService navigationService,
           ISchedulerFacade iSchedulerFacade) : base(navigationService)
        {
            this.iSchedulerFacade = iSchedulerFacade;
            this.searchUsecase = searchUsecase;
            VDItems = new ObservableCollection<VisitingDoctorItem>();
            LoadMoreCommand = new DelegateCommand(LoadMore);
            ItemSelectedCommand = new DelegateCommand<VisitingDoctorItem>(ShowVDDetails);
            RefreshCommand = new DelegateCommand(Refresh);
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(DATA_TYPE))
            {
                requestType = parameters.GetValue<int>(DATA_TYPE);
                switch (requestType)
                {
                    case TYPE_MY_TASKS:
                        PageTitle = my_tasks;
                        NoContentMessage = no_tasks;
                        break;

                    // Only the search kind reads these ids; for the other kinds they keep whatever
                    // value they had.
                    case TYPE_SEARCH:
                        specializationID = parameters.GetValue<string>(SPECIALIZATION_ID);
                        statusID = parameters.GetValue<string>(STATUS_ID);

                        PageTitle = search_work_requests;
                        NoContentMessage = no_search_results;

                        break;
                    case TYPE_APPROVED_REQUEST:

                        PageTitle = approved_work_list;
                        NoContentMessage = no_search_results;

                        break;
                }
            }
        }

        string specializationID, statusID;
        /// <summary>
        /// An empty list means a first visit or a failed first load, so page 1 is fetched. When
        /// items are shown, a reload happens only once for each REFRESH.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (VDItems.Count == 0)
            {
                LoadMore();
            }
            else
            {
                if (REFRESH)
                {
                    REFRESH = false;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// The current items stay on screen until the new page arrives, because the list is cleared
        /// in SearchSuccess and not here.
        /// </summary>
        private void Refresh()
        {
            IsRefreshing = true;
            Load();
        }
        private void LoadMore()
        {
            // The full loading state is raised only for the first page, and the or keeps an
            // earlier true.
            Loading |= VDItems.Count == 0;
            Load();
        }

        private void Load()
        {
            // A load still pending is dropped, so a page is never asked for and added twice.
            subscription?.Dispose();
            switch (requestType)
            {
                case TYPE_SEARCH:
                    subscription = searchUsecase
                        .SearchVD(specializationID,
                        statusID,
                        GetNextPageIndex(),
                        Constants.DOCTORS_PAGE_SIZE)
                    .SubscribeOn(iSchedulerFacade.GetIOScheduler())
                    .ObserveOn(iSchedulerFacade.GetMainScheduler())
                    .Subscribe(SearchSuccess, SearchFailure);
                    break;
                case TYPE_MY_TASKS:
                    subscription = searchUsecase
                          .GetMyTasks(GetNextPageIndex(),
                           Constants.DOCTORS_PAGE_SIZE)
                       .SubscribeOn(iSchedulerFacade.GetIOScheduler())
                       .ObserveOn(iSchedulerFacade.GetMainScheduler())
                       .Subscribe(SearchSuccess, SearchFailure);
                    break;
                case TYPE_APPROVED_REQUEST:
                    subscription = searchUsecase
                         .ApprovedVDs(GetNextPageIndex(),
                          Constants.DOCTORS_PAGE_SIZE)
                      .SubscribeOn(iSchedulerFacade.GetIOScheduler())
                      .ObserveOn(iSchedulerFacade.GetMainScheduler())
                      .Subscribe(SearchSuccess, SearchFailure);
                    break;
            }

        }


        private int GetNextPageIndex()
        {
            // Page numbers start at 1. If the page size were 20 and 40 items were shown, the next
            // page would be 3; with 45 items it is still 3, since the division drops the
            // remainder.
            nextPageIndex = IsRefreshing ? 1 : (VDItems.Count / Constants.DOCTORS_PAGE_SIZE) + 1;
            return nextPageIndex;
        }

        private void SearchSuccess(SearchResults result)
        {
            if (IsRefreshing)
            {
                IsRefreshing = false;
                VDItems.Clear();
            }
            result.value.items.ForEach(VDItems.Add);
            subscription.Dispose();
            LoadMoreFail = false;
            // There are no more pages once the list holds totalItemCount items or the server sends
            // an empty page. For example, with a total of 45, paging stops after the third page of
            // 20 brings the count to 45.
            if (VDItems.Count == result.value.totalItemCount
                || result.value.items.Count <= 0)
            {
                HasMorePages = false;
            }
            else
            {
                HasMorePages = true;
            }

            // An empty result shows the NoContentMessage chosen in OnNavigatingTo instead of the
            // list.
            if (VDItems.Count == 0)
            {
                NoContent = true;
            }
            else
            {
                Success = true;
            }
        }

        private void SearchFailure(Exception ex)
        {
            subscription.Dispose();

            IsRefreshing = false;
            HasMorePages = false;
            LoadMoreFail = true;

            // Error is raised only when nothing is listed, so a failed later page keeps the shown
            // items and just marks LoadMoreFail; an earlier true stays set.
            Error |= VDItems.Count == 0;
            HandleFailure(
                ex,
                0,
                Error, Error);
        }

        /// <summary>
        /// The whole item goes under VD_INFO, so the details page shows it without fetching first.
        /// </summary>
        private void ShowVDDetails(VisitingDoctorItem item)
        {
            NavigationParameters parameters = new NavigationParameters
            {
                {VDDetailsPageViewModel.VD_INFO,item }
            };
            navigationService.NavigateAsync(Pages.VDDetailsPage, parameters);
        }

        /// <summary>
        /// A retry reloads only when the list is empty; when items are shown, a failed page is not
        /// fetched again here.
        /// </summary>
        public override void RetryRequest(int ReqCode = 0)
        {
            base.RetryRequest(ReqCode);
            if (VDItems.Count == 0)
            {
                Load();
            }
        }

    }
}

/*
 * Shows one visiting-doctor request and lets the user accept or reject it, reload it, or open the
 * enrollment, periodic, final and facility evaluation pages. The item arrives either whole under
 * VD_INFO or as just an id under REQUEST_ID, in which case Refresh fetches it. Each time VDInfo is
 * set, UpdateDisplay recomputes the visibility flags the view binds to. Accept and reject share
 * AcceptReject, which checks the notes, sends the status through the repository on the IO
 * scheduler and handles the reply on the main scheduler. Network calls pass a request code to
 * HandleFailure, and RetryRequest answers every retry with a Refresh.
 */
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Reactive.Linq;
using VistingDoctor.Data.Entities;
using VistingDoctor.Domain.Repository;
using VistingDoctor.Domain.Schedulers;
using VistingDoctor.UI.Views;
using static VistingDoctor.UI.Resx.AppResources;

namespace VistingDoctor.UI.ViewModels
{
    public class VDDetailsPageViewModel : BaseVDViewModel
    {
        /// <summary>
        /// Navigation key for a whole VisitingDoctorItem, which is shown at once without a fetch;
        /// VDSearchResultsViewModel passes its selected row under it.
        /// </summary>
        public static readonly string VD_INFO = "VD_INFO";
        /// <summary>
        /// Navigation key for a bare request id, from which the details are then loaded from the
        /// server.
        /// </summary>
        public static readonly string REQUEST_ID = "REQUEST_ID";
        /// <summary>
        /// Static flag read in OnNavigatedTo. When it is set, this page reloads its details, clears
        /// the flag and sets the search list's own REFRESH so that the list reloads too when
        /// navigated back to.
        /// </summary>
        public static bool REFRESH;
        /// <summary>
        /// Only ACCEPT_REQ has an initializer, so REJECT_REQ is 0. Together with the 2 used by
        /// Refresh, these codes tell HandleFailure which request failed.
        /// </summary>
        readonly int REJECT_REQ, ACCEPT_REQ = 1;
        ISchedulerFacade iSchedulerFacade;
        IVDRepository vdrepository;


        public DelegateCommand FillVDWorkInfoCommand { get; }
        public DelegateCommand FillVDInitialEvalCommand { get; }
        public DelegateCommand FillVDFinalEvalCommand { get; }
        public DelegateCommand AcceptRequestCommand { get; }
        public DelegateCommand RejectRequestCommand { get; }
        public DelegateCommand RefreshCommand { get; }
        public DelegateCommand FacilityEvalCommand { get; }


        VisitingDoctorItem _VDInfo;
        public VisitingDoctorItem VDInfo
        {
            get => _VDInfo;
            set => SetProperty(ref _VDInfo, value);
        }

        bool _showAcceptReject;
        public bool ShowAcceptReject
        {
            get => _showAcceptReject;
            set => SetProperty(ref _showAcceptReject, value);
        }
        bool _showPeriodicEval;
        public bool ShowPeriodicEval
        {
            get => _showPeriodicEval;
            set => SetProperty(ref _showPeriodicEval, value);
        }

        string _periodicEvalText;
        public string PeriodicEvalText
        {
            get => _periodicEvalText;
            set => SetProperty(ref _periodicEvalText, value);
        }

        string _notes;

        public string Notes
        {
            get => _notes;
            set => SetProperty(ref _notes, value);
        }
        bool _IsBusy;
        public bool IsBusy
        {
            get => _IsBusy;
            set => SetProperty(ref _IsBusy, value);
        }

        bool _NotesError;
        public bool NotesError
        {
            get => _NotesError;
            set => SetProperty(ref _NotesError, value);
        }
        bool _NonEmptyNotes;
        public bool NonEmptyNotes
        {
            get => _NonEmptyNotes;
            set => SetProperty(ref _NonEmptyNotes, value);
        }

        /// <summary>
        /// Each command only wraps a private method and none has a can-execute check, so guards
        /// such as the notes rules live in the methods themselves.
        /// </summary>
        public VDDetailsPageViewModel(
            INavigationService navigationService,
            ISchedulerFacade iSchedulerFacade,
            IVDRepository vdrepository) : base(navigationService)
        {
            this.vdrepository = vdrepository;
            this.iSchedulerFacade = iSchedulerFacade;

            FillVDWorkInfoCommand = new DelegateCommand(FillEnrollmentInfo);
            FillVDFinalEvalCommand = new DelegateCommand(FillFinalEval);
            AcceptRequestCommand = new DelegateCommand(AcceptRequest);
            RejectRequestCommand = new DelegateCommand(RejectRequest);
            FillVDInitialEvalCommand = new DelegateCommand(FillPeriodicEval);
            RefreshCommand = new DelegateCommand(Refresh);
            FacilityEvalCommand = new DelegateCommand(AddFacilityEvaluation);
        }


        /// <summary>
        /// The three checks are independent and run in order, so if both VD_INFO and REQUEST_ID are
        /// given, the id stub replaces the passed item and a fetch follows. With neither key the
        /// page keeps the VDInfo it already had, and the REFRESH branch relies on that for its id.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {

            if (parameters.ContainsKey(VD_INFO))
            {
                VDInfo = parameters.GetValue<VisitingDoctorItem>(VD_INFO);
                UpdateDisplay();
            }

            if (parameters.ContainsKey(REQUEST_ID))
            {
                // A stub holding only the id, enough for Refresh to fetch the full details.
                VDInfo = new VisitingDoctorItem
                {
                    id = parameters.GetValue<string>(REQUEST_ID)
                };
                Refresh();
            }

            if (REFRESH)
            {
                VDSearchResultsViewModel.REFRESH = true;
                REFRESH = false;
                Refresh();
            }

        }

        /// <summary>
        /// The accept and reject buttons show only when the item has at least one action URL and
        /// isAllowedToEnrollment is false. With three periodic evaluations the label reads
        /// initial_evaluation followed by (3), and with one it is the plain text. With none the
        /// flag goes false and the old label is left as it was.
        /// </summary>
        void UpdateDisplay()
        {
            ShowAcceptReject = VDInfo.actionUrls != null
                && VDInfo.actionUrls.Length > 0
                && !VDInfo.isAllowedToEnrollment;

            ShowPeriodicEval = VDInfo.periodicEvaluations != null
                && VDInfo.periodicEvaluations.Count > 0;
            if (ShowPeriodicEval)
            {
                PeriodicEvalText = VDInfo.periodicEvaluations.Count == 1 ?
                    initial_evaluation :
                    $"{initial_evaluation} ({VDInfo.periodicEvaluations.Count})";
            }
        }



        private void AcceptRequest()
        {
            AcceptReject(true);

        }

        private void RejectRequest()
        {
            AcceptReject(false);

        }

        /// <summary>
        /// True accepts and false rejects. Notes is sent either way, so it may be empty on accept.
        /// </summary>
        private void AcceptReject(bool status)
        {

            // Rejection needs notes. NonEmptyNotes turns on the notes requirement in the view.
            if (!status)
            {
                NonEmptyNotes = true;
                if (string.IsNullOrEmpty(Notes) || NotesError)
                {
                    NotesError = true;
                    ShowToast(fill_notes);
                    return;
                }
                NotesError = false;
            }
            else
            {
                // Accepting does not need notes, but a NotesError already raised still blocks it;
                // otherwise the notes requirement is switched off.
                if (NotesError)
                {
                    NotesError = true;
                    ShowToast(fill_notes);
                    return;
                }
                NonEmptyNotes = false;
                NotesError = false;
            }

            // On success the server's message is shown, the search list is flagged to reload
            // because this request's status changed, and the page goes back. On failure the dialog
            // is closed and HandleFailure gets 1 for accept or 0 for reject, with both flags
            // false.
            ShowLoadingDialog();
            vdrepository
                .UpdateVDStatus(VDInfo.id, status, Notes)
                .SubscribeOn(iSchedulerFacade.GetIOScheduler())
                .ObserveOn(iSchedulerFacade.GetMainScheduler())
                .Subscribe(x =>
                {
                    HideLoadingDialog();
                    ShowToast(x.successMessage);
                    VDSearchResultsViewModel.REFRESH = true;
                    GoBack();
                },
                ex =>
                {
                    HideLoadingDialog();
                    HandleFailure(ex, status ? ACCEPT_REQ : REJECT_REQ, false, false);
                }); ;
        }
        private void FillEnrollmentInfo()
        {
            NavigationParameters parameters = new NavigationParameters
            {
                { FillEnrollmentDataPageViewModel.DOCTOR_ID ,VDInfo.id },
                { FillEnrollmentDataPageViewModel.PRACTITIONER_TYPE ,VDInfo.practitionerTypeId }
            };
            navigationService.NavigateAsync(Pages.FillEnrollmentDataPage, parameters);
        }

        /// <summary>
        /// With exactly one periodic evaluation the user goes straight to its form, using the id
        /// and title of the single item the converter returns. With more, the converted list and
        /// the request id go to the list page so the user can pick one.
        /// </summary>
        void FillPeriodicEval()
        {

            if (VDInfo.periodicEvaluations.Count == 1)
            {
                var items = Data.Converters.PeriodicEvalsDicToList.Convert(
                    VDInfo.periodicEvaluations,
                    add_periodic_no);
                NavigationParameters parametersToSend = new NavigationParameters
                {
                    {FillPeriodicEvaluationPageViewModel.PeriodicEvaluationID ,items[0].Id},
                    { FillPeriodicEvaluationPageViewModel.PeriodicEvaluationTitle,items[0].Title }
                };

                navigationService.NavigateAsync(Pages.FillPeriodicEvaluationPage, parametersToSend);
            }
            else
            {
                NavigationParameters parametersToSend = new NavigationParameters
                {
                    {PeriodicEvalsListPageViewModel.ITEMS_LIST ,Data.Converters.PeriodicEvalsDicToList.Convert(
                        VDInfo.periodicEvaluations,
                    add_periodic_no) },
                    { PeriodicEvalsListPageViewModel.REQUEST_ID,VDInfo.id }
                };

                navigationService.NavigateAsync(Pages.PeriodicEvalsListPage, parametersToSend);
            }

        }



        /// <summary>
        /// Only the request id is passed, so the final evaluation page works from the id alone.
        /// </summary>
        private void FillFinalEval()
        {
            NavigationParameters parametersToSend = new NavigationParameters
            {
                {FillFinalEvaluationPageViewModel.REQUEST_ID,VDInfo.id }
            };
            navigationService.NavigateAsync(Pages.FillFinalEvaluationPage, parametersToSend);
        }

        private void AddFacilityEvaluation()
        {
            NavigationParameters parameters = new NavigationParameters
            {
                {FillHospitalEvaluationPageViewModel.REQUEST_ID,VDInfo.id }
            };
            navigationService.NavigateAsync(Pages.FillHospitalEvaluationPage, parameters);
        }


        private void Refresh()
        {
            IsBusy = true;
            // VDInfo.id must be set. On success the whole item is replaced with the server copy,
            // the error and loading states are cleared, and the visibility flags are worked out
            // again.
            vdrepository
                .GetVDRequestDetails(VDInfo.id)
                .SubscribeOn(iSchedulerFacade.GetIOScheduler())
                .ObserveOn(iSchedulerFacade.GetMainScheduler())
                .Subscribe(x =>
                {
                    IsBusy = false;
                    Success = true;
                    VDInfo = x.value;
                    UpdateDisplay();
                },
                ex =>
                {
                    IsBusy = false;
                    HandleFailure(ex, 2);
                });
        }

        /// <summary>
        /// Whatever ReqCode is, a retry reloads the details. A failed accept or reject (codes 1 and
        /// 0) is not resent; only the page is refreshed.
        /// </summary>
        public override void RetryRequest(int ReqCode = 0)
        {
            base.RetryRequest(ReqCode);
            Refresh();
        }

    }
}

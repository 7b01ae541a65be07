/*
 * Collects one hospital evaluation: nine required answers (two yes/no questions and seven text
 * fields) and an optional note, which it checks and then sends to the repository as one request.
 * The yes/no answers are set only through their four commands. Each command sets its own flag,
 * clears the opposite flag, marks the question answered and clears its error. The request id
 * arrives as a navigation parameter before the page shows and is copied into the request. Saving
 * calls the repository on the IO scheduler and handles the result on the main scheduler. The
 * loading dialog is closed in both the success and the failure handler.
 */
using System;
using System.Reactive.Linq;
using Prism.Commands;
using Prism.Navigation;
using VistingDoctor.Data.Entities;
using VistingDoctor.Domain.Repository;
using VistingDoctor.Domain.Schedulers;
using VistingDoctor.UI.Resx;

namespace VistingDoctor.UI.ViewModels
{
    public class FillHospitalEvaluationPageViewModel : BaseVDViewModel
    {
        public DelegateCommand MedicalTeamYesCommand { get; set; }
        public DelegateCommand MedicalTeamNoCommand { get; set; }
        public DelegateCommand MedicalTeamExistsYesCommand { get; set; }
        public DelegateCommand MedicalTeamExistsNoCommand { get; set; }
        public DelegateCommand SaveEvaluationCommand { get; set; }


        /// <summary>
        /// Navigation parameter key for the id of the request being evaluated; OnNavigatingTo reads
        /// it and SaveEvaluation sends it back as the request Id.
        /// </summary>
        public static readonly string REQUEST_ID = "REQUEST_ID";


        private readonly ISchedulerFacade schedulerFacade;
        private readonly IVDRepository vdRepository;

        /// <summary>
        /// Stays null if the page is reached without the REQUEST_ID parameter, and then the saved
        /// request carries a null Id.
        /// </summary>
        private string requestID;
        /// <summary>
        /// Only MedicalTeamYes is sent, as IsTeamExist; MedicalTeamNo lets the view show the No
        /// choice, and both false means the question is not yet answered.
        /// </summary>
        private bool _MedicalTeamYes;
        public bool MedicalTeamYes
        {
            get { return _MedicalTeamYes; }
            set { SetProperty(ref _MedicalTeamYes, value); }
        }

        /// <summary>
        /// Needed because MedicalTeamYes is false both after No and before any answer; Validate
        /// reads this flag, not the Yes/No pair, to tell whether the question was answered.
        /// </summary>
        private bool _MedicalTeamSelected;
        public bool MedicalTeamSelected
        {
            get { return _MedicalTeamSelected; }
            set { SetProperty(ref _MedicalTeamSelected, value); }
        }

        private bool _MedicalTeamNo;
        public bool MedicalTeamNo
        {
            get { return _MedicalTeamNo; }
            set { SetProperty(ref _MedicalTeamNo, value); }
        }


        /// <summary>
        /// Second yes/no question, handled like the medical team one; only MedicalTeamExistsYes is
        /// sent, as IsServicesTeamExist, and MedicalTeamExistsSelected marks it answered.
        /// </summary>
        private bool _MedicalTeamExistsYes;
        public bool MedicalTeamExistsYes
        {
            get { return _MedicalTeamExistsYes; }
            set { SetProperty(ref _MedicalTeamExistsYes, value); }
        }

        private bool _MedicalTeamExistsNo;
        public bool MedicalTeamExistsNo
        {
            get { return _MedicalTeamExistsNo; }
            set { SetProperty(ref _MedicalTeamExistsNo, value); }
        }

        private bool _MedicalTeamExistsSelected;
        public bool MedicalTeamExistsSelected
        {
            get { return _MedicalTeamExistsSelected; }
            set { SetProperty(ref _MedicalTeamExistsSelected, value); }
        }

        /// <summary>
        /// Required free-text answers: null or empty fails Validate, but text made only of spaces
        /// passes because the check is string.IsNullOrEmpty.
        /// </summary>
        private string _DeptArrangements;
        public string DeptArrangements
        {
            get { return _DeptArrangements; }
            set { SetProperty(ref _DeptArrangements, value); }
        }

        private string _EquipmentEvaluation;
        public string EquipmentEvaluation
        {
            get { return _EquipmentEvaluation; }
            set { SetProperty(ref _EquipmentEvaluation, value); }
        }

        private string _PoliciesEvaluation;
        public string PoliciesEvaluation
        {
            get { return _PoliciesEvaluation; }
            set { SetProperty(ref _PoliciesEvaluation, value); }
        }

        private string _MedicalServicesEvaluation;
        public string MedicalServicesEvaluation
        {
            get { return _MedicalServicesEvaluation; }
            set { SetProperty(ref _MedicalServicesEvaluation, value); }
        }

        private string _PerformanceImprovement;
        public string PerformanceImprovement
        {
            get { return _PerformanceImprovement; }
            set { SetProperty(ref _PerformanceImprovement, value); }
        }

        private string _VisitEvaluation;
        public string VisitEvaluation
        {
            get { return _VisitEvaluation; }
            set { SetProperty(ref _VisitEvaluation, value); }
        }

        private string _TechnicalEvaluation;
        public string TechnicalEvaluation
        {
            get { return _TechnicalEvaluation; }
            set { SetProperty(ref _TechnicalEvaluation, value); }
        }

        /// <summary>
        /// Optional: Validate never checks it, so a null or empty note is sent as Notes.
        /// </summary>
        private string _Note;
        public string Note
        {
            get { return _Note; }
            set { SetProperty(ref _Note, value); }
        }

        /// <summary>
        /// Error flags the view binds to; Validate recomputes each of them on every save attempt,
        /// so a field fixed since the last attempt loses its error then, not while typing.
        /// </summary>
        private bool _ArrangementError;
        public bool ArrangementError
        {
            get { return _ArrangementError; }
            set { SetProperty(ref _ArrangementError, value); }
        }

        private bool _EquipmentError;
        public bool EquipmentError
        {
            get { return _EquipmentError; }
            set { SetProperty(ref _EquipmentError, value); }
        }

        private bool _PoliciesError;
        public bool PoliciesError
        {
            get { return _PoliciesError; }
            set { SetProperty(ref _PoliciesError, value); }
        }

        private bool _MedicalServicesError;
        public bool MedicalServicesError
        {
            get { return _MedicalServicesError; }
            set { SetProperty(ref _MedicalServicesError, value); }
        }

        private bool _PerformanceError;
        public bool PerformanceError
        {
            get { return _PerformanceError; }
            set { SetProperty(ref _PerformanceError, value); }
        }

        private bool _VisitError;
        public bool VisitError
        {
            get { return _VisitError; }
            set { SetProperty(ref _VisitError, value); }
        }

        private bool _TechnicalError;
        public bool TechnicalError
        {
            get { return _TechnicalError; }
            set { SetProperty(ref _TechnicalError, value); }
        }

        private bool _NoteError;
        public bool NoteError
        {
            get { return _NoteError; }
            set { SetProperty(ref _NoteError, value); }
        }

        /// <summary>
        /// Unlike the text errors, the two yes/no error flags are also cleared at once by the
        /// commands when an answer is picked.
        /// </summary>
        private bool _MedicalTeamExistsError;
        public bool MedicalTeamExistsError
        {
            get { return _MedicalTeamExistsError; }
            set { SetProperty(ref _MedicalTeamExistsError, value); }
        }
        private bool _MedicalTeamError;
        public bool MedicalTeamError
        {
            get { return _MedicalTeamError; }
            set { SetProperty(ref _MedicalTeamError, value); }
        }



        public FillHospitalEvaluationPageViewModel(IVDRepository vdRepository, INavigationService navigationService , ISchedulerFacade schedulerFacade) : base(navigationService)
        {
            this.schedulerFacade = schedulerFacade;
            this.vdRepository = vdRepository;
            // Each pair of commands keeps its two flags exclusive. Tapping Yes then No leaves Yes
            // false, No true, Selected true and the error cleared.
            MedicalTeamYesCommand = new DelegateCommand(() =>
            {
                MedicalTeamYes = true;
                MedicalTeamNo = false;
                MedicalTeamSelected = true;
                MedicalTeamError = false;

            });
            MedicalTeamNoCommand = new DelegateCommand(() =>
            {
                MedicalTeamNo = true;
                MedicalTeamYes = false;
                MedicalTeamSelected = true;
                MedicalTeamError = false;
            });
            MedicalTeamExistsYesCommand = new DelegateCommand(() =>
            {
                MedicalTeamExistsYes = true;
                MedicalTeamExistsNo = false;
                MedicalTeamExistsSelected = true;
                MedicalTeamExistsError = false;
            });
            MedicalTeamExistsNoCommand = new DelegateCommand(() =>
            {
                MedicalTeamExistsNo = true;
                MedicalTeamExistsYes = false;
                MedicalTeamExistsSelected = true;
                MedicalTeamExistsError = false;
            });
            SaveEvaluationCommand = new DelegateCommand(SaveEvaluation);
        }

        /// <summary>
        /// Runs before the page is shown, so requestID is set before any save; a navigation without
        /// the key keeps whatever id was stored earlier.
        /// </summary>
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(REQUEST_ID)) {
                requestID = parameters.GetValue<string>(REQUEST_ID);
            }
        }


        private void SaveEvaluation()
        {
            // When Validate fails it has already shown the toast and set the error flags, so
            // nothing more happens and no loading dialog opens.
            if (Validate())
            {
                ShowLoadingDialog();
                // The Yes flags alone carry the two yes/no answers, since a validated No leaves
                // its Yes flag false.
                FacilityEvaluationReq req = new FacilityEvaluationReq()
                {
                    Id = requestID,
                    Arrangments = DeptArrangements,
                    Equipments = EquipmentEvaluation,
                    Policy = PoliciesEvaluation,
                    MedicalServices = MedicalServicesEvaluation,
                    IsTeamExist = MedicalTeamYes,
                    ImprovementMechanism = PerformanceImprovement,
                    GeneralEvaluation = VisitEvaluation,
                    TechnicalEvaluation = TechnicalEvaluation,
                    IsServicesTeamExist = MedicalTeamExistsYes,
                    Notes = Note
                };
                // The call runs on the IO scheduler and both handlers run on the main scheduler,
                // which they need because they change bound properties, dialogs and navigation.
                subscription = vdRepository.SaveFacilityEvaluation(req)
                    .SubscribeOn(schedulerFacade.GetIOScheduler())
                    .ObserveOn(schedulerFacade.GetMainScheduler())
                    .Subscribe(SaveEvalSuccess, SaveEvalFailure);
            }
        }

        /// <summary>
        /// Sets every error flag before deciding, so the view marks all missing answers at once.
        /// Example: with only VisitEvaluation empty and both yes/no questions answered, VisitError
        /// becomes true and the other eight flags false; the toast shows and false is returned.
        /// </summary>
        private bool Validate()
        {
            ArrangementError = string.IsNullOrEmpty(DeptArrangements);
            EquipmentError = string.IsNullOrEmpty(EquipmentEvaluation);
            PoliciesError = string.IsNullOrEmpty(PoliciesEvaluation);
            MedicalServicesError = string.IsNullOrEmpty(MedicalServicesEvaluation);
            PerformanceError = string.IsNullOrEmpty(PerformanceImprovement);
            VisitError = string.IsNullOrEmpty(VisitEvaluation);
            TechnicalError = string.IsNullOrEmpty(TechnicalEvaluation);
            MedicalTeamError = !MedicalTeamSelected;
            MedicalTeamExistsError = !MedicalTeamExistsSelected;


            // Every required answer blocks saving; Note is optional.
            if (ArrangementError || EquipmentError || PoliciesError || MedicalServicesError || MedicalTeamError|| PerformanceError || VisitError || TechnicalError || MedicalTeamExistsError)
            {
                ShowToast(AppResources.answe_all);
                return false;
            }
            return true;
        }


        private void SaveEvalSuccess(FacilityEvaluationRes res) {
            // Closes the loading dialog opened in SaveEvaluation, then raises the static REFRESH
            // flag on VDDetailsPageViewModel before leaving the page with GoBack.
            HideLoadingDialog();
            VDDetailsPageViewModel.REFRESH = true;
            ShowToast(res.successMessage);
            GoBack();
        }


        /// <summary>
        /// Closes the dialog before HandleFailure so any failure UI is not hidden behind it.
        /// </summary>
        private void SaveEvalFailure(Exception ex)
        {
            HideLoadingDialog();
            HandleFailure(ex);
        }
    }
}

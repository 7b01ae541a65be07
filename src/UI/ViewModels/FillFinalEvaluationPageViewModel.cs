/*
 * Records a final evaluation made of four count fields typed as text and one choice from four
 * rating answers. It sends them through IVDRepository.SaveFinalEvaluation for the request id
 * received on navigation. AnswerSelectedCommand keeps at most one listed answer selected and
 * mirrors it into SelectedAnswerID. SaveCommand runs Validate, which only checks that every field
 * is non-empty and an answer is chosen. It then saves on the IO scheduler, handles the result on
 * the main scheduler, disposes the subscription, and goes back on success.
 */
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using VistingDoctor.Data.Entities;
using VistingDoctor.Domain.Repository;
using VistingDoctor.Domain.Schedulers;

namespace VistingDoctor.UI.ViewModels
{
    public class FillFinalEvaluationPageViewModel : BaseVDViewModel
    {
        /// <summary>
        /// Key read by OnNavigatedTo; if it is absent, VisitorPractitionerRequestId stays null and
        /// is sent as null.
        /// </summary>
        public static string REQUEST_ID = "REQUEST_ID";

        private readonly IVDRepository vdrepository;
        private readonly ISchedulerFacade schedulerFacade;

        public DelegateCommand<Answer> AnswerSelectedCommand { get; set; }
        public DelegateCommand SaveCommand { get; set; }

        /// <summary>
        /// Ids "1" to "4" follow the order weak, fair, good, excellent, and the chosen id is sent
        /// as FinalEvaluationAnswerId.
        /// </summary>
        public ObservableCollection<Answer> MCQItems { get; set; }

        private string _LecturesCount;
        public string LecturesCount
        {
            get { return _LecturesCount; }
            set { SetProperty(ref _LecturesCount, value); }
        }

        private string _PatientsCountTelescope;
        public string PatientsCountTelescope
        {
            get { return _PatientsCountTelescope; }
            set { SetProperty(ref _PatientsCountTelescope, value); }
        }

        private string _PatientsCountOperations;
        public string PatientsCountOperations
        {
            get { return _PatientsCountOperations; }
            set { SetProperty(ref _PatientsCountOperations, value); }
        }

        private string _PatientsCountReferral;
        public string PatientsCountReferral
        {
            get { return _PatientsCountReferral; }
            set { SetProperty(ref _PatientsCountReferral, value); }
        }

        private bool _LecturesCountError;
        public bool LecturesCountError
        {
            get { return _LecturesCountError; }
            set { SetProperty(ref _LecturesCountError, value); }
        }

        private bool _PatientsCountTelescopeError;
        public bool PatientsCountTelescopeError
        {
            get { return _PatientsCountTelescopeError; }
            set { SetProperty(ref _PatientsCountTelescopeError, value); }
        }

        private bool _PatientsCountOperationsError;
        public bool PatientsCountOperationsError
        {
            get { return _PatientsCountOperationsError; }
            set { SetProperty(ref _PatientsCountOperationsError, value); }
        }

        private bool _PatientsCountReferralsError;
        public bool PatientsCountReferralsError
        {
            get { return _PatientsCountReferralsError; }
            set { SetProperty(ref _PatientsCountReferralsError, value); }
        }
        private bool _MCQHasError;
        public bool MCQHasError
        {
            get { return _MCQHasError; }
            set { SetProperty(ref _MCQHasError, value); }
        }


        /// <summary>
        /// Null when no answer is selected; ItemSelected rebuilds it from MCQItems after every tap.
        /// </summary>
        public string SelectedAnswerID { get; set; }

        private string VisitorPractitionerRequestId;
        public FillFinalEvaluationPageViewModel(IVDRepository vdrepository, ISchedulerFacade schedulerFacade, INavigationService navigationService) : base(navigationService)
        {
            this.vdrepository = vdrepository;
            this.schedulerFacade = schedulerFacade;

            AnswerSelectedCommand = new DelegateCommand<Answer>(ItemSelected);
            SaveCommand = new DelegateCommand(SaveEvaluation);

            MCQItems = new ObservableCollection<Answer>(new[]
            {
                new Answer { id = "1", name = Resx.AppResources.weak },
                new Answer { id = "2", name = Resx.AppResources.fair },
                new Answer { id = "3", name = Resx.AppResources.good },
                new Answer { id = "4", name = Resx.AppResources.excellent },

            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.ContainsKey(REQUEST_ID))
            {
                VisitorPractitionerRequestId = parameters.GetValue<string>(REQUEST_ID);
            }
        }

        /// <summary>
        /// Expects an instance taken from MCQItems, because the toggled flag is set on the
        /// parameter itself and the scan below only sees it if that object is in the list. Example:
        /// with "3" selected, tapping "3" clears everything and leaves SelectedAnswerID null, while
        /// tapping "2" clears "3" and selects "2".
        /// </summary>
        private void ItemSelected(Answer answer)
        {
            var wasSelected = answer.IsSelectedAnswer;
            foreach (var item in MCQItems)
            {
                item.IsSelectedAnswer = false;
                if (item.id.Equals(answer.id))
                {
                    // Each item is cleared on its own turn in the loop, so the tapped one is
                    // cleared first and then given its toggled state.
                    answer.IsSelectedAnswer = !wasSelected;
                }
            }

            SelectedAnswerID = null;
            foreach (var item in MCQItems)
            {
                if (item.IsSelectedAnswer)
                {
                    SelectedAnswerID = item.id;
                }
            }
            // Cleared even when the tap deselects, so a missing answer is only flagged again by
            // Validate on the next save.
            MCQHasError = false;
        }

        private void SaveEvaluation()
        {
            if (Validate())
            {

                // Counts are passed on as the raw typed strings; Validate does not check that they
                // are numbers.
                FinalEvaluationRequest request = new FinalEvaluationRequest
                {
                    VisitorPractitionerRequestId = VisitorPractitionerRequestId,
                    LectureCount = LecturesCount,
                    PatientsCount = PatientsCountTelescope,
                    OperationsCount = PatientsCountOperations,
                    TransefersCount = PatientsCountReferral,
                    FinalEvaluationAnswerId = SelectedAnswerID
                };

                ShowLoadingDialog();
                // Each callback disposes the subscription itself once it has run; on failure this
                // happens before HandleFailure.
                subscription = vdrepository.SaveFinalEvaluation(request)
                    .SubscribeOn(schedulerFacade.GetIOScheduler())
                    .ObserveOn(schedulerFacade.GetMainScheduler())
                    .Subscribe(x =>
                    {
                        HideLoadingDialog();
                        ShowToast(x.successMessage);
                        VDDetailsPageViewModel.REFRESH = true;
                        GoBack();
                        subscription.Dispose();
                    }, ex =>
                    {
                        HideLoadingDialog();
                        subscription.Dispose();
                        HandleFailure(ex);
                    });
            }
        }

        private bool Validate()
        {
            // Only null or empty text fails, so whitespace or non-numeric text passes.
            LecturesCountError = string.IsNullOrEmpty(LecturesCount);
            PatientsCountTelescopeError = string.IsNullOrEmpty(PatientsCountTelescope);
            PatientsCountOperationsError = string.IsNullOrEmpty(PatientsCountOperations);
            PatientsCountReferralsError = string.IsNullOrEmpty(PatientsCountReferral);
            MCQHasError = string.IsNullOrEmpty(SelectedAnswerID);
            bool isValid = !LecturesCountError && !PatientsCountTelescopeError && !PatientsCountOperationsError && !PatientsCountReferralsError && !MCQHasError;
            // A single toast covers every missing field; each field's own flag marks which ones
            // failed.
            if (!isValid)
            {
                ShowToast(Resx.AppResources.answe_all);
            }
            return isValid;
        }
    }
}

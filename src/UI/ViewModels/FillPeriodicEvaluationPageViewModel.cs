/*
 * Loads the questions of one periodic evaluation, shows them with a notes row at the end, records
 * the user's answers and saves them. Loading and saving both call the repository on the IO
 * scheduler and handle results on the main scheduler. A failed load is reported with request code
 * LOAD_FILL_INFO so RetryRequest can run it again. Type 1 questions take one selected answer
 * through AnswerSelected; type 2 questions take a from/to range that is checked before saving. The
 * evaluation id and title come from navigation parameters before loading starts.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using VistingDoctor.Data.Entities;
using VistingDoctor.Domain.Repository;
using VistingDoctor.Domain.Schedulers;
using VistingDoctor.UI.Resx;

namespace VistingDoctor.UI.ViewModels
{
    public class FillPeriodicEvaluationPageViewModel: BaseVDViewModel
    {

        /// <summary>
        /// Loaded questions in server order plus one trailing notes row; positions matter because
        /// each answer finds its question by index into this collection.
        /// </summary>
        public ObservableCollection<EvaluationQuestion> Items { get; set; }

        /// <summary>
        /// Navigation parameter keys; the title is read only when the id key is present.
        /// </summary>
        public static readonly string PeriodicEvaluationID = "PeriodicEvaluationID";
        public static readonly string PeriodicEvaluationTitle = "PeriodicEvaluationTitle";


        public DelegateCommand SaveEvaluationCommand { get; set; }

        private string _Notes;
        public string Notes
        {
            get { return _Notes; }
            set { SetProperty(ref _Notes, value); }
        }

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }

        /// <summary>
        /// Null until a navigation supplies PeriodicEvaluationID; LoadEvaluationInfo sends it as it
        /// stands.
        /// </summary>
        string evaluationID;


        /// <summary>
        /// Request codes passed to HandleFailure and received back in RetryRequest; 0 is also
        /// RetryRequest's default code.
        /// </summary>
        private readonly int LOAD_FILL_INFO = 0;
        private readonly int SAVE_REQ = 1;

        private readonly IVDRepository vdrepository;
        private readonly ISchedulerFacade schedulerFacade;
        public FillPeriodicEvaluationPageViewModel( IVDRepository vdrepository,ISchedulerFacade schedulerFacade , INavigationService navigationService) : base(navigationService)
        {
            this.vdrepository = vdrepository;
            this.schedulerFacade = schedulerFacade;
            SaveEvaluationCommand = new DelegateCommand(SaveEvaluation);
            Items = new ObservableCollection<EvaluationQuestion>();
        }



        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(PeriodicEvaluationID)) {
                evaluationID = parameters.GetValue<string>(PeriodicEvaluationID);
                Title = parameters.GetValue<string>(PeriodicEvaluationTitle);
            }
            // Loads only when nothing is shown and no load is running, so returning to this page
            // keeps answers already entered.
            if (Items.Count == 0 && !Loading) {
                LoadEvaluationInfo();
            }
        }


        /// <summary>
        /// Callers do not wait for this async void method. Loading is set before the 500 ms delay,
        /// so a navigation arriving during the delay meets the guard in OnNavigatedTo and starts no
        /// second load.
        /// </summary>
        private async void LoadEvaluationInfo()
        {
            Loading = true;
            await Task.Delay(500);
      
            subscription = vdrepository.GetPeriodicEvaluationInfo(evaluationID)
                .SubscribeOn(schedulerFacade.GetIOScheduler())
                .ObserveOn(schedulerFacade.GetMainScheduler())
                .Subscribe(x => {
                    // Each handler disposes the stored subscription once its single result or
                    // error has arrived.
                    ResSuccess(x.value);
                    subscription.Dispose();
                }, (ex) => {
                    Error = true;
                    subscription.Dispose();
                    // Marks Error first so the page can show its error state; request code
                    // LOAD_FILL_INFO makes a retry reload.
                    HandleFailure(ex, LOAD_FILL_INFO, false, true, false);
                });
        }


        /// <summary>
        /// Clears Items first so a repeated load does not duplicate rows, then formats each
        /// question in order and appends the notes row last; Success is set only after a further
        /// one-second delay.
        /// </summary>
        private async void ResSuccess(System.Collections.Generic.List<EvaluationQuestion> evaluation)
        {
            Items.Clear();
            evaluation.ForEach(Format);
            AddNotes();  
            await Task.Delay(1000);
            Success = true;
        }


        /// <summary>
        /// Type 1 gets a select command and type 2 is marked as a range; any other type gets
        /// neither flag, so ValidateAnswers skips it. Type 1 answers store Items.Count taken before
        /// the Add, which equals the question's future index: the third question sees Count 2 and
        /// becomes Items[2].
        /// </summary>
        private void Format(EvaluationQuestion question) {
            if(question.questionTypeId == 1)
            {
                question.IsMultiSelectQuestion = true;
                question.AnswerSelectedCommand = new DelegateCommand<object>((parameter) => {
                    Answer answer = (Answer)parameter;
                    AnswerSelected(answer, Items[answer.questionIndex]);
                });
                foreach (var item in question.questionAnswerDto)
                {
                    item.questionIndex = Items.Count;
                }
            }
            else if(question.questionTypeId == 2)
            {
                question.IsRangeQuestion = true;
            }
            Items.Add(question);
        }


        private void AddNotes() {
            EvaluationQuestion q = new EvaluationQuestion();
            q.isNotes = true;
            q.evaluationQuestionName = AppResources.notes;
            Items.Add(q);
        }

        /// <summary>
        /// When the tapped answer is one of this question's own answer objects, the first loop
        /// leaves it selected and every other answer cleared, so at most one answer per question is
        /// selected.
        /// </summary>
        public void AnswerSelected(Answer answer , EvaluationQuestion question)
        {
            foreach (Answer item in question.questionAnswerDto)
            {
                item.IsSelectedAnswer = false;
                if (item.id.Equals(answer.id)) {
                    answer.IsSelectedAnswer = !answer.IsSelectedAnswer;
                }    
            }

            // Recomputed from the flags so SelectedAnswerID is null when nothing is selected and
            // validation fails.
            question.SelectedAnswerID = null;
            foreach (Answer item in question.questionAnswerDto)
            {
                if (item.IsSelectedAnswer) {
                    question.SelectedAnswerID = item.id;
                }
                // Only the message is cleared here; HasError keeps its value until ValidateAnswers
                // runs again.
                question.ErrorMessage = "";
            }
        }


        private bool ValidateAnswers()
        {
            foreach (EvaluationQuestion item in Items)
            {
                if (item.IsMultiSelectQuestion) {
                    if (string.IsNullOrEmpty(item.SelectedAnswerID)) {
                        item.ErrorMessage = AppResources.answer_question;
                        item.HasError = true;
                    } else {
                        item.ErrorMessage = "";
                        item.HasError = false;
                    }
                } else if (item.IsRangeQuestion) {
                    // -1 means the value was not entered. Example: from 3 and to -1 gives
                    // to_required, from 5 and to 3 gives max_less_min, and from 3 and to 5 (or
                    // equal values) passes.
                    if (item.RangeToFinal == -1 && item.RangeFromFinal == -1)
                    {
                        item.ErrorMessage = AppResources.answer_question;
                        item.HasError = true;
                    }
                    else if (item.RangeToFinal == -1 && item.RangeFromFinal >-1)
                    {
                        item.ErrorMessage = AppResources.to_required;
                        item.HasError = true;
                    }
                    else if (item.RangeToFinal > -1 && item.RangeFromFinal == -1)
                    {
                        item.ErrorMessage = AppResources.from_required;
                        item.HasError = true;
                    }
                    else if (item.RangeToFinal < item.RangeFromFinal)
                    {
                        item.ErrorMessage = AppResources.max_less_min;
                        item.HasError = true;
                    }
                    else {
                        item.ErrorMessage = "";
                        item.HasError = false;
                    }

                } else if (item.isNotes) {
                    Console.Write("");
                }
            }

            // Validation marks every item before this check, so all errors show at once. With
            // nothing loaded there is nothing to save.
            bool IsValid = Items.Count > 0;
            foreach (EvaluationQuestion item in Items)
            {
                if (item.HasError) {
                    IsValid = false;
                    break;
                }
            }

            if (IsValid == false) { 
                ShowToast(AppResources.answe_all); 
            }
            return IsValid;
        }



        /// <summary>
        /// Items[0] is a loaded row here because validation passes only when Items is not empty, and
        /// the notes row is always last.
        /// </summary>
        private void SaveEvaluation() {
            if (ValidateAnswers())
            {
                // One hospitalEnrollmentId, from the first row, is used for the whole request,
                // while each answer below carries its own question's ids.
                PeriodicEvaluationAnswers req = new PeriodicEvaluationAnswers() {
                    HospitalEnrollmentId = Items[0].hospitalEnrollmentId,
                    Id = evaluationID,
                    Notes = Notes,
                };

                System.Collections.Generic.List<PeriodicEvaluationQuestionAnswer> answers = new System.Collections.Generic.List<PeriodicEvaluationQuestionAnswer>();
                foreach (EvaluationQuestion item in Items)
                {
                    if (item.isNotes)
                    {
                        // The notes row's text replaces the Notes property set above; AddNotes
                        // always adds that row, so the value sent comes from the row.
                        req.Notes = item.notes;
                    }
                    else {
                        // Each question gets an entry holding both the selected answer id and the
                        // range values, whatever its type.
                        answers.Add(new PeriodicEvaluationQuestionAnswer() { 
                            EvaluationQuestionId = item.evaluationQuestionId,
                            HospitalEnrollmentId = item.hospitalEnrollmentId,
                            McqEvaluationAnswerId = item.SelectedAnswerID,
                            PeriodicEvaluationId = item.periodicEvaluationId,
                            RangeFrom = item.RangeFromFinal,
                            RangeTo = item.RangeToFinal
                        });
                    }
                }
                req.PeriodicEvaluationQuestionAnswers = answers;
                ShowLoadingDialog();
        
 
                subscription = vdrepository.SavePeriodicEvaluation(req)
                    .SubscribeOn(schedulerFacade.GetIOScheduler())
                    .ObserveOn(schedulerFacade.GetMainScheduler())
                    .Subscribe((x) => {
                        HideLoadingDialog();
                        // When success is false the page stays open and shows the server's message.
                        if (x.success) { 
                            ShowToast(x.successMessage);
                            VDDetailsPageViewModel.REFRESH = true;
                            GoBack();
                        }
                        else {
                            ShowToast(x.errorMessage?.ToString() ?? AppResources.unknown_error);
                        }
                        subscription.Dispose();

                    }, (ex) => {
                        HideLoadingDialog();
                        subscription.Dispose();
                        HandleFailure(ex);
                    });
           
            }


        }


        /// <summary>
        /// Sets Loading and reruns the step named by the code; a SAVE_REQ retry passes through
        /// ValidateAnswers again before sending, and any other code only sets Loading.
        /// </summary>
        public override void RetryRequest(int ReqCode = 0)
        {
            Loading = true;
            if (ReqCode == LOAD_FILL_INFO)
            {
                LoadEvaluationInfo();
            }
            else if (ReqCode == SAVE_REQ)
            {
                SaveEvaluation();
            }
        }

    }
}

/*
 * Holds the view-model side of a periodic evaluation: EvaluationQuestion carries one question with
 * its answers, the selected answer, an optional range and error state, and raises change
 * notifications through OnPropertyChanged from BaseEmptyViewModel. Every notifying setter compares
 * first, so assigning the current value raises nothing. The selection and range setters can clear
 * HasError, but none of them sets it to true. SinglePeriodicEvaluation is the response envelope
 * whose value list carries these questions.
 */
using Prism.Commands;
using System.Collections.Generic;

namespace VistingDoctor.Data.Entities
{
    public class EvaluationQuestion : BaseEmptyViewModel
    {
        public bool isNotes { get; set; }
        public string periodicEvaluationId { get; set; }
        public string hospitalEnrollmentId { get; set; }
        public string evaluationQuestionId { get; set; }
        public string evaluationQuestionName { get; set; }
        public int questionTypeId { get; set; }
        public string questionType { get; set; }
        /// <summary>
        /// IsSelectedAnswer on each Answer is not updated by SelectedAnswerID; the two are kept
        /// separately.
        /// </summary>
        public List<Answer> questionAnswerDto { get; set; }
        public string notes { get; set; }
        public bool IsRangeQuestion { get; set; }

        public bool IsMultiSelectQuestion { get; set; }

        int _BGHeight;
        public int BGHeight
        {
            get { return _BGHeight; }
            set
            {
                if (value != _BGHeight)
                {

                    _BGHeight = value;
                    OnPropertyChanged(this, "BGHeight");
                }
            }
        }

        int _ErrorIndex;
        public int ErrorIndex
        {
            get { return _ErrorIndex; }
            set
            {
                if (value != _ErrorIndex)
                {

                    _ErrorIndex = value;
                    OnPropertyChanged(this, "ErrorIndex");
                }
            }
        }
        
        string _SelectedAnswerID;
        public string SelectedAnswerID
        {
            get { return _SelectedAnswerID; }
            set
            {
                if (value != _SelectedAnswerID)
                {
                    // Picking any different answer, including null, clears the error before the
                    // new value is announced.
                    HasError = false;
                    _SelectedAnswerID = value;
                    OnPropertyChanged(this, "SelectedAnswerID");
                }
            }
        }

        int _RangeFrom;
        public int RangeFrom
        {
            get { return _RangeFrom; }
            set
            {
                if (value != _RangeFrom)
                {
                    // Zero in RangeTo counts as not yet entered, so no comparison runs. Otherwise
                    // an error can only survive, never appear: with HasError true and RangeTo 10,
                    // setting RangeFrom to 3 gives 3 >= 10 false and clears it, while 12 keeps it.
                    if (RangeTo != 0)
                    {
                        HasError &= value >= RangeTo;
                    }
                    _RangeFrom = value;
                    OnPropertyChanged(this, "RangeFrom");
                }
            }
        }
        int _RangeTo;
        public int RangeTo
        {
            get { return _RangeTo; }
            set
            {
                if (value != _RangeTo)
                {
                    if (RangeFrom != 0)
                    {
                        // Mirror of the RangeFrom check, using RangeFrom before this assignment:
                        // with RangeFrom 5, setting RangeTo to 8 clears HasError, while 4 leaves
                        // it as it was.
                        HasError &= value <= RangeFrom;
                    }
                    _RangeTo = value;
                    OnPropertyChanged(this, "RangeTo");
                }
            }
        }

        /// <summary>
        /// Plain auto-properties with no change notification, unlike RangeFrom and RangeTo.
        /// </summary>
        public int RangeToFinal { get; set; }
        public int RangeFromFinal { get; set; }

        string _ErrorMessage;
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set
            {
                if (value != _ErrorMessage)
                {
                    _ErrorMessage = value;
                    OnPropertyChanged(this, "ErrorMessage");
                }
            }
        }
        bool _HasError;
        public bool HasError
        {
            get { return _HasError; }
            set
            {
                if (value != _HasError)
                {
                    _HasError = value;
                    OnPropertyChanged(this, "HasError");
                }
            }
        }

        public DelegateCommand<object> AnswerSelectedCommand { get; set; }        

    }

    public class Answer : BaseEmptyViewModel
    {
        /// <summary>
        /// Backing field for IsSelectedAnswer; the setter notifies only on an actual change.
        /// </summary>
        bool _selected;
        public int questionIndex { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public bool IsSelectedAnswer
        {
            get { return _selected; }

            set
            {
                if (value != _selected)
                {
                    _selected = value;
                    OnPropertyChanged(this, "IsSelectedAnswer");

                }
            }
        }
    }

    public class SinglePeriodicEvaluation
    {
        public object errorDetails { get; set; }
        public object errorMessage { get; set; }
        public bool success { get; set; }
        public int responseStatus { get; set; }
        public List<EvaluationQuestion> value { get; set; }
        public string successMessage { get; set; }
    }
}

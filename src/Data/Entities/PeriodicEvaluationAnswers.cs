/*
 * Defines the body sent to save a periodic evaluation, with one answer entry per question, and the
 * result returned after saving, whose value reports isValid and a list of errors.
 */
using System.Collections.Generic;

namespace VistingDoctor.Data.Entities
{
    public class PeriodicEvaluationAnswers
    {
        public string Id { get; set; }
        public string HospitalEnrollmentId { get; set; }
        public string Notes { get; set; }
        public List<PeriodicEvaluationQuestionAnswer> PeriodicEvaluationQuestionAnswers { get; set; }
    }

    public class PeriodicEvaluationQuestionAnswer
    {
        public string EvaluationQuestionId { get; set; }
        public string HospitalEnrollmentId { get; set; }
        /// <summary>
        /// Choice questions fill McqEvaluationAnswerId; RangeFrom and RangeTo are plain ints, so a
        /// range left unset defaults to 0.
        /// </summary>
        public string McqEvaluationAnswerId { get; set; }
        public string PeriodicEvaluationId { get; set; }
        public int RangeFrom { get; set; }
        public int RangeTo { get; set; }
    }
    public class PeriodicEvaluationSaveResult
    {
        public object errorDetails { get; set; }
        public object errorMessage { get; set; }
        public bool success { get; set; }
        public int responseStatus { get; set; }
        public PeriodicEvaluationSaveErrors value { get; set; }
        public string successMessage { get; set; }
    }
    public class PeriodicEvaluationSaveErrors
    {
        public List<object> errors { get; set; }
        public bool isValid { get; set; }
    }

}

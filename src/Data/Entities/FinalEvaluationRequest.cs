/*
 * Carries a final evaluation for one visitor request; the counts are sent as strings rather than
 * numbers.
 */
namespace VistingDoctor.Data.Entities
{
    public class FinalEvaluationRequest
    {
        public string VisitorPractitionerRequestId { get; set; }
        public string LectureCount { get; set; }
        public string PatientsCount { get; set; }
        public string OperationsCount { get; set; }
        public string TransefersCount { get; set; }
        public string FinalEvaluationAnswerId { get; set; }
    }
}

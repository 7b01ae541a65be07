namespace VistingDoctor.Data.Entities
{
    /// <summary>
    /// Shares the Value shape, isValid plus errors, with DoctorsDecisionResponse.
    /// </summary>
    public class FinalEvaluationResponse
    {
        public object errorDetails { get; set; }
        public object errorMessage { get; set; }
        public bool success { get; set; }
        public int responseStatus { get; set; }
        public Value value { get; set; }
        public string successMessage { get; set; }
    }

}

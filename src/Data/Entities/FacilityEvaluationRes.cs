/*
 * Gives the server's reply to a facility evaluation save, with an untyped value and a success
 * message.
 */
namespace VistingDoctor.Data.Entities
{
    public class FacilityEvaluationRes
    {
        public object errorDetails { get; set; }
        public object errorMessage { get; set; }
        public bool success { get; set; }
        public int responseStatus { get; set; }
        public object value { get; set; }
        public string successMessage { get; set; }
    }
}

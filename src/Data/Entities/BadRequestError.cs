/*
 * Gives a JSON shape for a failed request, with success, status and error fields plus an
 * OAuth-style error and error_description pair.
 */
namespace VistingDoctor.Data.Entities
{
    public class BadRequestError
    {
        public object errorDetails { get; set; }
        public string errorMessage { get; set; }
        public bool success { get; set; }
        public int responseStatus { get; set; }
        public object value { get; set; }
        public object successMessage { get; set; }
        public string error_description { get; set; }

        public string error { get; set; }
    }
}

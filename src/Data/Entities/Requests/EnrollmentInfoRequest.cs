/*
 * Holds the request body for the EnrollmentInfo endpoint and its response shape. Dates, duration
 * and salary are sent as strings, so callers format them before sending.
 */
namespace VistingDoctor.Data.Entities.Requests
{
    public class EnrollmentInfoRequest
    {
        public string Id { get; set; }
        public string ContractStartDate { get; set; }
        public string ContractEndDate { get; set; }
        public string ContractDurationInDays { get; set; }
        public string Salary { get; set; }
        public bool VisaIsSingleEntry { get; set; }
        public string VisaStartDate { get; set; }
        public string VisaEndDate { get; set; }
        public string Notes { get; set; }
    }
    /// <summary>
    /// Lowercase names mirror the response JSON. Here value is a plain string, unlike
    /// SearchResults, whose value is a Data object.
    /// </summary>
    public class EnrollmentInfoRes
    {
        public string errorDetails { get; set; }
        public string errorMessage { get; set; }
        public bool success { get; set; }
        public int responseStatus { get; set; }
        public string value { get; set; }
        public string successMessage { get; set; }
    }
}

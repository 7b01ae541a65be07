/*
 * Body posted to the Decision endpoint, built by UpdateVDStatus from an id, a flag and notes.
 */
namespace VistingDoctor.Data.Entities.Requests
{
    public class DecisionRequest
    {
        public string Id { get; set; }
        public bool Decision { get; set; }
        public string AdopterComments { get; set; }
    }
}

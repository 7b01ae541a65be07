/*
 * Holds one periodic evaluation entry: title, number and id.
 */
namespace VistingDoctor.Data.Entities
{
    public class PeriodicEvalItem
    {
        public string Title { get; set; }
        public string Number { get; set; }
        public string Id { get; set; }
    }
}

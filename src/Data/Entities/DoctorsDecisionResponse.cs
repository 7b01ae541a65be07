/*
 * Gives the server's reply to a doctor status decision; its value carries an isValid flag and a
 * list of errors.
 */
using System.Collections.Generic;

namespace VistingDoctor.Data.Entities
{
    public class Value
    {
        public List<object> errors { get; set; }
        public bool isValid { get; set; }
    }

    public class DoctorsDecisionResponse
    {
        public object errorDetails { get; set; }
        public object errorMessage { get; set; }
        public bool success { get; set; }
        public int responseStatus { get; set; }
        public Value value { get; set; }
        public string successMessage { get; set; }
    }
}

/*
 * Gives the reply envelope for one lookup list; SearchUseCase reads its value list into the search
 * filters.
 */
using System.Collections.Generic;

namespace VistingDoctor.Data.Entities
{
    public class Lookup
    {
        public object errorDetails { get; set; }
        public object errorMessage { get; set; }
        public bool success { get; set; }
        public int responseStatus { get; set; }
        public List<LookupItem> value { get; set; }
        public string successMessage { get; set; }
    }
}

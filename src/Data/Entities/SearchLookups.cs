/*
 * Holds the specialist and status lists that SearchUseCase builds for the search filters.
 */
using System.Collections.Generic;

namespace VistingDoctor.Data.Entities
{
    public class SearchLookups
    {
        public List<LookupItem> StatusList { get; set; }
        public List<LookupItem> SpecialistsList { get; set; }
    }
}

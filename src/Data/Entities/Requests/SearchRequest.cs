/*
 * Paging and filter body for the search and pending-task calls. The constructors fill the nested
 * SearchQuery with page number, page size and status id. The enrolled flag stays false unless it
 * is passed in or set afterwards.
 */
using Newtonsoft.Json;

namespace VistingDoctor.Data.Entities.Requests
{
    public class SearchRequest
    {
        public SearchRequest()
        {
        }
        public SearchRequest(int pageNumber, int pageSize, bool onlyEnrolledNotFinishedRequests, string statusId)
        {
            GetEnrolledNotFinishedReques = onlyEnrolledNotFinishedRequests;
            SearchQuery = new SearchQuery { PageSize = pageSize, PageNumber = pageNumber, StatusId = statusId };


        }
        /// <summary>
        /// This overload leaves GetEnrolledNotFinishedReques and SpecialtyId at their defaults.
        /// </summary>
        public SearchRequest(int pageNumber, int pageSize, string statusId)
        {
            SearchQuery = new SearchQuery { PageSize = pageSize, PageNumber = pageNumber, StatusId = statusId };


        }
        public bool GetEnrolledNotFinishedReques { get; set; }
        public string SpecialtyId { get; set; }
        public SearchQuery SearchQuery { get; set; }
    }

    /// <summary>
    /// Differs from VistingDoctor.Data.Entities.SearchQuery, the response-side type with the same
    /// name.
    /// </summary>
    public class SearchQuery
    {
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public string StatusId { get; set; }
    }
}

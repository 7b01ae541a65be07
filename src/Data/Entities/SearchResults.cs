/*
 * Response shapes for the search and pending-task calls. SearchResults wraps a Data page, which
 * holds the item list, the total count, paging values and a SearchQuery. Fields typed Object take
 * whatever JSON value arrives, including null, without a fixed type.
 */
namespace VistingDoctor.Data.Entities
{
    using System;
    using System.Collections.Generic;
    using VistingDoctor.Data.Entities;

    /// <summary>
    /// Response-side query. It is separate from Requests.SearchQuery, which the client sends, and
    /// its lowercase names mirror the JSON fields.
    /// </summary>
    public class SearchQuery
    {
        public bool isAdmin { get; set; }
        public bool getDraftRequests { get; set; }
        public bool getTasksInMyGroups { get; set; }
        public bool getOnlyUnAssignedToUserTasks { get; set; }
        public Object requestNumber { get; set; }
        public Object statusId { get; set; }
        public List<Object> statusIds { get; set; }
        public Object ownerUserName { get; set; }
        public Object ownerName { get; set; }
        public int processId { get; set; }
        public List<Object> processIds { get; set; }
        public Object rangeStartDate { get; set; }
        public Object rangeEndDate { get; set; }
        public List<Object> assignedToRoleCodes { get; set; }
        public int pageNumber { get; set; }
        public int pageSize { get; set; }
    }

    public class Data
    {
        /// <summary>
        /// Total across all pages, not the number of entries in items.
        /// </summary>
        public int totalItemCount { get; set; }
        public Object specialtyId { get; set; }
        public Object scfhsMembershipNumber { get; set; }
        /// <summary>
        /// Holds only the current page's entries, as set by pageNumber and pageSize.
        /// </summary>
        public List<VisitingDoctorItem> items { get; set; }
        public SearchQuery searchQuery { get; set; }
        public int pageNumber { get; set; }
        public int pageSize { get; set; }
        public Object selectedUser { get; set; }
    }

    public class SearchResults
    {
        /// <summary>
        /// The error fields are Object here but string in EnrollmentInfoRes, so each envelope is
        /// read with its own types.
        /// </summary>
        public Object errorDetails { get; set; }
        public Object errorMessage { get; set; }
        public bool success { get; set; }
        public int responseStatus { get; set; }
        public Data value { get; set; }
        public string successMessage { get; set; }
    }



}

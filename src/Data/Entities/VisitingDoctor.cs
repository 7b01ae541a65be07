/*
 * Describes visiting-doctor requests as returned by the service: VisitingDoctorItem carries the
 * doctor's details, status, permission flags and action links, and SingleVDRequestInfo wraps one
 * item in the shared response envelope. DoctorType is a small id and title pair for picking a
 * doctor type.
 */
using System;
using System.Collections.Generic;

namespace VistingDoctor.Data.Entities
{
    public class DoctorType
    {
        public int Id { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// Returning Title lets lists and pickers that fall back on ToString show the title; a null
        /// Title yields null.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }

    }

    public class VisitingDoctorItem
    {        
        public Dictionary<string, string> periodicEvaluations { get; set; }
        public string fullName { get; set; }
        public string identityNumber { get; set; }
        public string specialties { get; set; }
        public string scfhsMembershipNumber { get; set; }
        public string nationality { get; set; }
        public string gender { get; set; }
        public int practitionerTypeId { get; set; }
        public string practitionerType { get; set; }
        public bool isAllowedToAddCancelContract { get; set; }
        public bool isAllowedToAddContractExtension { get; set; }
        public bool isAllowedToAddPeriodicEvaluation { get; set; }
        public bool isAllowedToAddFinalEvaluation { get; set; }
        public bool isAllowedToAddFacilityEvaluation { get; set; }
        public bool isAllowedToEnrollment { get; set; }
        /// <summary>
        /// Resolves to the Action class in this namespace, not System.Action, because namespace
        /// members are found before types imported by using.
        /// </summary>
        public Action[] actionUrls { get; set; }
        public int assignedToType { get; set; }
        public string id { get; set; }
        public int requestNumber { get; set; }
        public string statusName { get; set; }
        public string statusDisplayName { get; set; }
        
    }

    public class SingleVDRequestInfo
    {
        public object errorDetails { get; set; }
        public object errorMessage { get; set; }
        public bool success { get; set; }
        public int responseStatus { get; set; }
        public VisitingDoctorItem value { get; set; }
        public string successMessage { get; set; }
    }

    public class Action
    {
        public string cssClass { get; set; }
        public string title { get; set; }
        public string url { get; set; }
    }
}

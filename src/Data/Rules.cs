/*
 * Maps role ids to role checks, to access rules and to localized role names. Each Is check
 * compares the id with one fixed constant. The Has rules combine those checks: search is open to
 * admins and department or directorate coordinators, request viewing also to facility
 * coordinators, and general access to every role that is none of those four. GetRoleName turns an
 * id into its display name.
 */
using VistingDoctor.UI.Resx;

namespace VistingDoctor.Data
{
    public static class Rules
    {

        /// <summary>
        /// Role ids are matched exactly and case-sensitively, so the same id written in a different
        /// letter case matches no role.
        /// </summary>
        private const string ADMIN_ROLE_ID = "3b344c6f-a4d2-e711-9421-00155d023b01";
        private const string HEALTH_PRACTITIONER_ID = "a4d24e8c-a4d2-e711-9421-00155d023b01";
        private const string DEPARTMENT_COORDINATOR_ID = "4a56d1ac-a4d2-e711-9421-00155d023b01";
        private const string DIRECTORATE_COORDINATOR_ID = "784ab6bb-a4d2-e711-9421-00155d023b01";
        private const string FACILITY_COORDINATOR_ID = "614ea3c9-a4d2-e711-9421-00155d023b01";
        private const string MISSIONARY_COORDINATOR_ID = "d4c48cee-8e54-4277-810d-a6c7dab3ebe7";

        public static bool IsAdmin(string roleID)
        {
            // Calling Equals on the argument means a null roleID throws NullReferenceException
            // instead of returning false.
            if (roleID.Equals(ADMIN_ROLE_ID))
            {
                return true;
            }

            return false;
        }

        public static bool  IsHealthPractitioner(string roleID)
        {
            if (roleID.Equals(HEALTH_PRACTITIONER_ID))
            {
                return true;
            }

            return false;

        }

        public static bool IsDepartmentCoordinator(string roleID)
        {
            if (roleID.Equals(DEPARTMENT_COORDINATOR_ID))
            {
                return true;
            }

            return false;

        }

        public static bool IsDirectorateCoordinator(string roleID)
        {
            if (roleID.Equals(DIRECTORATE_COORDINATOR_ID))
            {
                return true;
            }

            return false;

        }

        public static bool IsFacilityCoordinator(string roleID)
        {
            if (roleID.Equals(FACILITY_COORDINATOR_ID))
            {
                return true;
            }

            return false;
        }


        #region Check actions permision

        public static bool HasSearchAccess(string roleId)
        {
            // Health practitioners, facility coordinators and unknown ids all get false here.
            return IsAdmin(roleId) || IsDepartmentCoordinator(roleId) || IsDirectorateCoordinator(roleId);
        }

        public static bool HasViewRequestsAccess(string roleId)
        {
            return IsAdmin(roleId) || IsDepartmentCoordinator(roleId) || IsDirectorateCoordinator(roleId) || IsFacilityCoordinator(roleId);
        }

        public static bool HasGeneralAccess(string roleId)
        {
            // True for health practitioners, the missionary role and any unknown id; for example a
            // random id passes all four negated checks.
            return !IsAdmin(roleId) && !IsDepartmentCoordinator(roleId)  && !IsDirectorateCoordinator(roleId) && !IsFacilityCoordinator(roleId);
        }

        public static string GetRoleName(string roleId)
        {
            // A switch on a string accepts null, so GetRoleName(null) falls to the default case
            // and does not throw.
            switch (roleId)
            {
                case ADMIN_ROLE_ID:
                    return  AppResources.admin;
                case HEALTH_PRACTITIONER_ID:
                    return AppResources.health_practioner;
                case DEPARTMENT_COORDINATOR_ID:
                    return AppResources.dept_coordinator;
                case DIRECTORATE_COORDINATOR_ID:
                    return AppResources.directorate_coordinator;
                case FACILITY_COORDINATOR_ID:
                    return AppResources.facility_coordinator;
                case MISSIONARY_COORDINATOR_ID:
                    return AppResources.missionary;
                // Unknown ids give an empty name rather than an error.
                default:
                    return "";
            }
        }
        #endregion

    }
}

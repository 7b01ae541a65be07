// Strongly typed accessor for AppResources.resx (resource "VistingDoctor.UI.Resx.AppResources").
namespace VistingDoctor.UI.Resx
{
    public class AppResources
    {
        static global::System.Resources.ResourceManager resourceMan;
        static global::System.Globalization.CultureInfo resourceCulture;

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("VistingDoctor.UI.Resx.AppResources", typeof(AppResources).Assembly));

        public static global::System.Globalization.CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        public static string re_login_msg => ResourceManager.GetString("re_login_msg", resourceCulture);
        public static string username_not_correct => ResourceManager.GetString("username_not_correct", resourceCulture);
        public static string user_not_registered => ResourceManager.GetString("user_not_registered", resourceCulture);
        public static string bad_request => ResourceManager.GetString("bad_request", resourceCulture);
        public static string service_navailable => ResourceManager.GetString("service_navailable", resourceCulture);
        public static string unknown_error => ResourceManager.GetString("unknown_error", resourceCulture);
        public static string no_connection => ResourceManager.GetString("no_connection", resourceCulture);
        public static string request_timeout => ResourceManager.GetString("request_timeout", resourceCulture);
        public static string login => ResourceManager.GetString("login", resourceCulture);
        public static string retry => ResourceManager.GetString("retry", resourceCulture);
        public static string cancel => ResourceManager.GetString("cancel", resourceCulture);
        public static string logout => ResourceManager.GetString("logout", resourceCulture);
        public static string confirm_logout_title => ResourceManager.GetString("confirm_logout_title", resourceCulture);
        public static string confirm_logout_message => ResourceManager.GetString("confirm_logout_message", resourceCulture);
        public static string yes => ResourceManager.GetString("yes", resourceCulture);
        public static string no => ResourceManager.GetString("no", resourceCulture);
        public static string enter_username => ResourceManager.GetString("enter_username", resourceCulture);
        public static string enter_password => ResourceManager.GetString("enter_password", resourceCulture);
        public static string enter_mobile_no => ResourceManager.GetString("enter_mobile_no", resourceCulture);
        public static string enter_iqama_no => ResourceManager.GetString("enter_iqama_no", resourceCulture);
        public static string enter_valid_mobile_no => ResourceManager.GetString("enter_valid_mobile_no", resourceCulture);
        public static string enter_valid_iqama_no => ResourceManager.GetString("enter_valid_iqama_no", resourceCulture);
        public static string code_sent_success => ResourceManager.GetString("code_sent_success", resourceCulture);
        public static string admin => ResourceManager.GetString("admin", resourceCulture);
        public static string health_practioner => ResourceManager.GetString("health_practioner", resourceCulture);
        public static string dept_coordinator => ResourceManager.GetString("dept_coordinator", resourceCulture);
        public static string directorate_coordinator => ResourceManager.GetString("directorate_coordinator", resourceCulture);
        public static string facility_coordinator => ResourceManager.GetString("facility_coordinator", resourceCulture);
        public static string missionary => ResourceManager.GetString("missionary", resourceCulture);
        public static string username => ResourceManager.GetString("username", resourceCulture);
        public static string password => ResourceManager.GetString("password", resourceCulture);
        public static string all => ResourceManager.GetString("all", resourceCulture);
        public static string my_tasks => ResourceManager.GetString("my_tasks", resourceCulture);
        public static string no_tasks => ResourceManager.GetString("no_tasks", resourceCulture);
        public static string search_work_requests => ResourceManager.GetString("search_work_requests", resourceCulture);
        public static string no_search_results => ResourceManager.GetString("no_search_results", resourceCulture);
        public static string approved_work_list => ResourceManager.GetString("approved_work_list", resourceCulture);
        public static string initial_evaluation => ResourceManager.GetString("initial_evaluation", resourceCulture);
        public static string fill_notes => ResourceManager.GetString("fill_notes", resourceCulture);
        public static string add_periodic_no => ResourceManager.GetString("add_periodic_no", resourceCulture);
        public static string one_visit => ResourceManager.GetString("one_visit", resourceCulture);
        public static string multi_visit => ResourceManager.GetString("multi_visit", resourceCulture);
        public static string enter_contract_startdate => ResourceManager.GetString("enter_contract_startdate", resourceCulture);
        public static string enter_contract_enddate => ResourceManager.GetString("enter_contract_enddate", resourceCulture);
        public static string contract_start_before_end => ResourceManager.GetString("contract_start_before_end", resourceCulture);
        public static string enter_visa_startdate => ResourceManager.GetString("enter_visa_startdate", resourceCulture);
        public static string enter_visa_enddate => ResourceManager.GetString("enter_visa_enddate", resourceCulture);
        public static string visa_start_before_end => ResourceManager.GetString("visa_start_before_end", resourceCulture);
        public static string visa_start_before_work => ResourceManager.GetString("visa_start_before_work", resourceCulture);
        public static string select_value => ResourceManager.GetString("select_value", resourceCulture);
        public static string enter_salary => ResourceManager.GetString("enter_salary", resourceCulture);
        public static string fill_all_fields => ResourceManager.GetString("fill_all_fields", resourceCulture);
        public static string weak => ResourceManager.GetString("weak", resourceCulture);
        public static string fair => ResourceManager.GetString("fair", resourceCulture);
        public static string good => ResourceManager.GetString("good", resourceCulture);
        public static string excellent => ResourceManager.GetString("excellent", resourceCulture);
        public static string answe_all => ResourceManager.GetString("answe_all", resourceCulture);
        public static string answer_question => ResourceManager.GetString("answer_question", resourceCulture);
        public static string notes => ResourceManager.GetString("notes", resourceCulture);
        public static string from_required => ResourceManager.GetString("from_required", resourceCulture);
        public static string to_required => ResourceManager.GetString("to_required", resourceCulture);
        public static string max_less_min => ResourceManager.GetString("max_less_min", resourceCulture);
        public static string employee => ResourceManager.GetString("employee", resourceCulture);
        public static string doctor => ResourceManager.GetString("doctor", resourceCulture);
        public static string registered_doctor_question => ResourceManager.GetString("registered_doctor_question", resourceCulture);
        public static string mobile_no => ResourceManager.GetString("mobile_no", resourceCulture);
        public static string iqama_no => ResourceManager.GetString("iqama_no", resourceCulture);
        public static string verification_code => ResourceManager.GetString("verification_code", resourceCulture);
        public static string sign_in => ResourceManager.GetString("sign_in", resourceCulture);
        public static string resend_code => ResourceManager.GetString("resend_code", resourceCulture);
        public static string approved_requests => ResourceManager.GetString("approved_requests", resourceCulture);
        public static string search => ResourceManager.GetString("search", resourceCulture);
        public static string reports => ResourceManager.GetString("reports", resourceCulture);
        public static string menu => ResourceManager.GetString("menu", resourceCulture);
        public static string language => ResourceManager.GetString("language", resourceCulture);
        public static string specialty => ResourceManager.GetString("specialty", resourceCulture);
        public static string status => ResourceManager.GetString("status", resourceCulture);
        public static string load_more => ResourceManager.GetString("load_more", resourceCulture);
        public static string request_number => ResourceManager.GetString("request_number", resourceCulture);
        public static string name => ResourceManager.GetString("name", resourceCulture);
        public static string identity_number => ResourceManager.GetString("identity_number", resourceCulture);
        public static string nationality => ResourceManager.GetString("nationality", resourceCulture);
        public static string gender => ResourceManager.GetString("gender", resourceCulture);
        public static string specialties => ResourceManager.GetString("specialties", resourceCulture);
        public static string membership_number => ResourceManager.GetString("membership_number", resourceCulture);
        public static string practitioner_type => ResourceManager.GetString("practitioner_type", resourceCulture);
        public static string enrollment_data => ResourceManager.GetString("enrollment_data", resourceCulture);
        public static string final_evaluation => ResourceManager.GetString("final_evaluation", resourceCulture);
        public static string facility_evaluation => ResourceManager.GetString("facility_evaluation", resourceCulture);
        public static string accept => ResourceManager.GetString("accept", resourceCulture);
        public static string reject => ResourceManager.GetString("reject", resourceCulture);
        public static string contract_start_date => ResourceManager.GetString("contract_start_date", resourceCulture);
        public static string contract_end_date => ResourceManager.GetString("contract_end_date", resourceCulture);
        public static string visa_start_date => ResourceManager.GetString("visa_start_date", resourceCulture);
        public static string visa_end_date => ResourceManager.GetString("visa_end_date", resourceCulture);
        public static string entries_count => ResourceManager.GetString("entries_count", resourceCulture);
        public static string salary => ResourceManager.GetString("salary", resourceCulture);
        public static string submit => ResourceManager.GetString("submit", resourceCulture);
        public static string save => ResourceManager.GetString("save", resourceCulture);
        public static string lectures_count => ResourceManager.GetString("lectures_count", resourceCulture);
        public static string patients_count_telescope => ResourceManager.GetString("patients_count_telescope", resourceCulture);
        public static string patients_count_operations => ResourceManager.GetString("patients_count_operations", resourceCulture);
        public static string patients_count_referral => ResourceManager.GetString("patients_count_referral", resourceCulture);
        public static string final_rating => ResourceManager.GetString("final_rating", resourceCulture);
        public static string medical_team_question => ResourceManager.GetString("medical_team_question", resourceCulture);
        public static string medical_team_exists_question => ResourceManager.GetString("medical_team_exists_question", resourceCulture);
        public static string dept_arrangements => ResourceManager.GetString("dept_arrangements", resourceCulture);
        public static string equipment_evaluation => ResourceManager.GetString("equipment_evaluation", resourceCulture);
        public static string policies_evaluation => ResourceManager.GetString("policies_evaluation", resourceCulture);
        public static string medical_services_evaluation => ResourceManager.GetString("medical_services_evaluation", resourceCulture);
        public static string performance_improvement => ResourceManager.GetString("performance_improvement", resourceCulture);
        public static string visit_evaluation => ResourceManager.GetString("visit_evaluation", resourceCulture);
        public static string technical_evaluation => ResourceManager.GetString("technical_evaluation", resourceCulture);
        public static string note => ResourceManager.GetString("note", resourceCulture);
        public static string from => ResourceManager.GetString("from", resourceCulture);
        public static string to => ResourceManager.GetString("to", resourceCulture);
        public static string back => ResourceManager.GetString("back", resourceCulture);
        public static string periodic_evaluations => ResourceManager.GetString("periodic_evaluations", resourceCulture);
        public static string required_field => ResourceManager.GetString("required_field", resourceCulture);
        public static string code_required => ResourceManager.GetString("code_required", resourceCulture);
        public static string tasks_count => ResourceManager.GetString("tasks_count", resourceCulture);
        public static string loading => ResourceManager.GetString("loading", resourceCulture);
    }
}

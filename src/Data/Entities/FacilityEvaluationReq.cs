/*
 * Carries a facility evaluation form: the text answers for arrangements, equipment, policy,
 * services and evaluations, two team-existence flags, and notes, keyed by Id.
 */
namespace VistingDoctor.Data.Entities
{
    public class FacilityEvaluationReq
    {
        public string Id { get; set; }
        public string Arrangments { get; set; }
        public string Equipments { get; set; }
        public string Policy { get; set; }
        public string MedicalServices { get; set; }
        public bool IsTeamExist { get; set; }
        public string ImprovementMechanism { get; set; }
        public string GeneralEvaluation { get; set; }
        public string TechnicalEvaluation { get; set; }
        public bool IsServicesTeamExist { get; set; }
        public string Notes { get; set; }
    }
}

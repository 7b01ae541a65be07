// Stand-in for the real Visiting Doctors back-end service, which cannot be had here.
// Store keeps the whole state of one server instance in memory, loaded fresh from seed.json;
// ServerApp registers one Store per built app, so tests can read it from app.Services.
using System.Security.Cryptography;
using System.Text.Json;

namespace VisitingDoctors.Server;

/// <summary>Role ids as the app's Rules.cs knows them.</summary>
public static class Roles
{
    public const string Admin = "3b344c6f-a4d2-e711-9421-00155d023b01";
    public const string HealthPractitioner = "a4d24e8c-a4d2-e711-9421-00155d023b01";
    public const string DepartmentCoordinator = "4a56d1ac-a4d2-e711-9421-00155d023b01";
    public const string DirectorateCoordinator = "784ab6bb-a4d2-e711-9421-00155d023b01";
    public const string FacilityCoordinator = "614ea3c9-a4d2-e711-9421-00155d023b01";
    public const string Missionary = "d4c48cee-8e54-4277-810d-a6c7dab3ebe7";
}

/// <summary>Request states; the names are the statusName values and the seed's status keys.</summary>
public static class Status
{
    public const string New = "New", Approved = "Approved", Rejected = "Rejected",
        Enrolled = "Enrolled", Finished = "Finished";
}

/// <summary>A text kept in both languages.</summary>
public class Text
{
    public string Ar { get; set; }
    public string En { get; set; }
    public string In(bool arabic) => arabic ? Ar : En;
}

/// <summary>A lookup entry (specialty, status, visa type, practitioner type).</summary>
public class LookupEntry : Text
{
    public string Value { get; set; }
    public string Name { get; set; }
}

public class Choice : Text
{
    public string Id { get; set; }
}

/// <summary>A periodic-evaluation question: type 1 picks one of Answers, type 2 asks a range.</summary>
public class Question : Text
{
    public string Id { get; set; }
    public int TypeId { get; set; }
    public List<Choice> Answers { get; set; } = new();
}

public class User
{
    public string Id { get; set; }
    public string UserName { get; set; }
    /// <summary>Null for a practitioner who signs in by identity number and code.</summary>
    public string Password { get; set; }
    public string RoleId { get; set; }
    public string FullNameAr { get; set; }
    public string FullNameEn { get; set; }
    public string IdentityNumber { get; set; }
    public string Mobile { get; set; }
    /// <summary>Set by RegisterFireBaseToken.</summary>
    public string DeviceToken { get; set; }
}

public class Practitioner
{
    public string Id { get; set; }
    public string NameAr { get; set; }
    public string NameEn { get; set; }
    public string IdentityNumber { get; set; }
    public string ScfhsNumber { get; set; }
    public Text Nationality { get; set; }
    /// <summary>"M" or "F".</summary>
    public string Gender { get; set; }
    /// <summary>1 ministry, 2 registered, 3 external.</summary>
    public int TypeId { get; set; }
    /// <summary>The user who signs in as this practitioner, if any.</summary>
    public string UserName { get; set; }
}

public class PeriodicEvaluation
{
    public string Id { get; set; }
    public int Number { get; set; }
    public bool Closed { get; set; }
    public string Notes { get; set; }
    public string SubmittedBy { get; set; }
    public List<EvaluationAnswerBody> Answers { get; set; } = new();
}

public record Enrollment(DateTime ContractStart, DateTime ContractEnd, int DurationInDays, decimal Salary,
    bool VisaIsSingleEntry, DateTime? VisaStart, DateTime? VisaEnd, string Notes);

public record FinalEvaluation(int LectureCount, int PatientsCount, int OperationsCount, int TransfersCount, string AnswerId);

public class VisitRequest
{
    public string Id { get; set; }
    public int Number { get; set; }
    public string Status { get; set; }
    public string SpecialtyId { get; set; }
    public string PractitionerId { get; set; }
    public string AdopterComments { get; set; }
    public string HospitalEnrollmentId { get; set; }
    public Enrollment Enrollment { get; set; }
    public List<PeriodicEvaluation> PeriodicEvaluations { get; set; } = new();
    public FacilityEvaluationBody FacilityEvaluation { get; set; }
    public FinalEvaluation FinalEvaluation { get; set; }
}

public record Session(string UserName, DateTime Expires);

/// <summary>What the caller may do now on one request.</summary>
public record Flags(bool CanDecide, bool CanEnroll, bool CanPeriodic, bool CanFacility, bool CanFinal)
{
    public bool Any => CanDecide || CanEnroll || CanPeriodic || CanFacility || CanFinal;
}

public class Store
{
    public const int TokenLifetimeSeconds = 86400;
    public const int EvaluationsPerEnrollment = 2;

    public List<User> Users { get; set; } = new();
    public List<Practitioner> Practitioners { get; set; } = new();
    public List<LookupEntry> Specialties { get; set; } = new();
    public List<LookupEntry> Statuses { get; set; } = new();
    public List<LookupEntry> VisaTypes { get; set; } = new();
    public List<LookupEntry> PractitionerTypes { get; set; } = new();
    public List<Question> Questions { get; set; } = new();
    public List<VisitRequest> Requests { get; set; } = new();

    /// <summary>Identity number -> the code last sent to it and not yet used.</summary>
    public Dictionary<string, string> SentCodes { get; } = new();
    /// <summary>Access token -> session.</summary>
    public Dictionary<string, Session> Sessions { get; } = new();

    public static Store Load(string path)
    {
        var options = new JsonSerializerOptions(JsonSerializerDefaults.Web);
        var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options);
        foreach (var r in store.Requests)
        {
            if (r.Status == Status.Enrolled || r.Status == Status.Finished)
                r.HospitalEnrollmentId = $"he-{r.Number}";
            for (int i = 0; i < r.PeriodicEvaluations.Count; i++)
            {
                r.PeriodicEvaluations[i].Id = $"pe-{r.Number}-{i + 1}";
                r.PeriodicEvaluations[i].Number = i + 1;
            }
        }
        return store;
    }

    public User FindUser(string userName) =>
        Users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));

    public VisitRequest FindRequest(string id) => Requests.FirstOrDefault(r => r.Id == id);

    public Practitioner PractitionerOf(VisitRequest r) => Practitioners.First(p => p.Id == r.PractitionerId);

    public (VisitRequest Request, PeriodicEvaluation Evaluation) FindEvaluation(string id)
    {
        foreach (var r in Requests)
            foreach (var e in r.PeriodicEvaluations)
                if (e.Id == id) return (r, e);
        return (null, null);
    }

    public string IssueToken(User user)
    {
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();
        Sessions[token] = new Session(user.UserName, DateTime.UtcNow.AddSeconds(TokenLifetimeSeconds));
        return token;
    }

    /// <summary>The user of a "Bearer token" header, or null when it is missing, unknown or expired.</summary>
    public User UserForAuthorization(string header)
    {
        const string scheme = "Bearer ";
        if (header == null || !header.StartsWith(scheme, StringComparison.OrdinalIgnoreCase)) return null;
        var token = header.Substring(scheme.Length).Trim();
        if (!Sessions.TryGetValue(token, out var session) || session.Expires < DateTime.UtcNow) return null;
        return FindUser(session.UserName);
    }

    public static bool HasRole(User u, params string[] roles) => roles.Contains(u.RoleId);

    public bool IsOwn(VisitRequest r, User u) =>
        string.Equals(PractitionerOf(r).UserName, u.UserName, StringComparison.OrdinalIgnoreCase);

    /// <summary>Practitioners see only their own requests; everyone else sees all.</summary>
    public bool CanSee(VisitRequest r, User u) => u.RoleId != Roles.HealthPractitioner || IsOwn(r, u);

    public Flags FlagsFor(VisitRequest r, User u)
    {
        bool enrolled = r.Status == Status.Enrolled;
        bool facilityStaff = HasRole(u, Roles.Admin, Roles.FacilityCoordinator);
        bool anyOpen = r.PeriodicEvaluations.Any(e => !e.Closed);
        return new Flags(
            CanDecide: r.Status == Status.New && HasRole(u, Roles.Admin, Roles.DepartmentCoordinator, Roles.DirectorateCoordinator),
            CanEnroll: r.Status == Status.Approved && facilityStaff,
            CanPeriodic: enrolled && facilityStaff && anyOpen,
            CanFacility: enrolled && r.FacilityEvaluation == null && (facilityStaff || IsOwn(r, u)),
            CanFinal: enrolled && facilityStaff && !anyOpen);
    }

    public LookupEntry StatusOf(VisitRequest r) => Statuses.First(s => s.Name == r.Status);

    /// <summary>The request as the app's VisitingDoctorItem reads it, for this caller and language.</summary>
    public object ToItem(VisitRequest r, User caller, bool ar)
    {
        var p = PractitionerOf(r);
        var f = FlagsFor(r, caller);
        var decisionUrl = "/VisitingDoctors/Api/VisitorPractitionerRequest/Decision";
        return new
        {
            id = r.Id,
            requestNumber = r.Number,
            fullName = ar ? p.NameAr : p.NameEn,
            identityNumber = p.IdentityNumber,
            specialties = Specialties.FirstOrDefault(s => s.Value == r.SpecialtyId)?.In(ar),
            scfhsMembershipNumber = p.ScfhsNumber,
            nationality = p.Nationality?.In(ar),
            gender = p.Gender == "F" ? (ar ? "أنثى" : "Female") : (ar ? "ذكر" : "Male"),
            practitionerTypeId = p.TypeId,
            practitionerType = PractitionerTypes.FirstOrDefault(t => t.Value == p.TypeId.ToString())?.In(ar),
            statusName = r.Status,
            statusDisplayName = StatusOf(r).In(ar),
            assignedToType = 0,
            actionUrls = f.CanDecide
                ? new[]
                {
                    new { title = ar ? "اعتماد" : "Approve", url = decisionUrl, cssClass = "btn btn-success" },
                    new { title = ar ? "رفض" : "Reject", url = decisionUrl, cssClass = "btn btn-danger" },
                }
                : null,
            isAllowedToEnrollment = f.CanEnroll,
            isAllowedToAddPeriodicEvaluation = f.CanPeriodic,
            periodicEvaluations = f.CanPeriodic
                ? r.PeriodicEvaluations.Where(e => !e.Closed).ToDictionary(e => e.Id, e => e.Number.ToString())
                : null,
            isAllowedToAddFacilityEvaluation = f.CanFacility,
            isAllowedToAddFinalEvaluation = f.CanFinal,
            isAllowedToAddCancelContract = false,
            isAllowedToAddContractExtension = false,
        };
    }
}

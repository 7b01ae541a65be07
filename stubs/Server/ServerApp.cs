// Stand-in for the real Visiting Doctors back-end service, which cannot be had here.
// ServerApp builds the minimal API the app's Refit interface (ICloudApi.2.cs) calls: every route
// lives under /VisitingDoctors, bodies are camelCase JSON (the token call is a form), and each call
// reads or changes the Store of this app instance.
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace VisitingDoctors.Server;

// Request bodies, as the app's Refit client sends them (camelCase JSON, read case-insensitively).
public record SearchQueryBody(int PageNumber, int PageSize, string StatusId);
public record SearchBody(bool GetEnrolledNotFinishedReques, string SpecialtyId, SearchQueryBody SearchQuery);
public record SendCodeBody(string NationalIdentity, string MobileNumber);
public record DecisionBody(string Id, bool Decision, string AdopterComments);
public record EnrollmentBody(string Id, string ContractStartDate, string ContractEndDate, string ContractDurationInDays,
    string Salary, bool VisaIsSingleEntry, string VisaStartDate, string VisaEndDate, string Notes);
public record EvaluationAnswerBody(string EvaluationQuestionId, string HospitalEnrollmentId, string McqEvaluationAnswerId,
    string PeriodicEvaluationId, int RangeFrom, int RangeTo);
public record PeriodicEvaluationBody(string Id, string HospitalEnrollmentId, string Notes,
    List<EvaluationAnswerBody> PeriodicEvaluationQuestionAnswers);
public record FinalEvaluationBody(string VisitorPractitionerRequestId, string LectureCount, string PatientsCount,
    string OperationsCount, string TransefersCount, string FinalEvaluationAnswerId);
/// <summary>The facility evaluation as posted; also kept as the record on the request.</summary>
public record FacilityEvaluationBody(string Id, string Arrangments, string Equipments, string Policy, string MedicalServices,
    bool IsTeamExist, string ImprovementMechanism, string GeneralEvaluation, string TechnicalEvaluation,
    bool IsServicesTeamExist, string Notes);
public record RegisterTokenBody(string UserName, string Token);

/// <summary>Reads a JSON number or boolean into a string property (e.g. salary sent as 15000).</summary>
public class LenientStringConverter : JsonConverter<string>
{
    public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        reader.TokenType switch
        {
            JsonTokenType.String => reader.GetString(),
            JsonTokenType.Number => Encoding.UTF8.GetString(reader.ValueSpan),
            JsonTokenType.True => "true",
            JsonTokenType.False => "false",
            _ => throw new JsonException("A text value was expected."),
        };

    public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options) =>
        writer.WriteStringValue(value);
}

/// <summary>Answer texts in English and Arabic; the Accept-Language header picks one.</summary>
public static class Messages
{
    static readonly Dictionary<string, (string En, string Ar)> texts = new()
    {
        ["bad_body"] = ("The request body is not valid.", "بيانات الطلب غير صحيحة."),
        ["bad_login"] = ("The user name or password is incorrect.", "اسم المستخدم أو كلمة المرور غير صحيحة."),
        ["bad_code"] = ("The verification code is incorrect or was already used.", "رمز التحقق غير صحيح أو تم استخدامه."),
        ["bad_grant"] = ("Only the password grant is supported.", "نوع الطلب غير مدعوم."),
        ["not_registered"] = ("No registered practitioner has this identity and mobile number.", "لا يوجد ممارس مسجل بهذه الهوية ورقم الجوال."),
        ["code_sent"] = ("A verification code was sent to your mobile.", "تم إرسال رمز التحقق إلى جوالك."),
        ["not_found"] = ("The request was not found.", "الطلب غير موجود."),
        ["role"] = ("Your role may not do this on this request.", "لا تملك صلاحية هذا الإجراء على هذا الطلب."),
        ["state"] = ("This cannot be done while the request is {0}.", "لا يمكن تنفيذ هذا الإجراء والطلب في حالة {0}."),
        ["comments"] = ("Comments are required to reject a request.", "الملاحظات مطلوبة عند رفض الطلب."),
        ["approved"] = ("The request was approved.", "تم اعتماد الطلب."),
        ["rejected"] = ("The request was rejected.", "تم رفض الطلب."),
        ["date"] = ("{0} is required as dd/MM/yyyy.", "{0} مطلوب بصيغة dd/MM/yyyy."),
        ["date_order"] = ("{0} must be after the start date.", "{0} يجب أن يكون بعد تاريخ البداية."),
        ["visa_before_work"] = ("The contract must start before the visa ends.", "يجب أن يبدأ العقد قبل انتهاء التأشيرة."),
        ["duration"] = ("The contract duration must be a whole number of days.", "مدة العقد يجب أن تكون عدداً صحيحاً من الأيام."),
        ["salary"] = ("The salary must be a number above zero.", "الراتب يجب أن يكون رقماً أكبر من صفر."),
        ["enrolled"] = ("The enrollment data was saved.", "تم حفظ بيانات المباشرة."),
        ["evaluation_not_found"] = ("The evaluation was not found.", "التقييم غير موجود."),
        ["evaluation_closed"] = ("This evaluation was already submitted.", "تم إرسال هذا التقييم مسبقاً."),
        ["enrollment_mismatch"] = ("The evaluation does not belong to this enrollment.", "التقييم لا يخص هذه المباشرة."),
        ["answer_once"] = ("Answer the question \"{0}\" once.", "أجب عن السؤال \"{0}\" مرة واحدة."),
        ["unknown_question"] = ("An answer names an unknown question.", "إحدى الإجابات لسؤال غير موجود."),
        ["bad_choice"] = ("Choose one of the answers of \"{0}\".", "اختر إحدى إجابات السؤال \"{0}\"."),
        ["bad_range"] = ("For \"{0}\", enter a range whose start is 0 or more and not above its end.", "في \"{0}\" أدخل نطاقاً بدايته صفر أو أكثر ولا تتجاوز نهايته."),
        ["evaluation_saved"] = ("The periodic evaluation was saved.", "تم حفظ التقييم الدوري."),
        ["periodic_open"] = ("All periodic evaluations must be submitted first.", "يجب إرسال جميع التقييمات الدورية أولاً."),
        ["count"] = ("{0} must be a whole number of 0 or more.", "{0} يجب أن يكون عدداً صحيحاً صفراً أو أكثر."),
        ["final_answer"] = ("Choose the final evaluation (1 to 4).", "اختر التقييم النهائي (1 إلى 4)."),
        ["final_saved"] = ("The final evaluation was saved.", "تم حفظ التقييم النهائي."),
        ["facility_done"] = ("The facility evaluation was already recorded.", "تم تسجيل تقييم المنشأة مسبقاً."),
        ["required"] = ("{0} is required.", "{0} مطلوب."),
        ["facility_saved"] = ("The facility evaluation was saved.", "تم حفظ تقييم المنشأة."),
        ["token_user"] = ("The token can only be registered for the signed-in user.", "يمكن تسجيل الرمز للمستخدم الحالي فقط."),
        ["token_saved"] = ("The device was registered for notifications.", "تم تسجيل الجهاز لاستقبال الإشعارات."),
    };

    public static string Get(bool ar, string key, params object[] args)
    {
        var (en, arabic) = texts[key];
        return string.Format(ar ? arabic : en, args);
    }
}

public static class ServerApp
{
    public const string DefaultUrl = "http://127.0.0.1:5080";
    const string Base = "/VisitingDoctors";
    const string Api = Base + "/Api/VisitorPractitionerRequest";

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ContentRootPath = AppContext.BaseDirectory,
        });
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            builder.WebHost.UseUrls(DefaultUrl);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Services.AddSingleton(Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")));
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            o.SerializerOptions.Converters.Add(new LenientStringConverter());
        });
        builder.Services.Configure<RouteHandlerOptions>(o => o.ThrowOnBadRequest = true);

        var app = builder.Build();
        app.Use(HandleBadBodies);
        app.Use(Authenticate);

        app.MapPost(Base + "/Token", Token);
        app.MapGet(Base + "/Api/Lookups/GetSpecialities", (HttpContext c, Store s) => Lookup(c, s.Specialties));
        app.MapGet(Base + "/Api/Lookups/GetStatus", (HttpContext c, Store s) => Lookup(c, s.Statuses));
        app.MapGet(Base + "/Api/Lookups/GetVisaTypes", (HttpContext c, Store s) => Lookup(c, s.VisaTypes));
        app.MapPost(Api + "/SendVerificationCode", SendVerificationCode);
        app.MapGet(Api + "/CurrentUserInfo", CurrentUserInfo);
        app.MapPost(Api + "/RequestPending", RequestPending);
        app.MapPost(Api + "/Search", Search);
        app.MapGet(Api + "/RequestDetails/{id}", RequestDetails);
        app.MapPost(Api + "/Decision", Decision);
        app.MapPost(Api + "/EnrollmentInfo", EnrollmentInfo);
        app.MapGet(Api + "/PeriodicEvaluation/{id}", GetPeriodicEvaluation);
        app.MapPost(Api + "/PeriodicEvaluation", SavePeriodicEvaluation);
        app.MapPost(Api + "/FinalEvaluation", SaveFinalEvaluation);
        app.MapPost(Api + "/FacilityEvaluation", SaveFacilityEvaluation);
        app.MapPost(Api + "/RegisterFireBaseToken", RegisterFireBaseToken);
        app.MapGet(Base + "/Reports/MobileReports", MobileReports);
        return app;
    }

    // ---- plumbing ----

    static bool Ar(HttpContext c) =>
        c.Request.Headers.AcceptLanguage.ToString().Trim().StartsWith("ar", StringComparison.OrdinalIgnoreCase);

    static User Caller(HttpContext c) => (User)c.Items["user"];

    static IResult Ok(object value, string message = null) => Results.Json(new
    {
        errorDetails = (object)null, errorMessage = (string)null, success = true,
        responseStatus = 200, value, successMessage = message,
    });

    static IResult Fail(string message) => Results.Json(new
    {
        errorDetails = (object)null, errorMessage = message, success = false,
        responseStatus = 400, value = (object)null, successMessage = (string)null,
    }, statusCode: 400);

    static IResult TokenError(string error, string description) =>
        Results.Json(new { error, error_description = description }, statusCode: 400);

    static readonly object noErrors = new { isValid = true, errors = Array.Empty<object>() };

    /// <summary>Bodies that cannot be read answer 400 with an errorMessage, as the saves do.</summary>
    static async Task HandleBadBodies(HttpContext c, RequestDelegate next)
    {
        try
        {
            await next(c);
        }
        catch (BadHttpRequestException) when (!c.Response.HasStarted)
        {
            c.Response.StatusCode = 400;
            await c.Response.WriteAsJsonAsync(new { errorMessage = Messages.Get(Ar(c), "bad_body"), success = false });
        }
    }

    /// <summary>Every /Api route but SendVerificationCode needs the bearer token of a signed-in user.</summary>
    static async Task Authenticate(HttpContext c, RequestDelegate next)
    {
        var path = c.Request.Path;
        if (path.StartsWithSegments(Base + "/Api") && !path.StartsWithSegments(Api + "/SendVerificationCode"))
        {
            var store = c.RequestServices.GetRequiredService<Store>();
            User user;
            lock (store) user = store.UserForAuthorization(c.Request.Headers.Authorization.ToString());
            if (user == null)
            {
                c.Response.StatusCode = 401;
                await c.Response.WriteAsJsonAsync(new { message = "Authorization has been denied for this request." });
                return;
            }
            c.Items["user"] = user;
        }
        await next(c);
    }

    static bool TryDate(string text, out DateTime date) =>
        DateTime.TryParseExact(text?.Trim(), new[] { "dd/MM/yyyy", "d/M/yyyy" }, CultureInfo.InvariantCulture,
            DateTimeStyles.None, out date);

    static bool TryCount(string text, out int count) =>
        int.TryParse(text?.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out count);

    /// <summary>The first reason the caller may not act on r: unknown request, role, or state.</summary>
    static string Fault(Store s, VisitRequest r, User u, bool ar, bool roleAllowed, string state)
    {
        if (r == null || !s.CanSee(r, u)) return Messages.Get(ar, "not_found");
        if (!roleAllowed) return Messages.Get(ar, "role");
        if (r.Status != state) return Messages.Get(ar, "state", s.StatusOf(r).In(ar));
        return null;
    }

    static string NormalizeMobile(string mobile)
    {
        mobile = mobile?.Trim() ?? "";
        if (mobile.StartsWith("+966")) return "0" + mobile.Substring(4);
        if (mobile.StartsWith("00966")) return "0" + mobile.Substring(5);
        return mobile;
    }

    // ---- sign-in ----

    static async Task<IResult> Token(HttpContext c, Store store)
    {
        bool ar = Ar(c);
        if (!c.Request.HasFormContentType) return TokenError("invalid_request", Messages.Get(ar, "bad_body"));
        var form = await c.Request.ReadFormAsync();
        if (form["grant_type"] != "password") return TokenError("unsupported_grant_type", Messages.Get(ar, "bad_grant"));
        string userName = form["username"].ToString().Trim(), password = form["password"].ToString();
        lock (store)
        {
            User user;
            if (c.Request.Headers["login_type"] == "2")
            {
                user = store.Users.FirstOrDefault(u => u.Mobile != null && u.IdentityNumber == userName);
                if (user == null || !store.SentCodes.TryGetValue(userName, out var code) || code != password.Trim())
                    return TokenError("invalid_grant", Messages.Get(ar, "bad_code"));
                store.SentCodes.Remove(userName);
            }
            else
            {
                user = store.FindUser(userName);
                if (user?.Password == null || user.Password != password)
                    return TokenError("invalid_grant", Messages.Get(ar, "bad_login"));
            }
            return Results.Json(new
            {
                access_token = store.IssueToken(user),
                token_type = "bearer",
                expires_in = Store.TokenLifetimeSeconds,
                userName = user.UserName,
            });
        }
    }

    static IResult SendVerificationCode(SendCodeBody b, HttpContext c, Store store)
    {
        bool ar = Ar(c);
        if (b == null) return Fail(Messages.Get(ar, "bad_body"));
        var identity = b.NationalIdentity?.Trim();
        var mobile = NormalizeMobile(b.MobileNumber);
        lock (store)
        {
            var user = store.Users.FirstOrDefault(u => u.IdentityNumber == identity && u.Mobile == mobile);
            if (user == null)
                return Results.Json(new { errorMessage = Messages.Get(ar, "not_registered"), error = "not_registered_practitioner", success = false }, statusCode: 400);
            var code = RandomNumberGenerator.GetInt32(10000).ToString("D4");
            store.SentCodes[identity] = code;
            // No text message is sent: the code is only printed to this server's console, though
            // the answer tells the user it reached their mobile.
            Console.WriteLine($"[SMS to {mobile}] Visiting Doctors verification code: {code}");
            return Ok(null, Messages.Get(ar, "code_sent"));
        }
    }

    static IResult CurrentUserInfo(HttpContext c)
    {
        var u = Caller(c);
        return Ok(new
        {
            roles = new[] { new { userId = u.Id, roleId = u.RoleId } },
            userName = u.UserName,
            fullNameAr = u.FullNameAr,
            fullNameEn = u.FullNameEn,
            fullName = Ar(c) ? u.FullNameAr : u.FullNameEn,
            phoneNumber = u.Mobile,
            phoneNumberConfirmed = u.Mobile != null,
            isActive = true,
        });
    }

    // ---- reading ----

    static IResult Lookup(HttpContext c, List<LookupEntry> entries)
    {
        bool ar = Ar(c);
        return Ok(entries.Select(e => new { text = e.In(ar), value = e.Value }).ToList());
    }

    static IResult Page(Store store, IEnumerable<VisitRequest> requests, SearchBody b, User u, bool ar)
    {
        var q = b?.SearchQuery;
        int page = Math.Max(1, q?.PageNumber ?? 1);
        int size = q == null || q.PageSize < 1 ? 10 : Math.Min(q.PageSize, 100);
        var all = requests.OrderBy(r => r.Number).ToList();
        return Ok(new
        {
            items = all.Skip((page - 1) * size).Take(size).Select(r => store.ToItem(r, u, ar)).ToList(),
            totalItemCount = all.Count,
            pageNumber = page,
            pageSize = size,
            specialtyId = b?.SpecialtyId,
            searchQuery = new { pageNumber = page, pageSize = size, statusId = q?.StatusId },
        });
    }

    static IResult RequestPending([FromBody(EmptyBodyBehavior = EmptyBodyBehavior.Allow)] SearchBody b, HttpContext c, Store store)
    {
        var u = Caller(c);
        lock (store)
            return Page(store, store.Requests.Where(r => store.CanSee(r, u) && store.FlagsFor(r, u).Any), b, u, Ar(c));
    }

    /// <summary>
    /// getEnrolledNotFinishedReques: enrolled requests; otherwise approved ones (Approved or later).
    /// specialtyId and searchQuery.statusId filter when given.
    /// </summary>
    static IResult Search([FromBody(EmptyBodyBehavior = EmptyBodyBehavior.Allow)] SearchBody b, HttpContext c, Store store)
    {
        var u = Caller(c);
        var states = b?.GetEnrolledNotFinishedReques == true
            ? new[] { Status.Enrolled }
            : new[] { Status.Approved, Status.Enrolled, Status.Finished };
        var statusName = string.IsNullOrWhiteSpace(b?.SearchQuery?.StatusId)
            ? null
            : store.Statuses.FirstOrDefault(s => s.Value == b.SearchQuery.StatusId.Trim())?.Name ?? "?";
        lock (store)
            return Page(store, store.Requests.Where(r => store.CanSee(r, u)
                && states.Contains(r.Status)
                && (string.IsNullOrWhiteSpace(b?.SpecialtyId) || r.SpecialtyId == b.SpecialtyId.Trim())
                && (statusName == null || r.Status == statusName)), b, u, Ar(c));
    }

    static IResult RequestDetails(string id, HttpContext c, Store store)
    {
        bool ar = Ar(c);
        var u = Caller(c);
        lock (store)
        {
            var r = store.FindRequest(id);
            if (r == null || !store.CanSee(r, u)) return Fail(Messages.Get(ar, "not_found"));
            return Ok(store.ToItem(r, u, ar));
        }
    }

    static IResult GetPeriodicEvaluation(string id, HttpContext c, Store store)
    {
        bool ar = Ar(c);
        lock (store)
        {
            var (r, e) = store.FindEvaluation(id);
            if (e == null || !store.CanSee(r, Caller(c))) return Fail(Messages.Get(ar, "evaluation_not_found"));
            return Ok(store.Questions.Select(q => new
            {
                periodicEvaluationId = e.Id,
                hospitalEnrollmentId = r.HospitalEnrollmentId,
                evaluationQuestionId = q.Id,
                evaluationQuestionName = q.In(ar),
                questionTypeId = q.TypeId,
                questionType = q.TypeId == 1 ? (ar ? "اختيار" : "Choice") : (ar ? "نطاق" : "Range"),
                questionAnswerDto = q.Answers.Select(a => new { id = a.Id, name = a.In(ar) }).ToList(),
            }).ToList());
        }
    }

    // ---- saving ----

    static IResult Decision(DecisionBody b, HttpContext c, Store store)
    {
        bool ar = Ar(c);
        if (b == null) return Fail(Messages.Get(ar, "bad_body"));
        var u = Caller(c);
        lock (store)
        {
            var r = store.FindRequest(b.Id);
            var fault = Fault(store, r, u, ar, Store.HasRole(u, Roles.Admin, Roles.DepartmentCoordinator, Roles.DirectorateCoordinator), Status.New);
            if (fault != null) return Fail(fault);
            if (!b.Decision && string.IsNullOrWhiteSpace(b.AdopterComments)) return Fail(Messages.Get(ar, "comments"));
            r.Status = b.Decision ? Status.Approved : Status.Rejected;
            r.AdopterComments = b.AdopterComments;
            return Ok(noErrors, Messages.Get(ar, b.Decision ? "approved" : "rejected"));
        }
    }

    static IResult EnrollmentInfo(EnrollmentBody b, HttpContext c, Store store)
    {
        bool ar = Ar(c);
        if (b == null) return Fail(Messages.Get(ar, "bad_body"));
        var u = Caller(c);
        string Label(string en, string arabic) => ar ? arabic : en;
        lock (store)
        {
            var r = store.FindRequest(b.Id);
            var fault = Fault(store, r, u, ar, Store.HasRole(u, Roles.Admin, Roles.FacilityCoordinator), Status.Approved);
            if (fault != null) return Fail(fault);

            string start = Label("The contract start date", "تاريخ بداية العقد"), end = Label("The contract end date", "تاريخ نهاية العقد");
            if (!TryDate(b.ContractStartDate, out var contractStart)) return Fail(Messages.Get(ar, "date", start));
            if (!TryDate(b.ContractEndDate, out var contractEnd)) return Fail(Messages.Get(ar, "date", end));
            if (contractEnd <= contractStart) return Fail(Messages.Get(ar, "date_order", end));
            int days = (contractEnd - contractStart).Days;
            if (!string.IsNullOrWhiteSpace(b.ContractDurationInDays))
            {
                if (!TryCount(b.ContractDurationInDays, out var given)) return Fail(Messages.Get(ar, "duration"));
                if (given > 0) days = given;
            }
            if (!decimal.TryParse(b.Salary?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var salary) || salary <= 0)
                return Fail(Messages.Get(ar, "salary"));

            DateTime? visaStart = null, visaEnd = null;
            if (store.PractitionerOf(r).TypeId == 3)
            {
                string vStart = Label("The visa start date", "تاريخ بداية التأشيرة"), vEnd = Label("The visa end date", "تاريخ نهاية التأشيرة");
                if (!TryDate(b.VisaStartDate, out var vs)) return Fail(Messages.Get(ar, "date", vStart));
                if (!TryDate(b.VisaEndDate, out var ve)) return Fail(Messages.Get(ar, "date", vEnd));
                if (ve <= vs) return Fail(Messages.Get(ar, "date_order", vEnd));
                if (contractStart > ve) return Fail(Messages.Get(ar, "visa_before_work"));
                (visaStart, visaEnd) = (vs, ve);
            }

            r.Enrollment = new Enrollment(contractStart, contractEnd, days, salary, b.VisaIsSingleEntry, visaStart, visaEnd, b.Notes);
            r.Status = Status.Enrolled;
            r.HospitalEnrollmentId = $"he-{r.Number}";
            r.PeriodicEvaluations = Enumerable.Range(1, Store.EvaluationsPerEnrollment)
                .Select(n => new PeriodicEvaluation { Id = $"pe-{r.Number}-{n}", Number = n }).ToList();
            return Ok(r.HospitalEnrollmentId, Messages.Get(ar, "enrolled"));
        }
    }

    static IResult SavePeriodicEvaluation(PeriodicEvaluationBody b, HttpContext c, Store store)
    {
        bool ar = Ar(c);
        if (b == null) return Fail(Messages.Get(ar, "bad_body"));
        var u = Caller(c);
        lock (store)
        {
            var (r, e) = store.FindEvaluation(b.Id);
            if (e == null) return Fail(Messages.Get(ar, "evaluation_not_found"));
            var fault = Fault(store, r, u, ar, Store.HasRole(u, Roles.Admin, Roles.FacilityCoordinator), Status.Enrolled);
            if (fault != null) return Fail(fault);
            if (e.Closed) return Fail(Messages.Get(ar, "evaluation_closed"));
            if (!string.IsNullOrEmpty(b.HospitalEnrollmentId) && b.HospitalEnrollmentId != r.HospitalEnrollmentId)
                return Fail(Messages.Get(ar, "enrollment_mismatch"));

            var answers = b.PeriodicEvaluationQuestionAnswers ?? new List<EvaluationAnswerBody>();
            if (answers.Any(a => store.Questions.All(q => q.Id != a.EvaluationQuestionId)))
                return Fail(Messages.Get(ar, "unknown_question"));
            foreach (var q in store.Questions)
            {
                var given = answers.Where(a => a.EvaluationQuestionId == q.Id).ToList();
                if (given.Count != 1) return Fail(Messages.Get(ar, "answer_once", q.In(ar)));
                var a = given[0];
                if (q.TypeId == 1 && q.Answers.All(choice => choice.Id != a.McqEvaluationAnswerId))
                    return Fail(Messages.Get(ar, "bad_choice", q.In(ar)));
                if (q.TypeId == 2 && (a.RangeFrom < 0 || a.RangeTo < 0 || a.RangeFrom > a.RangeTo))
                    return Fail(Messages.Get(ar, "bad_range", q.In(ar)));
            }

            e.Closed = true;
            e.Notes = b.Notes;
            e.SubmittedBy = u.UserName;
            e.Answers = answers;
            return Ok(noErrors, Messages.Get(ar, "evaluation_saved"));
        }
    }

    static IResult SaveFinalEvaluation(FinalEvaluationBody b, HttpContext c, Store store)
    {
        bool ar = Ar(c);
        if (b == null) return Fail(Messages.Get(ar, "bad_body"));
        var u = Caller(c);
        lock (store)
        {
            var r = store.FindRequest(b.VisitorPractitionerRequestId);
            var fault = Fault(store, r, u, ar, Store.HasRole(u, Roles.Admin, Roles.FacilityCoordinator), Status.Enrolled);
            if (fault != null) return Fail(fault);
            if (r.PeriodicEvaluations.Any(e => !e.Closed)) return Fail(Messages.Get(ar, "periodic_open"));
            var fields = new[]
            {
                (b.LectureCount, ar ? "عدد المحاضرات" : "The lecture count"),
                (b.PatientsCount, ar ? "عدد المرضى" : "The patients count"),
                (b.OperationsCount, ar ? "عدد العمليات" : "The operations count"),
                (b.TransefersCount, ar ? "عدد التحويلات" : "The transfers count"),
            };
            var counts = new int[fields.Length];
            for (int i = 0; i < fields.Length; i++)
                if (!TryCount(fields[i].Item1, out counts[i])) return Fail(Messages.Get(ar, "count", fields[i].Item2));
            var answer = b.FinalEvaluationAnswerId?.Trim();
            if (answer is not ("1" or "2" or "3" or "4")) return Fail(Messages.Get(ar, "final_answer"));

            r.FinalEvaluation = new FinalEvaluation(counts[0], counts[1], counts[2], counts[3], answer);
            r.Status = Status.Finished;
            return Ok(noErrors, Messages.Get(ar, "final_saved"));
        }
    }

    static IResult SaveFacilityEvaluation(FacilityEvaluationBody b, HttpContext c, Store store)
    {
        bool ar = Ar(c);
        if (b == null) return Fail(Messages.Get(ar, "bad_body"));
        var u = Caller(c);
        lock (store)
        {
            var r = store.FindRequest(b.Id);
            bool allowed = r != null && (Store.HasRole(u, Roles.Admin, Roles.FacilityCoordinator) || store.IsOwn(r, u));
            var fault = Fault(store, r, u, ar, allowed, Status.Enrolled);
            if (fault != null) return Fail(fault);
            if (r.FacilityEvaluation != null) return Fail(Messages.Get(ar, "facility_done"));
            var texts = new[]
            {
                (b.Arrangments, ar ? "تقييم الترتيبات" : "The arrangements evaluation"),
                (b.Equipments, ar ? "تقييم التجهيزات" : "The equipment evaluation"),
                (b.Policy, ar ? "تقييم السياسات" : "The policies evaluation"),
                (b.MedicalServices, ar ? "تقييم الخدمات الطبية" : "The medical services evaluation"),
                (b.ImprovementMechanism, ar ? "آلية تحسين الأداء" : "The improvement mechanism"),
                (b.GeneralEvaluation, ar ? "التقييم العام" : "The general evaluation"),
                (b.TechnicalEvaluation, ar ? "التقييم الفني" : "The technical evaluation"),
            };
            foreach (var (value, label) in texts)
                if (string.IsNullOrWhiteSpace(value)) return Fail(Messages.Get(ar, "required", label));
            r.FacilityEvaluation = b;
            return Ok(null, Messages.Get(ar, "facility_saved"));
        }
    }

    static IResult RegisterFireBaseToken(RegisterTokenBody b, HttpContext c, Store store)
    {
        bool ar = Ar(c);
        if (b == null) return Fail(Messages.Get(ar, "bad_body"));
        var u = Caller(c);
        if (string.IsNullOrWhiteSpace(b.Token)) return Fail(Messages.Get(ar, "required", ar ? "رمز الجهاز" : "The device token"));
        if (!string.IsNullOrWhiteSpace(b.UserName) && !string.Equals(b.UserName.Trim(), u.UserName, StringComparison.OrdinalIgnoreCase))
            return Fail(Messages.Get(ar, "token_user"));
        lock (store) u.DeviceToken = b.Token.Trim();
        return Ok(null, Messages.Get(ar, "token_saved"));
    }

    // ---- reports ----

    /// <summary>Request counts by status; each status links to a page listing its request numbers.</summary>
    static IResult MobileReports(string lang, string status, Store store)
    {
        bool ar = lang?.StartsWith("ar", StringComparison.OrdinalIgnoreCase) == true;
        var rows = new StringBuilder();
        lock (store)
        {
            var shown = store.Statuses.FirstOrDefault(s => s.Value == status);
            if (shown != null)
                foreach (var r in store.Requests.Where(r => r.Status == shown.Name))
                    rows.Append($"<tr><td>{WebUtility.HtmlEncode(shown.In(ar))}</td><td>{r.Number}</td></tr>");
            else
            {
                foreach (var s in store.Statuses)
                    rows.Append($"<tr><td><a href=\"MobileReports?lang={WebUtility.UrlEncode(lang)}&amp;status={s.Value}\">{WebUtility.HtmlEncode(s.In(ar))}</a></td><td>{store.Requests.Count(r => r.Status == s.Name)}</td></tr>");
                rows.Append($"<tr><th>{(ar ? "الإجمالي" : "Total")}</th><th>{store.Requests.Count}</th></tr>");
            }
        }
        string title = ar ? "تقرير طلبات الأطباء الزائرين" : "Visiting doctors requests report";
        string html = $"<!DOCTYPE html><html dir=\"{(ar ? "rtl" : "ltr")}\"><head><meta charset=\"utf-8\"><title>{title}</title>"
            + "<style>table{border-collapse:collapse;width:100%}td,th{border:1px solid #ccc;padding:.4em}</style></head><body>"
            + $"<h1>{title}</h1><table><tr><th>{(ar ? "الحالة" : "Status")}</th><th>{(ar ? "عدد الطلبات" : "Requests")}</th></tr>"
            + rows + "</table></body></html>";
        return Results.Content(html, "text/html; charset=utf-8");
    }
}

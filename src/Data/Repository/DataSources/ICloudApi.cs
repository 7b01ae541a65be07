namespace VistingDoctor.Data.Repository.DataSources
{
    using System;
    using System.Collections.Generic;
    using VistingDoctor.Data.Entities;
    using VistingDoctor.Data.Entities.Requests;

    using Refit;
    using VistingDoctor.UI.Resx;


    /// <summary>
    /// Default Authorization header for every method; the real value comes from the HttpClient's
    /// default headers.
    /// </summary>
    [Headers("Authorization: Bearer")]
    public interface ICloudApi
    {
        /// <summary>
        /// Form-encoded body, so the Content-Type header is overridden here.
        /// </summary>
        [Post("/api/v1/auth/login/VisitingDoctors")]
        [Headers("Content-Type: application/x-www-form-urlencoded")]
        IObservable<LoginResponseEntity> Login([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data, [Header("language")] string lang, [Header("login-type")] string loginType);

        [Get("/api/v1/lookups/GetSpecialties")]
        IObservable<Lookup> GetSpecialities([Header("language")] string lang);

        [Get("/api/v1/lookups/GetStatus")]
        IObservable<Lookup> GetStatus([Header("language")] string lang);

        [Get("/api/v1/lookups/GetVisaTypes")]
        IObservable<Lookup> GetVisaTypes([Header("language")] string lang);

        [Post("/api/v1/requests/GetMyTasks")]
        IObservable<SearchResults> GetMyTasks([Body]SearchRequest searchRequest, [Header("language")] string lang);

        [Post("/api/v1/requests/GetApprovedVDs")]
        IObservable<SearchResults> GetApprovedVDs([Body]SearchRequest searchRequest, [Header("language")] string lang);

        [Post("/api/v1/requests/searchVds")]
        IObservable<SearchResults> SearchVds([Body]SearchRequest searchRequest, [Header("language")] string lang);

        [Post("/api/v1/requests/FillEnrollmentData")]
        IObservable<EnrollementInfoRes> FillEnrollmentData([Body]EnrollementInfoRequest request, [Header("language")] string lang);

        [Post("/api/v1/VistingDoctors/UpdateVisitingDoctorsDecision")]
        IObservable<DoctorsDecistionResponse> UpdateVDStatus([Body]DecisionRequest decisionRequest, [Header("language")] string lang);

        /// <summary>
        /// The evaluation id is sent as a query string parameter on a GET.
        /// </summary>
        [Get("/api/v1/PeriodicEvaluation/GetPeriodicEvaluation")]
        IObservable<SinglePeriodicEvaluation> GetPeriodicEvaluationInfo([Query]string evaluationId, [Header("language")] string lang);

        [Post("/api/v1/PeriodicEvaluation/SavePeriodicEvaluation")]
        IObservable<PeriodicEvaluationSaveResult> SavePeriodicEvaluation([Body]PeriodicEvaluationAnswers answers, [Header("language")] string lang);

        [Post("/api/v1/FinalEvaluation/SaveFinalEvaluation")]
        IObservable<FinalEvaluationResponse> SaveFinalEvaluation([Body]FinalEvaluationRequest answers, [Header("language")] string lang);

        [Post("/api/v1/FacilityEvaluation/Save")]
        IObservable<FacilityEvaluationRes> SaveFacilityEvaluation([Body]FacilityEvaluationReq request, [Header("language")] string lang);

        [Get("/api/v1/requests/GetTaskInfo")]
        IObservable<SingleVDRequestInfo> GetVDRequestDetails([Query]string requestId, [Header("language")] string lang);

        [Get("/api/v1/users/CurrentUserInfo")]
        IObservable<UserInfo> CurrentUserInfo([Header("language")] string lang);

        [Post("/api/v1/users/RegisterToken")]
        IObservable<RegisterTokenResponse> RegisterFireBaseToken([Body]RegisterTokenRequest request, [Header("language")] string lang);

        /// <summary>
        /// Parameter order differs from the other methods: language header first, then body.
        /// </summary>
        [Post("/api/v1/Auth/SendVerificationCode")]
        IObservable<SendVerificationCodeRes> SendVerificationCode([Header("language")] string lang, [Body] SendVerificationCodeReq codeReq);
    }
}

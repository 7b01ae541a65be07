/*
 * Declares the Refit contract for the server. Each method maps to an HTTP verb and a path under
 * the client's base address, and Refit generates the implementation CloudAPI uses. Every call
 * takes Accept-Language from a parameter and also sends the interface-wide headers. Bodies go out
 * in the default serialized form, except Login, which is form-encoded. Each response arrives as an
 * IObservable of the typed entity.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reactive.Linq;
using Refit;
using VistingDoctor.Data.Entities;
using VistingDoctor.Data.Entities.Requests;

namespace VistingDoctor.Data.Repository.DataSources
{
    /// <summary>
    /// Interface-level headers are added to every method's request along with its own headers.
    /// </summary>
    [Headers("Accept:application/json", "X-API-KEY:YOUR_API_KEY", "Cache-Control:no-cache")]
    public interface ICloudApi
    {

        /// <summary>
        /// Refit requires each path to begin with '/'. This method's Content-Type must agree with
        /// the UrlEncoded body below.
        /// </summary>
        [Headers("Content-Type:application/x-www-form-urlencoded")]
        [Post("/Token")]
        IObservable<LoginResponseEntity> Login(
              [Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data,
              [Header("Accept-Language")] string lang,
              [Header("login_type")] string loginType);



        [Get("/Api/Lookups/GetSpecialities")]
        IObservable<Lookup> GetSpecialities([Header("Accept-Language")] string lang);


        [Get("/Api/Lookups/GetStatus")]
        IObservable<Lookup> GetStatus([Header("Accept-Language")] string lang);


        [Get("/Api/Lookups/GetVisaTypes")]
        IObservable<Lookup> GetVisaTypes([Header("Accept-Language")] string lang);

        /// <summary>
        /// Pending tasks use RequestPending. The next two methods post to the same Search path with
        /// the same body type.
        /// </summary>
        [Post("/Api/VisitorPractitionerRequest/RequestPending")]
        IObservable<SearchResults> GetMyTasks(SearchRequest searchRequest, [Header("Accept-Language")] string lang);

        [Post("/Api/VisitorPractitionerRequest/Search")]
        IObservable<SearchResults> GetApprovedVDs(SearchRequest searchRequest, [Header("Accept-Language")] string lang);

        [Post("/Api/VisitorPractitionerRequest/Search")]
        IObservable<SearchResults> SearchVds(SearchRequest searchRequest, [Header("Accept-Language")] string lang);

        [Post("/Api/VisitorPractitionerRequest/EnrollmentInfo")]
        IObservable<EnrollmentInfoRes> FillEnrollmentData(EnrollmentInfoRequest request, [Header("Accept-Language")] string lang);


        [Post("/Api/VisitorPractitionerRequest/Decision")]
        IObservable<DoctorsDecisionResponse> UpdateVDStatus(DecisionRequest decisionRequest, [Header("Accept-Language")] string lang);

        /// <summary>
        /// AliasAs binds evaluationId to the {id} placeholder, so the id is sent in the URL path.
        /// </summary>
        [Get("/Api/VisitorPractitionerRequest/PeriodicEvaluation/{id}")]
        IObservable<SinglePeriodicEvaluation> GetPeriodicEvaluationInfo([AliasAs("id")] string evaluationId, [Header("Accept-Language")] string lang);

        [Post("/Api/VisitorPractitionerRequest/PeriodicEvaluation")]
        IObservable<PeriodicEvaluationSaveResult> SavePeriodicEvaluation(PeriodicEvaluationAnswers answers, [Header("Accept-Language")] string lang);

        [Post("/Api/VisitorPractitionerRequest/FinalEvaluation")]
        IObservable<FinalEvaluationResponse> SaveFinalEvaluation(FinalEvaluationRequest answers, [Header("Accept-Language")] string lang);

        [Post("/Api/VisitorPractitionerRequest/FacilityEvaluation")]
        IObservable<FacilityEvaluationRes> SaveFacilityEvaluation(FacilityEvaluationReq request, [Header("Accept-Language")] string lang);

        /// <summary>
        /// AliasAs fills the {id} placeholder from requestId.
        /// </summary>
        [Get("/Api/VisitorPractitionerRequest/RequestDetails/{id}")]
        IObservable<SingleVDRequestInfo> GetVDRequestDetails([AliasAs("id")] string requestId, [Header("Accept-Language")] string lang);


        [Get("/Api/VisitorPractitionerRequest/CurrentUserInfo")]
        IObservable<UserInfo> CurrentUserInfo([Header("Accept-Language")] string lang);

        [Post("/Api/VisitorPractitionerRequest/RegisterFireBaseToken")]
        IObservable<RegisterTokenResponse> RegisterFireBaseToken(RegisterTokenRequest request, [Header("Accept-Language")] string lang);

        /// <summary>
        /// The language comes first, and the unattributed codeReq is the request body.
        /// </summary>
        [Post("/Api/VisitorPractitionerRequest/SendVerificationCode")]
        IObservable<SendVerificationCodeRes> SendVerificationCode([Header("Accept-Language")] string lang, SendVerificationCodeReq codeReq);


    }

}

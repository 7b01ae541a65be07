/*
 * Declares the data-source contract. Each query, save and lookup returns an IObservable of its
 * response entity, so callers compose requests reactively. The two void methods at the end signal
 * login and logout to the store without returning anything.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ReactiveUI;
using Refit;
using VistingDoctor.Data.Entities;
using VistingDoctor.Data.Entities.Requests;

namespace VistingDoctor.Data.Repository.DataSources
{
    public interface IVDDataStore
    {
        /// <summary>
        /// Paged listings take a page number and a page size. The same SearchResults type is also
        /// returned by SearchVds and GetApprovedVDs.
        /// </summary>
        IObservable<SearchResults> GetMyTasksRequests(int pageNumber, int pageSize);

        /// <summary>
        /// Sends a yes/no decision and free-text notes for the record with the given id.
        /// </summary>
        IObservable<DoctorsDecisionResponse> UpdateVDStatus(string id, bool status, string notes);

        IObservable<EnrollmentInfoRes> FillEnrollmentData(EnrollmentInfoRequest request);

        IObservable<SearchResults> SearchVds(string specializationId, string statusId, int pageNumber, int pageSize);

        IObservable<SearchResults> GetApprovedVDs(int pageNumber, int pageSize);

        IObservable<SingleVDRequestInfo> GetVDRequestDetails(string requestId);

        IObservable<SinglePeriodicEvaluation> GetPeriodicEvaluationInfo(string evaluationId);

        IObservable<PeriodicEvaluationSaveResult> SavePeriodicEvaluation(PeriodicEvaluationAnswers answers);


        IObservable<FinalEvaluationResponse> SaveFinalEvaluation(FinalEvaluationRequest answers);

        IObservable<FacilityEvaluationRes> SaveFacilityEvaluation(FacilityEvaluationReq request);

        IObservable<RegisterTokenResponse> RegisterFireBaseToken(RegisterTokenRequest request);

        /// <summary>
        /// Takes a login type alongside the username and password.
        /// </summary>
        IObservable<LoginResponseEntity> Login(string username, string password,string loginType);

        IObservable<UserInfo> GetUserInfo();

        IObservable<SendVerificationCodeRes> SendVerificationCodeReq(string iqamaNo, string mobileNo);

        /// <summary>
        /// The three lookup queries take no arguments and all return Lookup.
        /// </summary>
        IObservable<Lookup> GetSpecialities();

        IObservable<Lookup> GetStatus();

        IObservable<Lookup> GetVisaTypes();



        /// <summary>
        /// These have no return value, so their effects show only in the store's own state.
        /// </summary>
        void UserLogged();

        void UserLoggedOut();


    }

}

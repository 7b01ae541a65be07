/*
 * Declares the domain repository contract. It repeats the data store's query, save and lookup
 * methods with the same signatures and IObservable results. It omits login, token registration,
 * user info, verification codes and the login/logout signals, so code holding only this interface
 * cannot call them.
 */
using System;
using ReactiveUI;
using Refit;
using VistingDoctor.Data.Entities;
using VistingDoctor.Data.Entities.Requests;


namespace VistingDoctor.Domain.Repository
{
    public interface IVDRepository
    {

        IObservable<SearchResults> GetMyTasksRequests(int pageNumber, int pageSize);
        /// <summary>
        /// Filters by specialization and status ids, and is paged like GetMyTasksRequests.
        /// </summary>
        IObservable<SearchResults> SearchVds(string specializationId, string statusId, int pageNumber, int pageSize);

        IObservable<DoctorsDecisionResponse> UpdateVDStatus(string id, bool status, string notes);

        IObservable<EnrollmentInfoRes> FillEnrollmentData(EnrollmentInfoRequest request);

        IObservable<SearchResults> GetApprovedVDs(int pageNumber, int pageSize);

        IObservable<SingleVDRequestInfo> GetVDRequestDetails(string requestId);

        IObservable<SinglePeriodicEvaluation> GetPeriodicEvaluationInfo(string evaluationId);

        IObservable<PeriodicEvaluationSaveResult> SavePeriodicEvaluation(PeriodicEvaluationAnswers answers);

        IObservable<FinalEvaluationResponse> SaveFinalEvaluation(FinalEvaluationRequest answers);

        IObservable<FacilityEvaluationRes> SaveFacilityEvaluation(FacilityEvaluationReq request);

        IObservable<Lookup> GetSpecialities();

        IObservable<Lookup> GetStatus();

        IObservable<Lookup> GetVisaTypes();




    }
  
}

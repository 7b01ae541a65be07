/*
 * Passes each domain data request straight to VDDataStoreFactory and returns its observable
 * unchanged. It adds no scheduling, mapping, caching or error handling, so subscription timing,
 * threading and failures all come from the factory. The use cases depend on this class through
 * IVDRepository, which lets them be tested against another implementation.
 */
using System;
using VistingDoctor.Data;
using VistingDoctor.Data.Entities;
using VistingDoctor.Data.Entities.Requests;
using VistingDoctor.Data.Repository.DataSources;

namespace VistingDoctor.Domain.Repository
{
    public class VDRepository : IVDRepository
    {

        /// <summary>
        /// The one collaborator; every method goes through it, and it is set once by the
        /// constructor.
        /// </summary>
        private readonly VDDataStoreFactory vDDataStoreFactory;

        /// <summary>
        /// No null check is made here, so a null factory fails only when the first method is
        /// called.
        /// </summary>
        public VDRepository(VDDataStoreFactory vDDataStoreFactory)
        {
            this.vDDataStoreFactory = vDDataStoreFactory;
        }

        public IObservable<EnrollmentInfoRes> FillEnrollmentData(EnrollmentInfoRequest request)
        {
            return vDDataStoreFactory.FillEnrollmentData(request);
        }

        public IObservable<SearchResults> SearchVds(string specializationId, string statusId, int pageNumber, int pageSize)
        {
            // The argument order is kept: specialization first, then status, then the page number
            // and page size.
            return vDDataStoreFactory.SearchVds(specializationId,statusId, pageNumber, pageSize);

        }
        public IObservable<SearchResults> GetApprovedVDs( int pageNumber, int pageSize)
        {
            // Paging values are passed through unchecked, so zero or negative pages reach the
            // factory as given.
            return vDDataStoreFactory.GetApprovedVDs(pageNumber,pageSize);

        }

        public IObservable<SearchResults> GetMyTasksRequests( int pageNumber, int pageSize)
        {
            return vDDataStoreFactory.GetMyTasksRequests(pageNumber, pageSize);
        }



        public IObservable<SinglePeriodicEvaluation> GetPeriodicEvaluationInfo(string evaluationId)
        {
            return vDDataStoreFactory.GetPeriodicEvaluationInfo(evaluationId);
        }

        public IObservable<PeriodicEvaluationSaveResult> SavePeriodicEvaluation(PeriodicEvaluationAnswers answers)
        {
            return vDDataStoreFactory.SavePeriodicEvaluation(answers);
        }

        public  IObservable<FinalEvaluationResponse> SaveFinalEvaluation(FinalEvaluationRequest answers)
        {
            return vDDataStoreFactory.SaveFinalEvaluation(answers);

        }

        public IObservable<FacilityEvaluationRes> SaveFacilityEvaluation(FacilityEvaluationReq request)
        {
            return vDDataStoreFactory.SaveFacilityEvaluation(request);

        }

        /// <summary>
        /// status is the approve or reject decision; notes go with it in the same call.
        /// </summary>
        public IObservable<DoctorsDecisionResponse> UpdateVDStatus(string id, bool status, string notes)
        {
            return vDDataStoreFactory.UpdateVDStatus(id,status, notes);
        }

        public IObservable<SingleVDRequestInfo> GetVDRequestDetails(string requestId)
        {
            return vDDataStoreFactory.GetVDRequestDetails(requestId);
        }

        /// <summary>
        /// GetSpecialities and GetStatus feed SearchUseCase.GetSearchFilters, which pairs their
        /// results.
        /// </summary>
        public IObservable<Lookup> GetSpecialities()
        {
            return vDDataStoreFactory.GetSpecialities();
        }

        public IObservable<Lookup> GetStatus()
        {
            return vDDataStoreFactory.GetStatus();
        }

        public IObservable<Lookup> GetVisaTypes()
        {
            return vDDataStoreFactory.GetVisaTypes();
        }
    }
}

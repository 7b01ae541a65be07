/*
 * Implements IVDDataStore by forwarding each call to the Refit proxy held by CloudAPI. Every
 * request gets the current language code for Accept-Language. Most methods pass their argument
 * straight through. The search methods build a SearchRequest, UpdateVDStatus builds a
 * DecisionRequest, Login builds a form dictionary and SendVerificationCodeReq builds its request
 * object. UserLogged and UserLoggedOut only change the shared client's auth header, so they affect
 * every later call through the same CloudAPI instance.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using VistingDoctor.Data.DataSources.Implementations;
using VistingDoctor.Data.Entities;
using VistingDoctor.Data.Entities.Requests;
using VistingDoctor.UI.Resx;

namespace VistingDoctor.Data.Repository.DataSources
{
    public class CloudVDDataStore : IVDDataStore
    {
        private readonly CloudAPI cloudAPI;

        /// <summary>
        /// The CloudAPI instance is held, not copied, so token changes made through it reach all
        /// calls below.
        /// </summary>
        public CloudVDDataStore(CloudAPI cloudAPI)
        {
            this.cloudAPI = cloudAPI;
        }

        public IObservable<EnrollmentInfoRes> FillEnrollmentData(EnrollmentInfoRequest request)
        {
            return cloudAPI.API.FillEnrollmentData(request, Language.GetLangCode());
        }

        public IObservable<SearchResults> SearchVds(string specializationId,string statusId, int pageNumber, int pageSize)
        {
            // Only this search sets the enrolled-not-finished flag and a specialty filter, both on
            // top of the paging and status values.
            var searchRequest = new SearchRequest(pageNumber, pageSize, statusId) {GetEnrolledNotFinishedReques = true,SpecialtyId = specializationId };


            return cloudAPI.API.SearchVds(searchRequest, Language.GetLangCode());
        }

        public IObservable<SearchResults> GetApprovedVDs(int pageNumber, int pageSize)
        {

            // An empty status id is sent rather than null.
            var searchRequest = new SearchRequest(pageNumber,pageSize,"");
            searchRequest.GetEnrolledNotFinishedReques = false;

            // Calls the proxy's SearchVds, not its GetApprovedVDs. Both map to the same Search
            // path with the same body type, so the request is identical, with the flag false and
            // no specialty.
            return cloudAPI.API.SearchVds(searchRequest, Language.GetLangCode());
        }
        public IObservable<SearchResults> GetMyTasksRequests(int pageNumber, int pageSize)
        {

            // Goes to RequestPending with the enrolled flag left at false and an empty status id.
            var searchRequest = new SearchRequest(pageNumber, pageSize,"");
            
            return cloudAPI.API.GetMyTasks(searchRequest, Language.GetLangCode());
        }

        public IObservable<PeriodicEvaluationSaveResult> SavePeriodicEvaluation(PeriodicEvaluationAnswers answers)
        {
            return cloudAPI.API.SavePeriodicEvaluation(answers, Language.GetLangCode());
        }

        public IObservable<FinalEvaluationResponse> SaveFinalEvaluation(FinalEvaluationRequest answers)
        {
            return cloudAPI.API.SaveFinalEvaluation(answers, Language.GetLangCode());
        }

        public IObservable<FacilityEvaluationRes> SaveFacilityEvaluation(FacilityEvaluationReq request)
        {
            return cloudAPI.API.SaveFacilityEvaluation(request, Language.GetLangCode());
        }

        public IObservable<DoctorsDecisionResponse> UpdateVDStatus(string id, bool status, string notes)
        {
            // Maps status to Decision and notes to AdopterComments.
            var request = new DecisionRequest();
            request.Id = id;
            request.Decision = status;
            request.AdopterComments = notes;
            return cloudAPI.API.UpdateVDStatus(request, Language.GetLangCode());
        }

        public IObservable<SinglePeriodicEvaluation> GetPeriodicEvaluationInfo(string evaluationId)
        {
            return cloudAPI.API.GetPeriodicEvaluationInfo(evaluationId, Language.GetLangCode());
        }

        public IObservable<SingleVDRequestInfo> GetVDRequestDetails(string requestId)
        {
            return cloudAPI.API.GetVDRequestDetails(requestId, Language.GetLangCode());
        }

        public IObservable<RegisterTokenResponse> RegisterFireBaseToken(RegisterTokenRequest request)
        {
            return cloudAPI.API.RegisterFireBaseToken(request, Language.GetLangCode());
        }

        public IObservable<Lookup> GetSpecialities()
        {
            return cloudAPI.API.GetSpecialities(Language.GetLangCode());
        }

        public IObservable<Lookup> GetStatus()
        {
            return cloudAPI.API.GetStatus(Language.GetLangCode());
        }

        public IObservable<Lookup> GetVisaTypes()
        {
            return cloudAPI.API.GetVisaTypes(Language.GetLangCode());
        }

        public IObservable<LoginResponseEntity> Login(string username, string password, string loginType)
        {
            // These are the password-grant form fields for the /Token endpoint. loginType travels
            // as a header, not in this body.
            var data = new Dictionary<string, string>();
            data.Add("grant_type", "password");
            data.Add("username", username);
            data.Add("password", password);

            return cloudAPI.API.Login(data, Language.GetLangCode(), loginType);
        }

        public void UserLogged()
        {
            // Copies the stored token into the shared header, so it only picks up a new token if
            // that token was written to settings first.
            cloudAPI.AddToken();
        }

        public void UserLoggedOut()
        {
            // Only the header is blanked; the stored token is cleared separately through
            // LocalCache.
            cloudAPI.RemoveToken();
        }

        public IObservable<UserInfo> GetUserInfo()
        {
            return cloudAPI.API.CurrentUserInfo(Language.GetLangCode());
        }

        public IObservable<SendVerificationCodeRes> SendVerificationCodeReq(string iqamaNo, string mobileNo)
        {
            // The language goes first here to match the proxy's parameter order. iqamaNo becomes
            // nationalIdentity and mobileNo becomes mobileNumber.
            return cloudAPI.API.SendVerificationCode(Language.GetLangCode(), new SendVerificationCodeReq()
            {
                mobileNumber = mobileNo,
                nationalIdentity = iqamaNo
            });
        }
    }
}

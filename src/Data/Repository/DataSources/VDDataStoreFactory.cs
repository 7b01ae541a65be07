/*
 * Front used by callers that routes each call to the IVDDataStore and adds local state where a
 * call needs it. Most methods forward unchanged. RegisterFireBaseToken fills in the user name from
 * the cache, and GetUserInfo serves cached user info before going to the server. SaveLoginInfo and
 * Logout update the settings store, the injected ILocalCache, static LocalCache members and the
 * shared client's auth header together.
 */
using System;
using System.Net.Http.Headers;
using System.Reactive.Linq;
using Plugin.FirebasePushNotification;
using Refit;
using VistingDoctor.Data.Cache;
using VistingDoctor.Data.Converters;
using VistingDoctor.Data.Entities;
using VistingDoctor.Data.Entities.Requests;
using VistingDoctor.UI.Resx;
using static VistingDoctor.Data.Converters.PeriodicEvalsDicToList;
using Settings = VistingDoctor.Data.Settings.Settings;

namespace VistingDoctor.Data.Repository.DataSources
{
    public class VDDataStoreFactory
    {
        private readonly IVDDataStore cloudStore;
        private readonly ILocalCache localcache;

        public VDDataStoreFactory(IVDDataStore cloudStore, ILocalCache localcache)
        {
            this.cloudStore = cloudStore;
            this.localcache = localcache;
        }

        public IObservable<SearchResults> GetMyTasksRequests(int pageNumber, int pageSize)
        {
            return cloudStore.GetMyTasksRequests(pageNumber, pageSize);
        }

        public IObservable<SearchResults> GetApprovedVDs(int pageNumber, int pageSize)
        {
            return cloudStore.GetApprovedVDs(pageNumber, pageSize);
        }

        public IObservable<DoctorsDecisionResponse> UpdateVDStatus(string id, bool status, string notes)
        {
            return cloudStore.UpdateVDStatus(id, status, notes);
        }

        public IObservable<SearchResults> SearchVds(string specializationId,string statusId,int pageNumber, int pageSize)
        {
            return cloudStore.SearchVds(specializationId, statusId, pageNumber, pageSize);
        }

        public IObservable<EnrollmentInfoRes> FillEnrollmentData(EnrollmentInfoRequest request)
        {
            return cloudStore.FillEnrollmentData(request);
        }

        public IObservable<SinglePeriodicEvaluation> GetPeriodicEvaluationInfo(string evaluationId)
        {
            return cloudStore.GetPeriodicEvaluationInfo(evaluationId);
        }

        public IObservable<PeriodicEvaluationSaveResult> SavePeriodicEvaluation(PeriodicEvaluationAnswers answers)
        {
            return cloudStore.SavePeriodicEvaluation(answers);
        }

        public IObservable<FinalEvaluationResponse> SaveFinalEvaluation(FinalEvaluationRequest answers)
        {
            return cloudStore.SaveFinalEvaluation(answers);
        }

        public IObservable<FacilityEvaluationRes> SaveFacilityEvaluation(FacilityEvaluationReq request)
        {
            return cloudStore.SaveFacilityEvaluation(request);
        }

        public IObservable<SingleVDRequestInfo> GetVDRequestDetails(string requestId)
        {
            return cloudStore.GetVDRequestDetails(requestId);
        }

        public IObservable<RegisterTokenResponse> RegisterFireBaseToken(RegisterTokenRequest request)
        {
            // Overwrites any UserName the caller set with the cached one before sending.
            request.UserName = localcache.GetUserName();
            return cloudStore.RegisterFireBaseToken(request);
        }

        public IObservable<Lookup> GetSpecialities()
        {
            return cloudStore.GetSpecialities();
        }

        public IObservable<Lookup> GetStatus()
        {
            return cloudStore.GetStatus();
        }

        public IObservable<Lookup> GetVisaTypes()
        {
            return cloudStore.GetVisaTypes();
        }

        public IObservable<LoginResponseEntity> Login(string username, string password, string loginType)
        {
            return cloudStore.Login(username, password, loginType);
        }

        /// <summary>
        /// Order matters: the token is written to settings first so AddToken picks up the new
        /// value. A previous user's cached info is dropped, so GetUserInfo fetches this user's.
        /// </summary>
        public void SaveLoginInfo(LoginResponseEntity login)
        {
            LocalCache.UserLogged(login);
            localcache.SaveUserInfo(null);
            cloudStore.UserLogged();
        }

         public IObservable<UserInfo> GetUserInfo()
         {


             try
             {
                 // The parse runs before Observable.Return wraps the value. Any exception from
                 // reading or parsing the cache therefore lands in the catch below, not in the
                 // returned observable.
                 return Observable.Return(localcache.GetUserInfo().JsonToObject<UserInfo>());

             }
             catch
             {
                 var userInfoObs = cloudStore.GetUserInfo();
                 // This subscription stores the server result as JSON for later calls. Its empty
                 // error handler keeps a failure from surfacing here. The caller gets the same
                 // observable and subscribes to it on its own.
                 userInfoObs.Subscribe(x =>
                 {
                     localcache.SaveUserInfo(x.ObjectToJson());
                 }, ex =>{ });
                 return userInfoObs;
             }

         }

        public IObservable<SendVerificationCodeRes> SendVerificationCodeReq(string iqamaNo, string mobileNo)
        {
            return cloudStore.SendVerificationCodeReq(iqamaNo, mobileNo);
        }

        public IObservable<bool> Logout()
        {
            // Observable.Start begins the work at once on a background scheduler, without waiting
            // for a subscriber, and hands true to subscribers once it finishes.
            return Observable.Start(() =>
            {
                // Clears in three steps: the login flag and token through the cache, then the
                // shared client's auth header, then all four LocalCache keys, including the user
                // name and cached info.
                localcache.ClearLoginInfo();
                cloudStore.UserLoggedOut();
                LocalCache.UserLoggedOut();
                try
                {
                    // Any exception from unregistering is swallowed, so logout still completes and
                    // emits true.
                    CrossFirebasePushNotification.Current.UnregisterForPushNotifications();
                }
                catch (Exception)
                {
                }


                return true;
            });
        }

        public string GetUserName()
        {
            return localcache.GetUserName();
        }
    }
}

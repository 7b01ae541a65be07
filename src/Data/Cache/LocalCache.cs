/*
 * Keeps login state, the bearer token, the user name and serialized user info in the Settings
 * store under four string keys. Instance members serve the ILocalCache contract. Static members
 * are called directly at login, at logout and when the HTTP client is built.
 */
using ReactiveUI;

namespace VistingDoctor.Data.Cache
{
    // Inside the namespace, so it wins over the namespace VistingDoctor.Data.Settings.
    using Settings = VistingDoctor.Data.Settings.Settings;
    public class LocalCache : ILocalCache
    {
        static readonly string USER_INFO_KEY = "USER_INFO";
        static readonly string USER_LOGGED = "USER_LOGGED";
        static readonly string USER_TOKEN = "USER_TOKEN";
        static readonly string USER_NAME = "USER_NAME";

        /// <summary>
        /// Clears only the logged flag and the token. The user name and cached info stay until
        /// UserLoggedOut.
        /// </summary>
        public void ClearLoginInfo()
        {
            Settings.SetValue(USER_LOGGED, null);
            Settings.SetValue(USER_TOKEN, null);
        }

        public string GetUserInfo()
        {
            var info = Settings.GetValue(USER_INFO_KEY, "");

            // An empty stored value is reported as null, so callers get one "nothing cached"
            // result.
            if (!string.IsNullOrEmpty(info))
            {
                return info;
            }

            return null;
        }

        public string GetUserName()
        {
            return Settings.GetValue(USER_NAME, "");

        }

        public void SaveUserInfo(string info)
        {
            Settings.SetValue(USER_INFO_KEY, info);
        }

        public static bool IsUserLogged()
        {
            // Logged in means the key holds any non-null value; the stored text itself is never
            // checked.
            var isLogged = Settings.GetValue(USER_LOGGED, null);


            if (isLogged == null)
            {
                return false;
            }

            return true;
        }

        public static string GetUserToken()
        {
            return Settings.GetValue(USER_TOKEN, "");
        }

        public static void UserLogged(Entities.LoginResponseEntity info)
        {
            Settings.SetValue(USER_LOGGED, "true");
            Settings.SetValue(USER_TOKEN, info.access_token);
            Settings.SetValue(USER_NAME, info.userName);

        }

        /// <summary>
        /// Unlike ClearLoginInfo, this nulls all four keys, including the user name and cached
        /// info.
        /// </summary>
        public static void UserLoggedOut()
        {
            Settings.SetValue(USER_LOGGED, null);
            Settings.SetValue(USER_TOKEN, null);
            Settings.SetValue(USER_NAME, null);
            Settings.SetValue(USER_INFO_KEY, null);
        }
    }
}

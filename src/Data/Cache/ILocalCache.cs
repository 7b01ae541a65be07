/*
 * Contract for storing and reading the signed-in user's cached info and name.
 */
namespace VistingDoctor.Data.Cache
{
    public interface ILocalCache
    {
        void SaveUserInfo(string info);
        string GetUserInfo();
        void ClearLoginInfo();
        string GetUserName();
    }
}

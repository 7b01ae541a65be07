/*
 * Shapes the JSON exchanged for sign-in: the token response, the user profile with its roles,
 * device token registration, and sending a verification code for a national identity and mobile
 * number. The types carry data only, and the response types share one envelope of success,
 * responseStatus, value and successMessage.
 */
namespace VistingDoctor.Data.Entities
{
    public class LoginResponseEntity
    {
        /// <summary>
        /// Names keep the underscored form of the token response keys; renaming them would break
        /// default JSON mapping.
        /// </summary>
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
        public string userName { get; set; }
    }

    public class Role
    {
        public string userId { get; set; }
        public string roleId { get; set; }
    }

    public class UserInfoDetails
    {
        /// <summary>
        /// Each Role pairs a userId with a roleId; the list stays null if the JSON omits it.
        /// </summary>
        public System.Collections.Generic.List<Role> roles { get; set; }
        public string deactivateUserReason { get; set; }
        public string firstName { get; set; }
        public string fullNameAr { get; set; }
        public string fullNameEn { get; set; }
        public bool isIamUser { get; set; }
        public string fullName { get; set; }
        public string imageAttachmentId { get; set; }
        public bool isActive { get; set; }
        public bool isAdUser { get; set; }
        public string healthOfficeId { get; set; }
        public string lastName { get; set; }
        public string middleName { get; set; }
        public string phoneNumber { get; set; }
        public bool phoneNumberConfirmed { get; set; }
        public string userName { get; set; }
    }

    public class UserInfo
    {
        public bool success { get; set; }
        public int responseStatus { get; set; }
        public UserInfoDetails value { get; set; }
        public string successMessage { get; set; }
    }

    public class RegisterTokenRequest
    {
        public string UserName { get; set; }
        public string Token { get; set; }
    }

    public class RegisterTokenResponse
    {
        public string errorDetails { get; set; }
        public string errorMessage { get; set; }
        public bool success { get; set; }
        public bool isOwnResponse { get; set; }
        public int responseStatus { get; set; }
        /// <summary>
        /// Unlike the other envelopes, errorDetails and errorMessage are strings here, and value is
        /// an untyped object.
        /// </summary>
        public object value { get; set; }
        public string successMessage { get; set; }
    }

    public class SendVerificationCodeReq
    {
        public string nationalIdentity { get; set; }
        public string mobileNumber { get; set; }
    }

    public class SendVerificationCodeRes
    {
        public object errorDetails { get; set; }
        public object errorMessage { get; set; }
        public bool success { get; set; }
        public int responseStatus { get; set; }
        public object value { get; set; }
        public string successMessage { get; set; }
    }
}

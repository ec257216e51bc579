// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): ChangePassword body.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Changes the password of the signed-in user.
    /// </summary>
    public class ChangePasswordRequest
    {
        public string AccessToken { get; set; }

        public string PreviousPassword { get; set; }

        public string ProposedPassword { get; set; }
    }
}

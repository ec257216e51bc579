// Stand-in for Amazon.Extensions.CognitoAuthentication (not served here): input of a password sign-in.
namespace Amazon.Extensions.CognitoAuthentication
{
    /// <summary>
    /// The password for a sign-in.
    /// </summary>
    public class InitiateSrpAuthRequest
    {
        public string Password { get; set; }
    }
}

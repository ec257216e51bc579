// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): GetUser body.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Reads the user that owns the access token.
    /// </summary>
    public class GetUserRequest
    {
        public string AccessToken { get; set; }
    }
}

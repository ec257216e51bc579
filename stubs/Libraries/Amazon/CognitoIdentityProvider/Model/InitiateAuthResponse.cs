// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): InitiateAuth answer.
using Amazon.Runtime;

namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Answer to InitiateAuth.
    /// </summary>
    public class InitiateAuthResponse : AmazonWebServiceResponse
    {
        public AuthenticationResultType AuthenticationResult { get; set; }

        public string Session { get; set; }
    }
}

// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): SignUp answer.
using Amazon.Runtime;

namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Answer to SignUp.
    /// </summary>
    public class SignUpResponse : AmazonWebServiceResponse
    {
        public bool UserConfirmed { get; set; }

        public string UserSub { get; set; }
    }
}

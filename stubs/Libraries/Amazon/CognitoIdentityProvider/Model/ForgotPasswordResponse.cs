// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): ForgotPassword answer.
using Amazon.Runtime;

namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Answer to ForgotPassword.
    /// </summary>
    public class ForgotPasswordResponse : AmazonWebServiceResponse
    {
    }
}

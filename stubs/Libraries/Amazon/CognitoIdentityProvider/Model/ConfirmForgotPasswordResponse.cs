// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): ConfirmForgotPassword answer.
using Amazon.Runtime;

namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Answer to ConfirmForgotPassword.
    /// </summary>
    public class ConfirmForgotPasswordResponse : AmazonWebServiceResponse
    {
    }
}

// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): ChangePassword answer.
using Amazon.Runtime;

namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Answer to ChangePassword.
    /// </summary>
    public class ChangePasswordResponse : AmazonWebServiceResponse
    {
    }
}

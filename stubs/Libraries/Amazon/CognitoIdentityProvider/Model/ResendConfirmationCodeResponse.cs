// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): ResendConfirmationCode answer.
using Amazon.Runtime;

namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Answer to ResendConfirmationCode.
    /// </summary>
    public class ResendConfirmationCodeResponse : AmazonWebServiceResponse
    {
    }
}

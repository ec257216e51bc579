// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): GetUser answer.
using System.Collections.Generic;
using Amazon.Runtime;

namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// The user's name and attributes.
    /// </summary>
    public class GetUserResponse : AmazonWebServiceResponse
    {
        public string Username { get; set; }

        public List<AttributeType> UserAttributes { get; set; }
    }
}

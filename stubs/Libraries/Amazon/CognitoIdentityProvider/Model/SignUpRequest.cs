// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): SignUp body.
using System.Collections.Generic;

namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Registers a new user with its attributes.
    /// </summary>
    public class SignUpRequest
    {
        public string ClientId { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public List<AttributeType> UserAttributes { get; set; }
    }
}

// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): the sign-in flow names.
using Amazon.Runtime;

namespace Amazon.CognitoIdentityProvider
{
    /// <summary>
    /// Names of the InitiateAuth flows; equal by value.
    /// </summary>
    public class AuthFlowType : ConstantClass
    {
        public static readonly AuthFlowType REFRESH_TOKEN_AUTH = new AuthFlowType("REFRESH_TOKEN_AUTH");

        public static readonly AuthFlowType USER_PASSWORD_AUTH = new AuthFlowType("USER_PASSWORD_AUTH");

        public AuthFlowType(string value)
            : base(value)
        {
        }
    }
}

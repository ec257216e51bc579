// Stand-in for Amazon.Extensions.CognitoAuthentication (not served here): a user pool and its app client.
using Amazon.CognitoIdentityProvider;

namespace Amazon.Extensions.CognitoAuthentication
{
    /// <summary>
    /// The user pool the users belong to.
    /// </summary>
    public class CognitoUserPool
    {
        public CognitoUserPool(string poolID, string clientID, IAmazonCognitoIdentityProvider provider, string clientSecret = null)
        {
            PoolID = poolID;
            ClientID = clientID;
        }

        public string PoolID { get; }

        public string ClientID { get; }
    }
}

// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): InitiateAuth body.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// Starts a sign-in or a token refresh; the flow goes on the wire as its name.
    /// </summary>
    public class InitiateAuthRequest
    {
        [JsonIgnore]
        public AuthFlowType AuthFlow { get; set; }

        public string ClientId { get; set; }

        public Dictionary<string, string> AuthParameters { get; set; }

        [JsonProperty("AuthFlow")]
        private string AuthFlowName => AuthFlow?.Value;
    }
}

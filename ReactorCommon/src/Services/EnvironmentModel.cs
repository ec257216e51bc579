/*
 * Describes one deployment environment as read from JSON: a title, three groups of AWS settings
 * and three service URLs. EnvironmentService loads a list of these from an embedded file and keeps
 * one as current, matching entries by Title.
 */
using Amazon;
using Newtonsoft.Json;

namespace Reactor.Common.Services
{
    public class EnvironmentModel
    {
        /// <summary>
        /// EnvironmentService matches this case-insensitively and saves it as the remembered
        /// choice.
        /// </summary>
        public string Title { get; set; }

        public AwsAuthorizationGamSettings AwsAuthorizationGamSettings { get; set; }

        public AwsSignerSettings AwsSignerSettings { get; set; }

        public AwsSecureAnonymousSettings AwsSecureAnonymousSettings { get; set; }

        public string DeviceDataUrl { get; set; }

        public string UserDataUrl { get; set; }

        public string WebUrl { get; set; }
    }

    public class AwsSignerSettings
    {
        public string AwsAccessKey { get; set; }

        public string AwsSecretKey { get; set; }

        public string AwsRegion { get; set; }
    }

    public class AwsSecureAnonymousSettings
    {
        public string RegionSystemName { get; set; }

        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public string CognitoAuthUrl { get; set; }

        /// <summary>
        /// JsonIgnore keeps this out of JSON. Each read resolves the endpoint again from
        /// RegionSystemName through RegionEndpoint.GetBySystemName.
        /// </summary>
        [JsonIgnore]
        public RegionEndpoint Region => RegionEndpoint.GetBySystemName(RegionSystemName);
    }

    public class AwsAuthorizationGamSettings
    {
        public string IdentityPoolId { get; set; }

        public string RegionSystemName { get; set; }

        public string UserPoolId { get; set; }

        public string UserPoolWebClientId { get; set; }

        [JsonIgnore]
        public RegionEndpoint Region => RegionEndpoint.GetBySystemName(RegionSystemName);
    }
}

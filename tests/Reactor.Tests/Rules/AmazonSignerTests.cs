using System;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Services;
using Xunit;

namespace Reactor.Tests.Rules
{
    /// <summary>
    /// The SigV4 authorization header of a backend call. The expected signatures were computed
    /// apart (python hmac/hashlib) over the canonical request the signer defines: method, path,
    /// query, sorted lower-case headers (content-length, content-type, host, x-amz-date and the
    /// caller's), their names, and the body's SHA-256.
    /// </summary>
    public class AmazonSignerTests
    {
        private const string Scope = "AWS4-HMAC-SHA256 Credential=AKIDEXAMPLE/20250115/us-west-2/execute-api/aws4_request, ";

        [Theory]
        [InlineData("https://api.reactor.example:8443/prod/device?imei=356938035643809&limit=5", RequestType.POST, "{\"StringSystemName\":{\"value\":\"Line 1\"}}", "356938035643809%3A7F3K9Q2M1X8P",
            "SignedHeaders=content-length;content-type;host;token;x-amz-date, Signature=9649ae77d6f7d71f081fb2efa6636feaf06f74bff74737cc941e7ceba7525ada")]
        [InlineData("https://api.reactor.example/prod/countries", RequestType.GET, "", null,
            "SignedHeaders=content-length;content-type;host;x-amz-date, Signature=2d3a28765ff21b6d4ada8b13b6cf824a9549655b1e53b00e561a1622499ce3a1")]
        public void Signs_a_known_request(string url, RequestType method, string body, string deviceToken, string expected)
        {
            ApiServiceTests.SetUpIoC();
            var signer = new AmazonSigner { Region = "us-west-2", AwsAccessKey = "AKIDEXAMPLE", AwsSecretKey = "wJalrXUtnFEMI/K7MDENG+bPxRfiCYEXAMPLEKEY" };
            using var api = new ApiService(new ApiWorker());
            if (deviceToken != null)
            {
                api.Headers["TOKEN"] = deviceToken;
            }

            signer.SignRequest(api, url, method, body, new DateTime(2025, 1, 15, 10, 30, 0, DateTimeKind.Utc));

            Assert.Equal(Scope + expected, api.Headers["authorization"]);
            Assert.Equal("20250115T103000Z", api.Headers["x-amz-date"]);
        }
    }
}

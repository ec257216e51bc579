// Stand-in for the Reactor user service and its OAuth token endpoint (not served here).
using System;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json.Linq;

namespace ReactorCloud
{
    /// <summary>
    /// /oauth2/token (client credentials) and /user-service/...: registration check and
    /// confirmation, post-login, company profiles, invitations, personal info, countries.
    /// </summary>
    public static class UserEndpoints
    {
        public static void Map(CloudServer server)
        {
            var state = server.State;
            server.Route("POST", "/oauth2/token", (http, body) => Token(state, http));
            server.Route("GET", "/user-service/user/is-registered", (http, body) =>
                !state.IsAppOrUserAuthorized(http.Request.Headers.Authorization)
                    ? Results.StatusCode(401)
                    : CloudServer.Json(state.FindUser((string)http.Request.Query["email"]) != null));
            server.Route("PUT", "/user-service/user/confirm", (http, body) => Confirm(state, http));
            server.Route("POST", "/user-service/gam-actuator/post-login", (http, body) => WithUser(state, http, user =>
            {
                user.TimeZone = CloudServer.Text(body, "timezone");
                var profile = state.ActiveProfile(user);
                return CloudServer.Json(new JObject { ["activeProfile"] = profile == null ? null : Profile(state, profile) });
            }));
            server.Route("GET", "/user-service/profile/my", (http, body) => WithUser(state, http, user =>
                CloudServer.Json(new { content = user.Profiles.Select(p => Profile(state, p)) })));
            server.Route("PUT", "/user-service/profile/switch", (http, body) => WithUser(state, http, user =>
            {
                var profile = user.Profiles.FirstOrDefault(p => p.ProfileId == (string)http.Request.Query["profileId"]);
                if (profile == null)
                {
                    return Results.StatusCode(404);
                }

                user.ActiveProfileId = profile.ProfileId;
                return CloudServer.Json(Profile(state, profile));
            }));
            server.Route("GET", "/user-service/company-invite", (http, body) => WithUser(state, http, user =>
            {
                var userId = (string)http.Request.Query["invitedUserId"];
                return CloudServer.Json(new { content = state.Invitations.Where(i => (string)i["invitedUserId"] == userId) });
            }));
            server.Route("PUT", "/user-service/user/{id}", (http, body) => WithUser(state, http, user => UpdatePersonalInfo(state, http, body)));
            server.Route("GET", "/user-service/service/country/list", (http, body) =>
                !state.IsAppOrUserAuthorized(http.Request.Headers.Authorization)
                    ? Results.StatusCode(401)
                    : CloudServer.Json(state.Countries.OrderBy(c => (string)c["name"])));
        }

        /// <summary>Runs <paramref name="handler"/> for the user of the bearer id token, or answers 401.</summary>
        internal static IResult WithUser(CloudState state, HttpContext http, Func<UserRecord, IResult> handler)
        {
            var user = state.UserFromAuthorization(http.Request.Headers.Authorization);
            return user == null ? Results.StatusCode(401) : handler(user);
        }

        private static IResult Token(CloudState state, HttpContext http)
        {
            var form = QueryHelpers.ParseQuery((string)http.Items["body"]);
            if (form["grant_type"] != "client_credentials")
            {
                return CloudServer.Json(new { error = "unsupported_grant_type" }, 400);
            }

            // The stub grants a token to any form whose grant_type is client_credentials, without
            // checking client_id or client_secret; an OAuth 2.0 token endpoint must authenticate
            // the client before it issues a client-credentials token.
            var token = "app-" + CloudState.NewToken();
            state.AppTokens.Add(token);
            return CloudServer.Json(new { access_token = token, expires_in = 3600, token_type = "Bearer" });
        }

        private static IResult Confirm(CloudState state, HttpContext http)
        {
            var user = state.FindUser((string)http.Request.Query["userEmail"]);
            var code = (string)http.Request.Query["confirmCode"];
            if (user == null || user.Confirmed || string.IsNullOrEmpty(code) || code != user.ConfirmationCode)
            {
                return Results.StatusCode(404);
            }

            user.Confirmed = true;
            user.ConfirmationCode = null;
            return CloudServer.Json(true);
        }

        private static IResult UpdatePersonalInfo(CloudState state, HttpContext http, JObject body)
        {
            var user = state.Users.FirstOrDefault(u => u.Id == (string)http.Request.RouteValues["id"]);
            if (user == null)
            {
                return Results.StatusCode(404);
            }

            user.Attributes["custom:firstName"] = CloudServer.Text(body, "FirstName");
            user.Attributes["custom:lastName"] = CloudServer.Text(body, "LastName");
            user.Attributes["custom:language"] = CloudServer.Text(body, "Language");
            user.Attributes["custom:country"] = CloudServer.Text(body, "Country");
            user.Attributes["custom:phone"] = CloudServer.Text(body, "Phone") ?? string.Empty;
            user.Attributes["custom:subscription"] = (CloudServer.Text(body, "IsSubscriptionEnabled") ?? "false").ToLowerInvariant();
            return CloudServer.Json(new
            {
                id = user.Id,
                email = user.Email,
                firstName = user.Attributes["custom:firstName"],
                lastName = user.Attributes["custom:lastName"],
                language = user.Attributes["custom:language"],
                country = user.Attributes["custom:country"],
                phone = user.Attributes["custom:phone"],
                isSubscriptionEnabled = user.Attributes["custom:subscription"] == "true"
            });
        }

        /// <summary>A company profile as the app reads it.</summary>
        internal static JObject Profile(CloudState state, ProfileRecord profile)
        {
            var company = state.FindCompany(profile.CompanyId);
            return new JObject
            {
                ["companyId"] = profile.CompanyId,
                ["companyName"] = company?.Name,
                ["companyStatus"] = company?.Status ?? "OPENED",
                ["profileId"] = profile.ProfileId,
                ["role"] = profile.Role
            };
        }
    }
}

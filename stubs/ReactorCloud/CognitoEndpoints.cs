// Stand-in for the Cognito user pool (not served here): JSON 1.1 calls on POST /cognito/.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ReactorCloud
{
    /// <summary>
    /// Sign-up, sign-in (password checked here, no SRP), refresh, GetUser and the password calls,
    /// dispatched on X-Amz-Target; errors are 400 with {"__type","message"}.
    /// </summary>
    public static class CognitoEndpoints
    {
        private const string TargetPrefix = "AWSCognitoIdentityProviderService.";

        public static void Map(CloudServer server)
        {
            server.Route("POST", "/cognito", (http, body) => Dispatch(server.State, http, body));
        }

        private static IResult Dispatch(CloudState state, HttpContext http, JObject body)
        {
            var target = ((string)http.Request.Headers["X-Amz-Target"]) ?? string.Empty;
            var operation = target.StartsWith(TargetPrefix, StringComparison.Ordinal) ? target.Substring(TargetPrefix.Length) : target;
            switch (operation)
            {
                case "SignUp":
                    return SignUp(state, body);
                case "ResendConfirmationCode":
                    return ResendConfirmationCode(state, body);
                case "ForgotPassword":
                    return ForgotPassword(state, body);
                case "ConfirmForgotPassword":
                    return ConfirmForgotPassword(state, body);
                case "ChangePassword":
                    return ChangePassword(state, body);
                case "InitiateAuth":
                    return InitiateAuth(state, body);
                case "GetUser":
                    return GetUser(state, body);
                default:
                    // Any target not listed here, ConfirmSignUp and RespondToAuthChallenge
                    // included, gets InvalidParameterException in this stub, whereas the Cognito
                    // service answers an unrecognised X-Amz-Target with UnknownOperationException.
                    return Fail("InvalidParameterException", "Unknown operation " + operation);
            }
        }

        private static IResult SignUp(CloudState state, JObject body)
        {
            // The request's ClientId is never read in this stub, whereas Cognito requires it on
            // SignUp and InitiateAuth and rejects the call without a valid app client.
            var email = CloudServer.Text(body, "Username");
            var password = CloudServer.Text(body, "Password");
            if (string.IsNullOrEmpty(email))
            {
                return Fail("InvalidParameterException", "Username is required.");
            }

            if (state.FindUser(email) != null)
            {
                return Fail("UsernameExistsException", "An account with the given email already exists.");
            }

            // Only a length of at least 8 is checked here, while Cognito applies the pool's
            // password policy, which by default also asks for upper and lower case letters, digits
            // and symbols.
            if (!IsPasswordValid(password))
            {
                return Fail("InvalidPasswordException", "Password must have at least 8 characters.");
            }

            var user = new UserRecord { Id = Guid.NewGuid().ToString(), Email = email, Password = password, ConfirmationCode = CloudState.NewCode() };
            foreach (var attribute in (CloudServer.Get(body, "UserAttributes") as JArray ?? new JArray()).OfType<JObject>())
            {
                user.Attributes[CloudServer.Text(attribute, "Name")] = CloudServer.Text(attribute, "Value");
            }

            state.Users.Add(user);
            SendConfirmation(state, user);
            return CloudServer.Json(new { UserConfirmed = false, UserSub = user.Id, CodeDeliveryDetails = Delivery(user) });
        }

        private static IResult ResendConfirmationCode(CloudState state, JObject body)
        {
            var user = state.FindUser(CloudServer.Text(body, "Username"));
            if (user == null)
            {
                return Fail("UserNotFoundException", "Username/client id combination not found.");
            }

            if (user.Confirmed)
            {
                return Fail("InvalidParameterException", "User is already confirmed.");
            }

            user.ConfirmationCode = CloudState.NewCode();
            SendConfirmation(state, user);
            return CloudServer.Json(new { CodeDeliveryDetails = Delivery(user) });
        }

        private static IResult ForgotPassword(CloudState state, JObject body)
        {
            var user = state.FindUser(CloudServer.Text(body, "Username"));
            if (user == null)
            {
                return Fail("UserNotFoundException", "Username/client id combination not found.");
            }

            user.ResetCode = CloudState.NewCode();
            state.Send(user.Email, "Reset your password", Link(state, "account/set-password", user.Email, user.ResetCode));
            return CloudServer.Json(new { CodeDeliveryDetails = Delivery(user) });
        }

        private static IResult ConfirmForgotPassword(CloudState state, JObject body)
        {
            var user = state.FindUser(CloudServer.Text(body, "Username"));
            if (user == null)
            {
                return Fail("UserNotFoundException", "Username/client id combination not found.");
            }

            var code = CloudServer.Text(body, "ConfirmationCode");
            // Any wrong code gives ExpiredCodeException in this stub, whereas Cognito answers a
            // wrong code with CodeMismatchException and keeps ExpiredCodeException for a code that
            // has lapsed.
            if (string.IsNullOrEmpty(user.ResetCode) || code != user.ResetCode)
            {
                return Fail("ExpiredCodeException", "Invalid code provided, please request a code again.");
            }

            var password = CloudServer.Text(body, "Password");
            if (!IsPasswordValid(password))
            {
                return Fail("InvalidPasswordException", "Password must have at least 8 characters.");
            }

            user.Password = password;
            user.ResetCode = null;
            return CloudServer.Json(new { });
        }

        private static IResult ChangePassword(CloudState state, JObject body)
        {
            var user = state.UserFromAuthorization("bearer " + CloudServer.Text(body, "AccessToken"));
            if (user == null || user.Password != CloudServer.Text(body, "PreviousPassword"))
            {
                return Fail("NotAuthorizedException", "Incorrect username or password.");
            }

            var password = CloudServer.Text(body, "ProposedPassword");
            if (!IsPasswordValid(password))
            {
                return Fail("InvalidPasswordException", "Password must have at least 8 characters.");
            }

            user.Password = password;
            return CloudServer.Json(new { });
        }

        private static IResult InitiateAuth(CloudState state, JObject body)
        {
            var flow = CloudServer.Text(body, "AuthFlow");
            var parameters = CloudServer.Get(body, "AuthParameters") as JObject;
            SessionRecord session;
            if (flow == "USER_PASSWORD_AUTH")
            {
                var user = state.FindUser(CloudServer.Text(parameters, "USERNAME"));
                if (user == null)
                {
                    return Fail("UserNotFoundException", "User does not exist.");
                }

                if (user.Password != CloudServer.Text(parameters, "PASSWORD"))
                {
                    return Fail("NotAuthorizedException", "Incorrect username or password.");
                }

                if (!user.Confirmed)
                {
                    return Fail("UserNotConfirmedException", "User is not confirmed.");
                }

                session = state.OpenSession(user);
            }
            else if (flow == "REFRESH_TOKEN_AUTH")
            {
                var refreshToken = CloudServer.Text(parameters, "REFRESH_TOKEN");
                var old = state.Sessions.LastOrDefault(s => s.RefreshToken == refreshToken);
                var user = old == null ? null : state.Users.FirstOrDefault(u => u.Id == old.UserId);
                if (user == null)
                {
                    return Fail("NotAuthorizedException", "Invalid Refresh Token.");
                }

                // The result below always carries a RefreshToken field, whereas Cognito's
                // REFRESH_TOKEN_AUTH in its default setup returns only new access and ID tokens,
                // with no refresh token.
                session = state.OpenSession(user, refreshToken);
            }
            else
            {
                return Fail("InvalidParameterException", "Unsupported AuthFlow " + flow);
            }

            // A Session is sent even on success here, whereas Cognito returns a Session only
            // together with a ChallengeName when another challenge is due.
            return CloudServer.Json(new
            {
                AuthenticationResult = new
                {
                    session.AccessToken,
                    session.IdToken,
                    session.RefreshToken,
                    ExpiresIn = (int)state.TokenLifetime.TotalSeconds,
                    TokenType = "Bearer"
                },
                Session = CloudState.NewToken(),
                ChallengeParameters = new { }
            });
        }

        private static IResult GetUser(CloudState state, JObject body)
        {
            var user = state.UserFromAuthorization("bearer " + CloudServer.Text(body, "AccessToken"));
            if (user == null)
            {
                return Fail("NotAuthorizedException", "Access Token has expired or is invalid.");
            }

            var attributes = new Dictionary<string, string>(user.Attributes)
            {
                ["sub"] = user.Id,
                ["email"] = user.Email,
                ["email_verified"] = user.Confirmed ? "true" : "false"
            };
            if (!string.IsNullOrEmpty(user.ActiveProfileId))
            {
                attributes["custom:active_profile"] = user.ActiveProfileId;
            }

            return CloudServer.Json(new { Username = user.Id, UserAttributes = attributes.Select(a => new { Name = a.Key, a.Value }) });
        }

        private static void SendConfirmation(CloudState state, UserRecord user)
        {
            state.Send(user.Email, "Confirm your registration", Link(state, "account/login", user.Email, user.ConfirmationCode));
        }

        private static string Link(CloudState state, string path, string email, string code)
        {
            return state.LinkBase + "/" + path + "?userName=" + email + "&code=" + code;
        }

        private static object Delivery(UserRecord user)
        {
            return new { Destination = user.Email, DeliveryMedium = "EMAIL", AttributeName = "email" };
        }

        private static bool IsPasswordValid(string password)
        {
            return password != null && password.Length >= 8;
        }

        private static IResult Fail(string type, string message)
        {
            var text = JsonConvert.SerializeObject(new Dictionary<string, string> { ["__type"] = type, ["message"] = message });
            return Results.Text(text, "application/x-amz-json-1.1", null, 400);
        }
    }
}

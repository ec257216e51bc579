/*
 * Wraps an Amazon Cognito user pool for the app's account flows: SRP sign-in, sign-up, resending
 * the confirmation code, reading profile attributes, refreshing tokens, and password reset or
 * change. Each public method catches service exceptions and returns a ResponseWrapper with a
 * Result, a localized Error text and usually an ErrorState, so callers branch on the wrapper
 * instead of handling exceptions. Sign-in and refresh write tokens through UserSettingsService,
 * and GetPersonalInfo, RefreshToken and ChangePasswordWithPassword read them back from there, so a
 * successful SignIn must come before those calls. GetPersonalInfo calls RefreshToken once when
 * Cognito rejects its token, then repeats itself with the refreshed session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Amazon.CognitoIdentityProvider;
using Amazon.CognitoIdentityProvider.Model;
using Amazon.Extensions.CognitoAuthentication;
using MvvmCross;
using MvvmCross.Logging;
using Reactor.Common.Enums;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models;
using Reactor.Common.Models.User;
using Reactor.Common.Resources;

namespace Reactor.Common.Services
{
    /// <summary>
    /// Holds no fields; every call rebuilds its Cognito objects from the current environment
    /// settings, so calls share state only through UserSettingsService.
    /// </summary>
    public class AwsAuthorizationService : IAwsAuthorizationService
    {
        #region Enums

        /// <summary>
        /// The EnumMember values are the Cognito attribute names: SignUp writes them and
        /// GetPersonalInfo looks them up, both through EnumHelper.GetEnumMemberValue, so renaming a
        /// value changes the key on both paths.
        /// </summary>
        public enum CustomUserAttributes
        {
            [EnumMember(Value = "custom:firstName")]
            FirstName,
            [EnumMember(Value = "custom:lastName")]
            LastName,
            [EnumMember(Value = "custom:language")]
            Language,
            [EnumMember(Value = "custom:country")]
            Country,
            [EnumMember(Value = "custom:phone")]
            Phone,
            [EnumMember(Value = "custom:active_profile")]
            ActiveProfile,
            [EnumMember(Value = "custom:subscription")]
            Subscription
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Read again on every access rather than cached, so a change of CurrentEnvironment applies
        /// to the next call.
        /// </summary>
        private AwsAuthorizationGamSettings AwsGamSettings => EnvironmentService.Instance.CurrentEnvironment.AwsAuthorizationGamSettings;

        #endregion

        #region Constructors

        public AwsAuthorizationService()
        {
        }

        #endregion

        #region PrivateProperties

        /// <summary>
        /// Each read creates a new client, so a method that reads Provider twice (directly and
        /// through UserPool) uses two clients. Anonymous credentials mean requests carry no account
        /// signature; the calls here authenticate with the app client id, the password or the
        /// stored tokens.
        /// </summary>
        private AmazonCognitoIdentityProviderClient Provider => new AmazonCognitoIdentityProviderClient(new Amazon.Runtime.AnonymousAWSCredentials(), AwsGamSettings.Region);

        /// <summary>
        /// Also rebuilt on each read, and it reads Provider again, which creates yet another
        /// client.
        /// </summary>
        private CognitoUserPool UserPool => new CognitoUserPool(
            AwsGamSettings.UserPoolId,
            AwsGamSettings.UserPoolWebClientId,
            Provider);

        #endregion

        #region PublicMeyhods

        /// <summary>
        /// Returns true only after the new tokens are saved; every failure is turned into a false
        /// result, never thrown.
        /// </summary>
        public async Task<ResponseWrapper<bool>> SignIn(string email, string password, bool keepSignIn, CancellationToken token)
        {
            var user = new CognitoUser(email, AwsGamSettings.UserPoolWebClientId, UserPool, Provider);
            try
            {
                // SRP lets the library prove the password to Cognito without sending it as plain
                // text in the request.
                var authResponse = await user.StartWithSrpAuthAsync(new InitiateSrpAuthRequest
                {
                    Password = password
                }).ConfigureAwait(false);

                // Expiration and issue times come from user.SessionTokens, which the SRP call
                // fills in on this CognitoUser. keepSignIn and the session id are stored with the
                // tokens.
                UserSettingsService.Instance.SaveUserIdentity(new AuthorizationInfo(email, authResponse.AuthenticationResult.AccessToken, authResponse.AuthenticationResult.RefreshToken, authResponse.AuthenticationResult.IdToken, keepSignIn, authResponse.SessionID, user.SessionTokens.ExpirationTime, user.SessionTokens.IssuedTime));
            }
            catch (UserNotFoundException)
            {
                // An unknown email and a wrong password give the same message, so the caller
                // cannot tell which one failed.
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    Error = StringRes.InvalidPasswordOrEmail
                };
            }
            catch (NotAuthorizedException)
            {
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    Error = StringRes.InvalidPasswordOrEmail
                };
            }
            catch (UserNotConfirmedException)
            {
                // Unlike the other failures, this sets ErrorState.UserNotConfirmed, letting the
                // caller send the user to the confirmation step instead of showing a generic
                // error.
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    Error = StringRes.UserNotConfirmed,
                    ErrorState = ErrorState.UserNotConfirmed
                };
            }
            catch (Exception e)
            {
                // Anything unexpected is logged and shown as ServiceUnavailable.
                Mvx.IoCProvider.Resolve<IMvxLog>().Log(MvxLogLevel.Error, () => @"SignIn: " + e.Message);
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    Error = StringRes.ServiceUnavailable
                };
            }

            return new ResponseWrapper<bool>
            {
                Result = true,
                ErrorState = ErrorState.Success
            };
        }

        public async Task<ResponseWrapper<bool>> SignUp(SignUpUserModel userModel, CancellationToken token)
        {
            // Five attributes are always sent. Subscription is stored as lowercase text, e.g. true
            // becomes "True" and then "true", which GetPersonalInfo turns back into a bool with
            // Convert.ToBoolean.
            var attributes = new List<AttributeType>()
            {
                new AttributeType()
                {
                    // Attribute names come from the enum so they match the keys GetPersonalInfo
                    // reads.
                    Name = EnumHelper.GetEnumMemberValue(CustomUserAttributes.FirstName),
                    Value = userModel.FirstName
                },
                new AttributeType()
                {
                    Name = EnumHelper.GetEnumMemberValue(CustomUserAttributes.LastName),
                    Value = userModel.LastName
                },
                new AttributeType()
                {
                    Name = EnumHelper.GetEnumMemberValue(CustomUserAttributes.Country),
                    Value = userModel.CountryCode.CountryCode
                },
                new AttributeType()
                {
                    Name = EnumHelper.GetEnumMemberValue(CustomUserAttributes.Language),
                    Value = CultureHelper.GetDefaultLanguage()
                },
                new AttributeType()
                {
                    Name = EnumHelper.GetEnumMemberValue(CustomUserAttributes.Subscription),
                    Value = userModel.IsEmailSubscription.ToString().ToLower()
                }
            };


            // The test looks at the phone number without its code, but the stored value is
            // FullFormatPhone; with no local number the phone attribute is left out completely.
            if (!string.IsNullOrEmpty(userModel.PhoneWithoutCode))
            {
                attributes.Add(new AttributeType()
                {
                    Name = EnumHelper.GetEnumMemberValue(CustomUserAttributes.Phone),
                    Value = userModel.FullFormatPhone
                });
            }

            // The email is used as the Cognito username, and the same email is what SignIn,
            // ResetPassword and ResendConfirmationCode pass later.
            var signUpRequest = new SignUpRequest
            {
                ClientId = AwsGamSettings.UserPoolWebClientId,
                Password = userModel.Password,
                Username = userModel.Email,
                UserAttributes = attributes
            };

            try
            {
                // Success only means Cognito accepted the registration; SignIn reports
                // UserNotConfirmed until the account is confirmed.
                await Provider.SignUpAsync(signUpRequest, token);
            }
            catch (UsernameExistsException)
            {
                // A taken email is a ValidationError, so the caller can treat it as a form error
                // instead of a service outage.
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    ErrorState = ErrorState.ValidationError,
                    Error = StringRes.UserAlreadyExists
                };
            }
            catch (Exception e)
            {
                Mvx.IoCProvider.Resolve<IMvxLog>().Log(MvxLogLevel.Error, () => @"SignUp: " + e.Message);
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    Error = StringRes.ServiceUnavailable
                };
            }
            return new ResponseWrapper<bool>
            {
                Result = true,
                ErrorState = ErrorState.Success
            };
        }

        /// <summary>
        /// Asks Cognito to send the sign-up confirmation code to the email again.
        /// </summary>
        public async Task<ResponseWrapper<bool>> ResendConfirmationCode(string email, CancellationToken token)
        {
            try
            {
                await Provider.ResendConfirmationCodeAsync(new ResendConfirmationCodeRequest()
                {
                    ClientId = AwsGamSettings.UserPoolWebClientId,
                    Username = email
                }, token);
            }
            catch (InvalidParameterException)
            {
                // Cognito's InvalidParameterException is read here as an account that is already
                // confirmed and is reported with ErrorState.EmailAlreadyConfirmed.
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    Error = StringRes.UserAlreadyConfirmed,
                    ErrorState = ErrorState.EmailAlreadyConfirmed
                };
            }
            catch (Exception e)
            {
                Mvx.IoCProvider.Resolve<IMvxLog>().Log(MvxLogLevel.Error, () => @"SignUp: " + e.Message);
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    Error = StringRes.ServiceUnavailable,
                    ErrorState = ErrorState.CustomError
                };
            }
            return new ResponseWrapper<bool>
            {
                Result = true,
                ErrorState = ErrorState.Success
            };
        }

        /// <summary>
        /// refreshOnNotAuthorized limits the token-refresh retry to one level: the recursive call
        /// passes false, so at most two requests are made.
        /// </summary>
        public async Task<ResponseWrapper<PersonalInfo>> GetPersonalInfo(string email, CancellationToken token, bool refreshOnNotAuthorized = true)
        {
            // The session is rebuilt from the saved identity, so this needs a prior SignIn or
            // RefreshToken.
            var userForGettingInfo = new CognitoUser(email, AwsGamSettings.UserPoolWebClientId, UserPool, Provider)
            {
                SessionTokens = UserSettingsService.Instance.UserIdentity.GetCognitoUserSession
            };

            try
            {
                // Uses the session's access token; a rejected token raises NotAuthorizedException,
                // handled by the retry branch below.
                var userInfo = await userForGettingInfo.GetUserDetailsAsync();

                // Turns the list into a name-to-value lookup; a repeated attribute name would make
                // ToDictionary throw ArgumentException, which ends in the general catch.
                var attributesDictionary = userInfo.UserAttributes.ToDictionary(type => type.Name, type => type.Value);

                // First name, last name, language and country are indexed directly, so if one is
                // missing KeyNotFoundException goes to the general catch and the result is
                // ServiceUnavailable. Phone and active profile fall back to an empty string.
                // Subscription is false when absent, and text that Convert.ToBoolean cannot parse
                // throws FormatException into the same catch.
                var userModel = new PersonalInfo(
                userInfo.Username,
                email,
                attributesDictionary[EnumHelper.GetEnumMemberValue(CustomUserAttributes.FirstName)],
                attributesDictionary[EnumHelper.GetEnumMemberValue(CustomUserAttributes.LastName)],
                attributesDictionary[EnumHelper.GetEnumMemberValue(CustomUserAttributes.Language)],
                attributesDictionary[EnumHelper.GetEnumMemberValue(CustomUserAttributes.Country)],
                attributesDictionary.ContainsKey(EnumHelper.GetEnumMemberValue(CustomUserAttributes.Phone))
                    ? attributesDictionary[EnumHelper.GetEnumMemberValue(CustomUserAttributes.Phone)]
                    : string.Empty,
                attributesDictionary.ContainsKey(EnumHelper.GetEnumMemberValue(CustomUserAttributes.ActiveProfile))
                    ? attributesDictionary[EnumHelper.GetEnumMemberValue(CustomUserAttributes.ActiveProfile)]
                    : string.Empty,
                attributesDictionary.ContainsKey(EnumHelper.GetEnumMemberValue(CustomUserAttributes.Subscription)) &&
                Convert.ToBoolean(attributesDictionary[
                    EnumHelper.GetEnumMemberValue(CustomUserAttributes.Subscription)]));

                return new ResponseWrapper<PersonalInfo>()
                {
                    Result = userModel,
                    ErrorState = ErrorState.Success
                };
            }
            catch (NotAuthorizedException e)
            {
                // An expired or rejected access token triggers one refresh; on success the whole
                // call is repeated once with the newly saved session, and a retried call that is
                // still rejected returns the error below.
                if (refreshOnNotAuthorized && (await RefreshToken(token)).IsSuccess)
                {
                    return await GetPersonalInfo(email, token, false);
                }
                // Unlike the other failures, Error carries the service's exception message instead
                // of a StringRes text.
                return new ResponseWrapper<PersonalInfo>()
                {
                    Result = null,
                    Error = e.Message
                };
            }
            catch (Exception e)
            {
                // Any other failure, including a missing required attribute, is logged and returns
                // a null Result.
                Mvx.IoCProvider.Resolve<IMvxLog>().Log(MvxLogLevel.Error, () => @"GetPersonalInfo: " + e.Message);

                return new ResponseWrapper<PersonalInfo>()
                {
                    Result = null,
                    Error = StringRes.ServiceUnavailable
                };
            }
        }

        /// <summary>
        /// Swaps the saved refresh token for new access and id tokens, then saves them;
        /// GetPersonalInfo depends on this save before it retries.
        /// </summary>
        public async Task<ResponseWrapper<bool>> RefreshToken(CancellationToken token)
        {
            var user = new CognitoUser("", AwsGamSettings.UserPoolWebClientId, UserPool, Provider);

            try
            {
                // Rebuilds the session from the saved tokens; the expiry passed in is 30 days
                // after the saved Expires value.
                user.SessionTokens = new CognitoUserSession(
                    UserSettingsService.Instance.UserIdentity.IdToken,
                    UserSettingsService.Instance.UserIdentity.AccessToken,
                    UserSettingsService.Instance.UserIdentity.RefreshToken,
                    UserSettingsService.Instance.UserIdentity.TokenIssued,
                    UserSettingsService.Instance.UserIdentity.Expires.AddDays(30));

                // With REFRESH_TOKEN_AUTH Cognito checks the refresh token and returns new access
                // and id tokens without asking for the password.
                var authResponse = await user.StartWithRefreshTokenAuthAsync(new InitiateRefreshTokenAuthRequest()
                {
                    AuthFlowType = AuthFlowType.REFRESH_TOKEN_AUTH
                }).ConfigureAwait(false);

                // The email, KeepSignIn flag and refresh token are copied from the saved identity;
                // only the access token, id token, session id and times come from this refresh.
                var model = new AuthorizationInfo(
                    UserSettingsService.Instance.UserIdentity.Email,
                    authResponse.AuthenticationResult.AccessToken,
                    UserSettingsService.Instance.UserIdentity.RefreshToken,
                    authResponse.AuthenticationResult.IdToken,
                    UserSettingsService.Instance.UserIdentity.KeepSignIn,
                    authResponse.SessionID,
                    user.SessionTokens.ExpirationTime,
                    user.SessionTokens.IssuedTime);

                // Replaces the saved identity, so later reads of UserIdentity get the new access
                // token.
                UserSettingsService.Instance.SaveUserIdentity(model);
            }
            catch (Exception e)
            {
                // Every failure, including having no saved identity, gives false, and
                // GetPersonalInfo then returns the original not-authorized error.
                Mvx.IoCProvider.Resolve<IMvxLog>().Log(MvxLogLevel.Error, () => @"RefreshToken: " + e.Message);
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    Error = StringRes.ServiceUnavailable
                };
            }
            return new ResponseWrapper<bool>
            {
                Result = true,
                ErrorState = ErrorState.Success
            };
        }

        /// <summary>
        /// First step of a password reset: Cognito sends a code for the email, and
        /// ChangePasswordWithCode must then be called with that code.
        /// </summary>
        public async Task<ResponseWrapper<bool>> ResetPassword(string email, CancellationToken token)
        {
            try
            {
                await Provider.ForgotPasswordAsync(new ForgotPasswordRequest()
                {
                    ClientId = AwsGamSettings.UserPoolWebClientId,
                    Username = email
                }, token).ConfigureAwait(false);
            }
            catch (UserNotFoundException e)
            {
                // An unknown email gets its own message instead of ServiceUnavailable, and it is
                // logged.
                Mvx.IoCProvider.Resolve<IMvxLog>().Log(MvxLogLevel.Error, () => @"ResetPassword: " + e.Message);
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    Error = StringRes.UnableRecognizeInformationProvided
                };
            }
            catch (Exception e)
            {
                Mvx.IoCProvider.Resolve<IMvxLog>().Log(MvxLogLevel.Error, () => @"ResetPassword: " + e.Message);
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    Error = StringRes.ServiceUnavailable
                };
            }
            return new ResponseWrapper<bool>
            {
                Result = true,
                ErrorState = ErrorState.Success
            };
        }

        /// <summary>
        /// Second step of the reset: it completes the change with the code from ResetPassword, so
        /// it does not need a signed-in session.
        /// </summary>
        public async Task<ResponseWrapper<bool>> ChangePasswordWithCode(string email, string confirmationCode, string newPassword, CancellationToken token)
        {
            try
            {
                await Provider.ConfirmForgotPasswordAsync(new ConfirmForgotPasswordRequest()
                {
                    ClientId = AwsGamSettings.UserPoolWebClientId,
                    ConfirmationCode = confirmationCode,
                    Username = email,
                    Password = newPassword
                }, token).ConfigureAwait(false);
            }
            catch (ExpiredCodeException)
            {
                // The Error text is the generic ServiceUnavailable, so callers have to check
                // ErrorState.ExpiredCode to offer a new code.
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    Error = StringRes.ServiceUnavailable,
                    ErrorState = ErrorState.ExpiredCode
                };
            }
            catch (Exception e)
            {
                // Unlike most other methods, the generic failure here also sets
                // ErrorState.ServiceUnavailable.
                Mvx.IoCProvider.Resolve<IMvxLog>().Log(MvxLogLevel.Error, () => @"ChangePasswordWithCode: " + e.Message);
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    Error = StringRes.ServiceUnavailable,
                    ErrorState = ErrorState.ServiceUnavailable
                };
            }
            return new ResponseWrapper<bool>
            {
                Result = true,
                ErrorState = ErrorState.Success
            };
        }

        /// <summary>
        /// Needs a signed-in session, because the request is authorized with the saved access
        /// token, and this method never calls RefreshToken.
        /// </summary>
        public async Task<ResponseWrapper<bool>> ChangePasswordWithPassword(string currentPassword, string newPassword, CancellationToken token)
        {
            try
            {
                await Provider.ChangePasswordAsync(new ChangePasswordRequest()
                {
                    AccessToken = UserSettingsService.Instance.UserIdentity.AccessToken,
                    PreviousPassword = currentPassword,
                    ProposedPassword = newPassword
                }, token).ConfigureAwait(false);
            }
            catch (InvalidParameterException)
            {
                // A current password rejected as a parameter is reported as a validation error.
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    ErrorState = ErrorState.ValidationError,
                    Error = StringRes.CurrentPasswordIsInvalid
                };
            }
            catch (NotAuthorizedException)
            {
                // Cognito raises NotAuthorizedException both for a wrong current password and for
                // a rejected access token, so both show CurrentPasswordIsInvalid.
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    ErrorState = ErrorState.ValidationError,
                    Error = StringRes.CurrentPasswordIsInvalid
                };
            }
            catch (Exception e)
            {
                // Other failures are logged and shown as ServiceUnavailable with no ErrorState
                // set.
                Mvx.IoCProvider.Resolve<IMvxLog>().Log(MvxLogLevel.Error, () => @"ChangePasswordWithPassword: " + e.Message);
                return new ResponseWrapper<bool>
                {
                    Result = false,
                    Error = StringRes.ServiceUnavailable
                };
            }

            // Success sets ErrorState.Success; the saved tokens are left as they were.
            return new ResponseWrapper<bool>
            {
                Result = true,
                ErrorState = ErrorState.Success
            };
        }

        #endregion
    }
}

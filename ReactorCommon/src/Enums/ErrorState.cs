/*
 * Lists the error outcomes a call can report, most tagged with a LocalizedString attribute that
 * takes either CommonConsts.Empty or literal text, always with false as its second argument.
 */
using Reactor.Common.Infrastructure.Attributes;

namespace Reactor.Common.Enums
{
    /// <summary>
    /// Success is 0, so a default ErrorState reads as Success. EmailInUse, ReactorTurnedOff,
    /// ExpiredCode, UserNotConfirmed and RestrictedByCompany carry no LocalizedString, and only
    /// InvalidToken has literal text.
    /// </summary>
    public enum ErrorState
    {
        [LocalizedString(CommonConsts.Empty, false)]
        Success,
        [LocalizedString(CommonConsts.Empty, false)]
        ServiceUnavailable,
        [LocalizedString(CommonConsts.Empty, false)]
        InvalidCredential,
        [LocalizedString("Device token is invalid", false)]
        InvalidToken,
        /// <summary>
        /// Values are implicit and sequential, so inserting or reordering members shifts every
        /// later number; here EmailInUse is 4.
        /// </summary>
        EmailInUse,
        [LocalizedString(CommonConsts.Empty, false)]
        EmailNotConfirmed,
        [LocalizedString(CommonConsts.Empty, false)]
        EmailAlreadyConfirmed,
        [LocalizedString(CommonConsts.Empty, false)]
        UsernameInUse,
        [LocalizedString(CommonConsts.Empty, false)]
        NoInternet,
        [LocalizedString(CommonConsts.Empty, false)]
        NotFound,
        [LocalizedString(CommonConsts.Empty, false)]
        DataInvalid,
        [LocalizedString(CommonConsts.Empty, false)]
        CustomError,
        [LocalizedString(CommonConsts.Empty, false)]
        ValidationError,
        [LocalizedString(CommonConsts.Empty, false)]
        DownloadError,
        [LocalizedString(CommonConsts.Empty, false)]
        TokenCancel,
        [LocalizedString(CommonConsts.Empty, false)]
        PasswordChanged,
        [LocalizedString(CommonConsts.Empty, false)]
        InternalServerError,
        /// <summary>
        /// From here to the end no member has a LocalizedString attribute, ApiProblem included.
        /// </summary>
        ReactorTurnedOff,
        ExpiredCode,
        UserNotConfirmed,

        RestrictedByCompany,
        /// <summary>
        /// Last member, with value 21 counted from Success at 0.
        /// </summary>
        ApiProblem
    }
}

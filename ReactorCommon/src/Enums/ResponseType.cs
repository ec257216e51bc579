/*
 * Outcomes of an API call: Success, or a failure kind ranging from network and timeout faults to
 * token, signature and timestamp errors.
 */
namespace Reactor.Common.Enums
{
    public enum ResponseType
    {
        Success,
        ServiceUnavailable,
        TokenExpired,
        Custom,
        NoInternet,
        TokenCancel,
        PasswordChanged,
        InternalServerError,
        DataInvalid,
        InvalidToken,
        WrongTimestamp,
        Timeout,
        WrongSignature
    }
}

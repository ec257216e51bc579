/*
 * HTTP verbs an API call can use, passed to IApiWorker and IApiService.
 */
namespace Reactor.Common.Enums
{
    public enum RequestType
    {
        POST,
        GET,
        PUT,
        DELETE
    }
}

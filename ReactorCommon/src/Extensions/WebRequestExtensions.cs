using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.Extensions
{
    public static class WebRequestExtensions
    {
        /// <summary>
        /// Gets the response; cancelling the token aborts the request, which then fails with a
        /// WebException.
        /// </summary>
        public static async Task<WebResponse> GetResponseAsync(this WebRequest request, CancellationToken token)
        {
            using (token.Register(request.Abort))
            {
                return await request.GetResponseAsync();
            }
        }
    }
}

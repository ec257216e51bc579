/*
 * Sends HTTP requests through HttpWebRequest and turns each response into an
 * ApiResponseWithHeaders that carries the parsed body and the response headers. SendDataAsync
 * builds the request with CreateWebRequest, which applies the shared Headers dictionary. It then
 * writes the body for every method except GET and hands the request and a TaskCompletionSource to
 * GetResponse. GetResponse reads the response on a worker task and completes that source with raw
 * bytes, raw text or a JSON-deserialized object, depending on TResult; failures become exceptions
 * on the same source. Because the source is shared, whichever step completes it first decides what
 * the caller sees.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Reactor.Common;
using Reactor.Common.Enums;
using Reactor.Common.Extensions;

namespace Reactor.Common.Infrastructure
{
    public class ApiWorker : IApiWorker, IDisposable
    {

        #region Fields

        const string JSON_CONTENT_TYPE = @"application/json;charset=UTF-8";

        const string X_WWW_CONTENT_TYPE = @"application/x-www-form-urlencoded";

        const string ACCEPT_HTTP_HEADER = @"application/json";

        const int DEFAULT_TIMEOUT = 15000;
        const int TIMEOUT = 30000;

        WebClient _webClient = new WebClient();

        #endregion

        #region Constructor

        public ApiWorker()
        {
            this.Headers = new Dictionary<string, string>();
        }

        #endregion

        #region Props

        /// <summary>
        /// Shared by every request this instance creates, so a header set here stays in effect for
        /// later calls until it is removed.
        /// </summary>
        public Dictionary<string, string> Headers { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Passes through only a WebException that carries a server response and Newtonsoft
        /// serialization or reader errors. Anything else, including a WebException with no response
        /// such as a connection failure, is replaced by a new Exception with a fixed message, so
        /// the original message and stack trace are not passed on.
        /// </summary>
        Exception TryReadExceptionMessage(Exception exception)
        {
            if(exception is WebException wex && wex.Response != null)
                return wex;
            if(exception is JsonSerializationException jse)
                return jse;
            if(exception is JsonReaderException re)
                return re;
            return new Exception("service_erorr");

        }

        HttpWebRequest CreateWebRequest(string url, RequestType requestType)
        {
            var hwr = (HttpWebRequest)WebRequest.Create(url);
            hwr.ReadWriteTimeout = hwr.Timeout = DEFAULT_TIMEOUT;

            hwr.Method = requestType.ToLocalizedString();
            // A new CookieContainer per request means cookies received on one call are not sent on
            // the next.
            hwr.CookieContainer = new CookieContainer();
            hwr.KeepAlive = true;
            hwr.Accept = ACCEPT_HTTP_HEADER;
            // Gzip-compressed bodies are decompressed before GetResponse reads the stream.
            hwr.AutomaticDecompression = DecompressionMethods.GZip;

            if(hwr.Headers == null)
            {
                hwr.Headers = new WebHeaderCollection();
            }

            // Host, Content-Length and Content-Type are restricted headers that
            // WebHeaderCollection.Add rejects on an HttpWebRequest, so they are assigned through
            // the request's properties instead; key matching ignores case.
            foreach(var header in Headers)
            {
                if(header.Key.Equals("host", StringComparison.OrdinalIgnoreCase))
                {
                    hwr.Host = header.Value;
                }
                else if(header.Key.Equals("content-length", StringComparison.OrdinalIgnoreCase))
                {
                    // Throws FormatException for a non-numeric value; SendDataAsync later
                    // overwrites ContentLength with the real body size.
                    hwr.ContentLength = long.Parse(header.Value);
                }
                else if(header.Key.Equals("content-type", StringComparison.OrdinalIgnoreCase))
                {
                    hwr.ContentType = header.Value;
                }
                else
                {
                    hwr.Headers.Add(header.Key, header.Value);
                }
            }

            return hwr;
        }

        /// <summary>
        /// Buffers the whole stream in memory; it is used only for byte[] results.
        /// </summary>
        static byte[] ReadFully(Stream input)
        {
            using(MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The tcs passed in may already hold an exception from writing the body; TrySetResult then
        /// has no effect, and the awaited task still faults with that error.
        /// </summary>
        async Task<ApiResponseWithHeaders<TResult>> GetResponse<TResult>(HttpWebRequest request, TaskCompletionSource<ApiResponseWithHeaders<TResult>> tcs, CancellationToken token)
        {
            await Task.Run(async () =>
            {
                try
                {
                    // Waits for the response through TimeoutAfter with TIMEOUT (30 000 ms). The
                    // 'as' cast yields null for a response that is not an HttpWebResponse, and
                    // that null leads to cancellation below.
                    using(var response = await request.GetResponseAsync(token).TimeoutAfter(TimeSpan.FromMilliseconds(TIMEOUT)) as HttpWebResponse)
                    {
                        if(response != null)
                        {
                            var dictionaryHeaders = new Dictionary<string, string>();
                            // Each header name is copied with its value string into a plain
                            // dictionary that is returned with the result.
                            foreach(var header in response.Headers.AllKeys)
                            {
                                dictionaryHeaders[header] = response.Headers[header];
                            }

                            using(Stream stream = response.GetResponseStream())
                            {
                                // When TResult is byte[], text decoding is skipped and the raw
                                // body is returned unchanged.
                                if(typeof(TResult) == typeof(byte[]))
                                {
                                    var bytes = ReadFully(stream);
                                    tcs.TrySetResult(new ApiResponseWithHeaders<TResult>((TResult)(object)bytes) { ResponseHeaders = dictionaryHeaders });
                                    return;
                                }

                                using(StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                                {
                                    var data = reader.ReadToEnd();

                                    // Any body containing this marker, even in a 200 response,
                                    // fails the call with a WebException whose message is the
                                    // whole body; that WebException has no Response.
                                    if(data.Contains("ExpiredSSOSessionException"))
                                    {
                                        tcs.TrySetException(new WebException(data));
                                        return;
                                    }

                                    if(!string.IsNullOrEmpty(data))
                                    {
                                        // For string or object, the body is returned as text
                                        // without JSON parsing; every other type is deserialized.
                                        if(typeof(TResult) == typeof(string) || typeof(TResult) == typeof(object))
                                        {
                                            tcs.TrySetResult(new ApiResponseWithHeaders<TResult>((TResult)(object)data) { ResponseHeaders = dictionaryHeaders });
                                            return;
                                        }

                                        // DateTimeZoneHandling.Local converts parsed dates to
                                        // device local time, e.g. 12:00Z reads as 14:00 on a UTC+2
                                        // device.
                                        var settings = new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Local };

                                        var result = JsonConvert.DeserializeObject<TResult>(data, settings);

                                        tcs.TrySetResult(new ApiResponseWithHeaders<TResult>(result) { ResponseHeaders = dictionaryHeaders });
                                    }
                                    else
                                    {
                                        // An empty body counts as success only for status 200 to
                                        // 299 (Ambiguous is 300), returning default(TResult), e.g.
                                        // null for a class or 0 for int.
                                        if(response.StatusCode >= HttpStatusCode.OK && response.StatusCode < HttpStatusCode.Ambiguous)
                                        {
                                            tcs.SetResult(new ApiResponseWithHeaders<TResult>(default(TResult)) { ResponseHeaders = dictionaryHeaders });
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Completing as canceled makes the awaiting caller receive a
                            // TaskCanceledException.
                            tcs.SetCanceled();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("WORKER ERRROR {0}", ex.Message);
                    // The request is aborted before the error is translated by
                    // TryReadExceptionMessage and stored.
                    request.Abort();
                    tcs.TrySetException(TryReadExceptionMessage(ex));
                }
            });
            return await tcs.Task;
        }

        /// <summary>
        /// The JSON string is encoded as UTF-8 and its byte count becomes Content-Length, e.g. "{}"
        /// gives 2. A null json throws ArgumentNullException from GetBytes before any request is
        /// sent.
        /// </summary>
        public async Task<ApiResponseWithHeaders<T>> SendDataAsync<T>(string url, string json, RequestType requestType, System.Threading.CancellationToken token, bool ascii = true)
        {
            HttpWebRequest request = CreateWebRequest(url, requestType);

            var bodyBytes = Encoding.UTF8.GetBytes(json);

            request.ContentLength = bodyBytes.Length;

            var tcs = new TaskCompletionSource<ApiResponseWithHeaders<T>>();

            try
            {
                if(requestType != RequestType.GET)
                {
                    await request.GetRequestStream().WriteAsync(bodyBytes, 0, bodyBytes.Length);
                }
            }
            catch(Exception ex)
            {
                // A write failure is stored in tcs rather than thrown, and the response is still
                // requested; since tcs is already faulted, the caller receives this error.
                tcs.TrySetException(ex);
                Console.WriteLine("API ERROR {0}", ex.Message);
            }

            return await GetResponse<T>(request, tcs, token);
        }

        public void Dispose()
        {
            // Disposes only the WebClient field; requests are created per call and are not held by
            // the instance.
            _webClient?.Dispose();
        }

        #endregion
    }
}

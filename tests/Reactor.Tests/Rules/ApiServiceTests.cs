/*
 * Tests ApiService.CallApi against ScriptedServer, a local HttpListener. The server answers with
 * scripted statuses and records each Authorization header, so a test can count requests and see
 * the token each one carried. The theory maps 404, 500 and 400 to response types and shows that
 * only 400 is retried. The token test runs a full AppSession so that a 401 can be refreshed
 * against the fake cloud. It then empties the cloud's sessions so that the next refresh fails.
 * SetUpIoC adds the services ApiService resolves to the shared MvvmCross container; the signer
 * tests call it too.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Galbenix.Reactor.CrossApp.Services;
using MvvmCross;
using MvvmCross.IoC;
using Reactor.AndroidHost.Services;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Services;
using Reactor.Tests.Jobs;
using Xamarin.Essentials;
using Xunit;

namespace Reactor.Tests.Rules
{
    /// <summary>
    /// How a backend call's HTTP status becomes the app's response type, and when it is sent again.
    /// </summary>
    public class ApiServiceTests
    {
        /// <summary>
        /// A lone 400 repeats on every retry, so the result is three requests in all and then
        /// ServiceUnavailable.
        /// </summary>
        [Theory]
        [InlineData(404, ResponseType.Custom, 1)]
        [InlineData(500, ResponseType.InternalServerError, 1)]
        [InlineData(400, ResponseType.ServiceUnavailable, 3)]
        public async Task Status_maps_to_a_response_type_and_only_bad_request_is_retried(int status, ResponseType expected, int requests)
        {
            SetUpIoC();
            using var server = new ScriptedServer(status);
            using var api = new ApiService(new ApiWorker());

            var result = await api.CallApi<string>(server.Url, RequestType.GET, string.Empty, CancellationToken.None);

            Assert.Equal(expected, result.ResponseStatus.ResponseType);
            // The server records one header per request it receives, so this is the number of
            // requests sent.
            Assert.Equal(requests, server.Authorizations.Count);
        }

        [Fact]
        public async Task Expired_token_is_refreshed_and_sent_once_more_or_reported_as_password_changed()
        {
            await using var app = await AppSession.StartAsync();
            app.SignIn();
            string before = UserSettingsService.Instance.UserIdentity.AuthorizationToken;
            // The first request gets 401 and the retry gets 200.
            using var server = new ScriptedServer(401, 200);
            using var api = new ApiService(new ApiWorker());
            // Starts from the signed-in user's token, which the refresh later replaces.
            api.Headers["Authorization"] = before;

            var result = await api.CallApi<string>(server.Url, RequestType.GET, string.Empty, CancellationToken.None);

            string after = UserSettingsService.Instance.UserIdentity.AuthorizationToken;
            Assert.Equal(ResponseType.Success, result.ResponseStatus.ResponseType);
            // The refresh stored a new token in the user identity.
            Assert.NotEqual(before, after);
            Assert.Equal(2, server.Authorizations.Count);
            // The rejected request carried the old token, and the retry carried the new one.
            Assert.Contains(before, server.Authorizations[0]);
            Assert.Contains(after, server.Authorizations[1]);

            // The fake cloud works on its state under this lock while it serves requests.
            lock (app.Cloud.State.Sync)
            {
                // With no sessions left, the cloud refuses the refresh.
                app.Cloud.State.Sessions.Clear();
            }

            using var refused = new ScriptedServer(401);
            result = await api.CallApi<string>(refused.Url, RequestType.GET, string.Empty, CancellationToken.None);
            Assert.Equal(ResponseType.PasswordChanged, result.ResponseStatus.ResponseType);
            // When the refresh fails, the call is not sent again.
            Assert.Single(refused.Authorizations);
        }

        /// <summary>
        /// What ApiService needs from IoC, registered as the app's start does (the clock service
        /// is internal to the app). Added to the current container, not a new one: timers of apps
        /// started by earlier tests still tick and resolve their services there.
        /// </summary>
        internal static void SetUpIoC()
        {
            IMvxIoCProvider ioc = Mvx.IoCProvider;
            ioc.RegisterSingleton<IAnalytics>(new ConsoleAnalytics());
            ioc.RegisterType<IHashAlorightm, HashAlorightm>();
            // The clock service type is not public, so it is looked up by name. The true argument
            // lets Activator use a non-public constructor, and the instance is registered under
            // the type's first interface.
            Type realTime = typeof(ApiService).Assembly.GetType("Reactor.Common.Services.RealTimeService");
            ioc.RegisterSingleton(realTime.GetInterfaces()[0], Activator.CreateInstance(realTime, true));
            // Reports internet access through Connectivity for the calls that follow.
            Connectivity.SetNetworkAccess(NetworkAccess.Internet);
        }

        /// <summary>
        /// Answers each request with the next scripted status (the last one repeats) and records
        /// its Authorization header.
        /// </summary>
        private sealed class ScriptedServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly Queue<int> _statuses;

            public ScriptedServer(params int[] statuses)
            {
                // Binding to port 0 makes the OS choose a free port. The probe is stopped so that
                // HttpListener can take that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                _statuses = new Queue<int>(statuses);
                // An HttpListener prefix must end with "/".
                _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                _listener.Start();
                Url = "http://127.0.0.1:" + port + "/data";
                // The serve loop runs on the thread pool and is not awaited. Dispose is what ends
                // it.
                Task.Run(Serve);
            }

            public string Url { get; }

            public List<string> Authorizations { get; } = new List<string>();

            public void Dispose()
            {
                // Closing the listener makes the pending GetContextAsync throw, and the catch
                // below leaves the loop.
                _listener.Close();
            }

            private async Task Serve()
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await _listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    Authorizations.Add(context.Request.Headers["Authorization"]);
                    // With statuses 401, 200: the first request dequeues 401, leaving one entry.
                    // From then on, 200 is peeked for every request.
                    context.Response.StatusCode = _statuses.Count > 1 ? _statuses.Dequeue() : _statuses.Peek();
                    // The body is a JSON string literal, so CallApi<string> gets a value it can
                    // read.
                    byte[] body = Encoding.UTF8.GetBytes("\"answer\"");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
        }
    }
}

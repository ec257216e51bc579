// Stand-in for the Reactor cloud backend, its OAuth token endpoint and Cognito (not served here): the web host.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ReactorCloud
{
    /// <summary>
    /// The cloud stand-in on one URL: start it, read <see cref="State"/>, stop it.
    /// </summary>
    public sealed class CloudServer : IAsyncDisposable
    {
        private readonly WebApplication _app;

        private CloudServer(WebApplication app, CloudState state)
        {
            _app = app;
            State = state;
        }

        /// <summary>The address it listens on (the real port when started on port 0).</summary>
        public string Url { get; private set; }

        public CloudState State { get; }

        /// <summary>Starts listening on <paramref name="url"/> with the state read from the seed file (default: seed.json beside the program).</summary>
        public static async Task<CloudServer> StartAsync(string url, string seedPath = null)
        {
            var state = CloudState.Load(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var server = new CloudServer(builder.Build(), state);
            server.MapRoutes();
            await server._app.StartAsync();
            var addresses = server._app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>();
            server.Url = addresses?.Addresses.FirstOrDefault() ?? url;
            return server;
        }

        public Task StopAsync()
        {
            return _app.StopAsync();
        }

        /// <summary>Completes when the host is told to stop (Ctrl+C, SIGTERM).</summary>
        public Task WaitForShutdownAsync()
        {
            return _app.WaitForShutdownAsync();
        }

        public async ValueTask DisposeAsync()
        {
            await _app.DisposeAsync();
        }

        /// <summary>A JSON answer (200 unless told).</summary>
        internal static IResult Json(object value, int status = 200)
        {
            return Results.Text(JsonConvert.SerializeObject(value), "application/json", null, status);
        }

        /// <summary>A body member read case-insensitively (null when absent).</summary>
        internal static JToken Get(JObject body, string name)
        {
            return body?.GetValue(name, StringComparison.OrdinalIgnoreCase);
        }

        internal static string Text(JObject body, string name)
        {
            var value = Get(body, name);
            return value == null || value.Type == JTokenType.Null ? null : value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None);
        }

        private void MapRoutes()
        {
            CognitoEndpoints.Map(this);
            UserEndpoints.Map(this);
            ReactorEndpoints.Map(this);
            DeviceEndpoints.Map(this);
            ReportEndpoints.Map(this);
        }

        /// <summary>Serves <paramref name="method"/> <paramref name="pattern"/>: reads the JSON body, then runs the handler under the state lock.</summary>
        internal void Route(string method, string pattern, Func<HttpContext, JObject, IResult> handler)
        {
            _app.MapMethods(pattern, new[] { method }, (RequestDelegate)(async http =>
            {
                string text;
                using (var reader = new StreamReader(http.Request.Body))
                {
                    text = await reader.ReadToEndAsync();
                }

                http.Items["body"] = text;
                IResult result;
                lock (State.Sync)
                {
                    result = handler(http, Parse(text));
                }

                await result.ExecuteAsync(http);
            }));
        }

        private static JObject Parse(string text)
        {
            try
            {
                using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                {
                    return JToken.ReadFrom(reader) as JObject;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}

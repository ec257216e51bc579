// Stand-in for the Reactor cloud backend, its OAuth token endpoint and Cognito (not served here): the console entry.
using System;
using System.Threading.Tasks;

namespace ReactorCloud
{
    /// <summary>
    /// Runs the cloud stand-in until Ctrl+C: `ReactorCloud [--urls] http://127.0.0.1:5080 [--seed seed.json]`.
    /// </summary>
    public static class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        public static async Task Main(string[] args)
        {
            var url = DefaultUrl;
            string seed = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seed" && i + 1 < args.Length)
                {
                    seed = args[++i];
                }
                else if (args[i] == "--urls" && i + 1 < args.Length)
                {
                    url = args[++i];
                }
                else if (!args[i].StartsWith("--", StringComparison.Ordinal))
                {
                    url = args[i];
                }
            }

            var server = await CloudServer.StartAsync(url, seed);
            Console.WriteLine("ReactorCloud listening on " + server.Url);
            await server.WaitForShutdownAsync();
            await server.DisposeAsync();
        }
    }
}

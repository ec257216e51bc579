// Stand-in for the phone's launcher: starts the shared app on the console and reads typed lines.
using System;

namespace Reactor.AndroidHost
{
    /// <summary>
    /// Usage: [--data &lt;folder&gt;] [deep-link URL], then one host line per input line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataFolder = "./reactor-data";
            string deepLink = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    dataFolder = args[++i];
                }
                else
                {
                    deepLink = args[i];
                }
            }

            var host = new HostApp();
            host.Start(dataFolder, deepLink);

            string line;
            while ((line = Console.ReadLine()) != null && host.Execute(line))
            {
            }

            return 0;
        }
    }
}

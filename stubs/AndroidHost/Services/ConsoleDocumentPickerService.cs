// Stand-in for the Android DocumentPickerService (opens a downloaded report): prints the file path.
using System;
using System.Collections.Concurrent;
using Reactor.Common.Interfaces;

namespace Reactor.AndroidHost.Services
{
    /// <summary>
    /// Prints each document the app opens and keeps its path.
    /// </summary>
    public class ConsoleDocumentPickerService : IDocumentPickerService
    {
        /// <summary>
        /// Paths of the documents opened so far, oldest first.
        /// </summary>
        public static ConcurrentQueue<string> Opened { get; } = new ConcurrentQueue<string>();

        public void ShowAsync(string filePath)
        {
            Opened.Enqueue(filePath);
            Console.WriteLine("[document] " + filePath);
        }
    }
}

/*
 * A named group of leaderboard rows. Each inner list of strings becomes one LeaderBoardEntry, in
 * the same order.
 */
using System.Collections.Generic;

namespace Reactor.Common.Models.Reactor
{
    public class LeaderBoardEntryHeader
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so Add can be called on the list
        /// straight away.
        /// </summary>
        public List<LeaderBoardEntry> Entries { get; set; } = new List<LeaderBoardEntry>();

        public LeaderBoardEntryHeader(string name, IList<IList<string>> values)
        {
            Name = name;

            foreach (var entry in values)
            {
                Entries.Add(new LeaderBoardEntry(entry));
            }
        }
        public string Name { get; set; }

    }
}

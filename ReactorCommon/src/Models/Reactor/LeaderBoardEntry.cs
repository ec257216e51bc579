/*
 * One leaderboard row built from a list of strings read by position: place, reactor name, then
 * additional info.
 */
using System.Collections.Generic;

namespace Reactor.Common.Models.Reactor
{
    public class LeaderBoardEntry
    {
        public string Place { get; set; }
        public string ReactorName { get; set; }
        public string AdditionalInfo { get; set; }
        
        public LeaderBoardEntry(IList<string> values)
        {
            // With fewer than three values, all three properties stay null. Values past the third
            // are ignored.
            if (values.Count < 3)
            {
                return;
            }
            Place = values[0];
            ReactorName = values[1];
            AdditionalInfo = values[2];
        }
    }
}

/*
 * One leaderboard row holding place, reactor name and extra info as plain strings.
 */
namespace Reactor.Common.ViewModels.LeaderBoard
{
    public class LeaderBoardEntryViewModel: LeaderBoardBaseViewModel
    {
        public LeaderBoardEntryViewModel(string place, string reactorName, string additionalInfo)
        {
            Place = place;
            ReactorName = reactorName;
            AdditionalInfo = additionalInfo;
        }

        public string Place { get; set; }

        public string ReactorName { get; set; }

        public string AdditionalInfo { get; set; }

        /// <summary>
        /// Plain concatenation with no separator: Place "1." and ReactorName "Alpha" give
        /// "1.Alpha". A null part counts as empty.
        /// </summary>
        public string NameWithPlace => Place + ReactorName;
    }
}

/*
 * Heading row that carries only a board name and precedes that board's entries.
 */
namespace Reactor.Common.ViewModels.LeaderBoard
{
    public class LeaderBoardHeaderViewModel : LeaderBoardBaseViewModel
    {
        public LeaderBoardHeaderViewModel(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}

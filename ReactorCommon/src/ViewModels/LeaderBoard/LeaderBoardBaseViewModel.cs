/*
 * Empty abstract base that lets header rows and entry rows share one list.
 */
namespace Reactor.Common.ViewModels.LeaderBoard
{
    public abstract class LeaderBoardBaseViewModel
    {
        protected LeaderBoardBaseViewModel()
        {
        }
    }
}

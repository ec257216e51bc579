/*
 * Callback for swiped RecyclerView items, giving direction and position.
 */
using AndroidX.RecyclerView.Widget;

namespace Reactor.Droid.Interfaces
{
    public interface IRecyclerItemTouchHelperListener
    {
        void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction, int position);
    }
}

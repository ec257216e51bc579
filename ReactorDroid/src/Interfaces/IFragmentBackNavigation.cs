/*
 * Fragment views that handle the back button asynchronously.
 */
using System.Threading.Tasks;
using MvvmCross.Platforms.Android.Views;

namespace Reactor.Droid.Interfaces
{
    public interface IFragmentBackNavigation: IMvxFragmentView
    {
        Task<bool> OnBackPressed();
    }
}

// Stand-in for MvvmCross (not served here): view model contract and lifecycle.
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// A view model. Navigation calls Start, Prepare and Initialize; the presenter calls the
    /// View* lifecycle methods as its screen is shown, covered and closed.
    /// </summary>
    public interface IMvxViewModel
    {
        void ViewCreated();

        void ViewAppearing();

        void ViewAppeared();

        void ViewDisappearing();

        void ViewDisappeared();

        void ViewDestroy(bool viewFinishing = true);

        void Start();

        void Prepare();

        Task Initialize();
    }
}

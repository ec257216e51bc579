// Stand-in for MvvmCross (not served here): the platform's screen presenter contract.
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    /// <summary>
    /// Shows and closes the screens of view models; the platform (host) implements it, registers it
    /// in IoC and calls the view models' View* lifecycle methods itself.
    /// </summary>
    public interface IMvxViewPresenter
    {
        Task<bool> Show(IMvxViewModel viewModel);

        Task<bool> Close(IMvxViewModel viewModel);

        Task<bool> ChangePresentation(MvxPresentationHint hint);
    }
}

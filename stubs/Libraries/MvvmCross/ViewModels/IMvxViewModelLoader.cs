// Stand-in for MvvmCross (not served here): view model loader contract.
namespace MvvmCross.ViewModels
{
    /// <summary>Builds view models (e.g. tabs) outside navigation.</summary>
    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
    }
}

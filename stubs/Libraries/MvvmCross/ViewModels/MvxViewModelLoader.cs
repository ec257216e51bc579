// Stand-in for MvvmCross (not served here): builds a view model and runs its start-up lifecycle.
namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Builds the view model with constructor injection, then calls Start, Prepare and Initialize
    /// (not awaited).
    /// </summary>
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.Resolve(request.ViewModelType);
            viewModel.Start();
            viewModel.Prepare();
            _ = viewModel.Initialize();
            return viewModel;
        }
    }
}

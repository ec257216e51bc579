// Stand-in for MvvmCross (not served here): typed request to load a view model.
namespace MvvmCross.ViewModels
{
    /// <summary>Request for a view model of type <typeparamref name="TViewModel"/>.</summary>
    public class MvxViewModelRequest<TViewModel> : MvxViewModelRequest where TViewModel : IMvxViewModel
    {
        public MvxViewModelRequest()
            : base(typeof(TViewModel))
        {
        }
    }
}

// Stand-in for MvvmCross (not served here): view model that returns a result when closed.
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>A view model whose closing completes <see cref="CloseCompletionSource"/> with its result.</summary>
    public interface IMvxViewModelResult<TResult> : IMvxViewModel
    {
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }
}

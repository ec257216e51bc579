// Stand-in for MvvmCross (not served here): view model base class returning a result.
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// View model that returns a result; destroying its finishing view without a result cancels the
    /// pending result (the caller then gets the default value).
    /// </summary>
    public abstract class MvxViewModelResult<TResult> : MvxViewModel, IMvxViewModelResult<TResult>
    {
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (viewFinishing)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }
    }
}

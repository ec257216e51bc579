/*
 * Base for view models that return a result. When the view is destroyed for good while a close is
 * still pending, the completion is cancelled.
 */
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace Reactor.Common.ViewModels.Base
{
    public abstract class BaseViewModelNewResult<TResult> : BaseViewModelNew, IMvxViewModelResult<TResult>
    {
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Runs only when the view is finishing and the task is still pending; a caller
            // awaiting the result then sees cancellation.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource?.TrySetCanceled();

            base.ViewDestroy(viewFinishing);
        }
    }
}

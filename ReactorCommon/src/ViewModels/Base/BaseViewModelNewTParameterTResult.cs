/*
 * Combines a typed Prepare with the result-cancellation handling of BaseViewModelNewResult.
 */
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Reactor.Common.ViewModels.Base
{
    public abstract class BaseViewModelNew<TParameter, TResult> : BaseViewModelNewResult<TResult>, IMvxViewModel<TParameter, TResult>
    {
        public abstract void Prepare(TParameter parameter);
    }
}

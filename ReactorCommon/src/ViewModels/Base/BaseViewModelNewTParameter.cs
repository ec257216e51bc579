/*
 * Requires subclasses to implement Prepare for a typed navigation parameter.
 */
using MvvmCross.ViewModels;

namespace Reactor.Common.ViewModels.Base
{
    public abstract class BaseViewModelNew<TParameter> : BaseViewModelNew, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }
}

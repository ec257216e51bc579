// Stand-in for MvvmCross (not served here): view model base class with a parameter and a result.
namespace MvvmCross.ViewModels
{
    /// <summary>View model prepared with a parameter that returns a result.</summary>
    public abstract class MvxViewModel<TParameter, TResult> : MvxViewModelResult<TResult>, IMvxViewModel<TParameter, TResult>
    {
        public abstract void Prepare(TParameter parameter);
    }
}

// Stand-in for MvvmCross (not served here): view model with a parameter and a result.
namespace MvvmCross.ViewModels
{
    /// <summary>A view model that takes a parameter and returns a result.</summary>
    public interface IMvxViewModel<TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult>
    {
    }
}

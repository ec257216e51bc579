// Stand-in for MvvmCross (not served here): view model that takes a navigation parameter.
namespace MvvmCross.ViewModels
{
    /// <summary>A view model prepared with a parameter when navigated to.</summary>
    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }
}

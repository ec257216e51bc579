// Stand-in for MvvmCross (not served here): base class of presentation hints.
namespace MvvmCross.ViewModels
{
    /// <summary>A request to the presenter to change what is shown (e.g. pop back to a screen).</summary>
    public abstract class MvxPresentationHint
    {
    }
}

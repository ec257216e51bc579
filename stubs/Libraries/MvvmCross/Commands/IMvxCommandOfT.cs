// Stand-in for MvvmCross (not served here): typed command contract.
namespace MvvmCross.Commands
{
    /// <summary>A bindable command taking a typed parameter.</summary>
    public interface IMvxCommand<T> : IMvxCommand
    {
        bool CanExecute(T parameter);
    }
}

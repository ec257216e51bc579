// Stand-in for MvvmCross (not served here): command contract.
using System.Windows.Input;

namespace MvvmCross.Commands
{
    /// <summary>A bindable command.</summary>
    public interface IMvxCommand : ICommand
    {
    }
}

// Stand-in for MvvmCross (not served here): asynchronous command contract.
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    /// <summary>A command whose execution can be awaited.</summary>
    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }
}

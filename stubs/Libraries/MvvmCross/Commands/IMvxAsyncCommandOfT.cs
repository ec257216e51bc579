// Stand-in for MvvmCross (not served here): typed asynchronous command contract.
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    /// <summary>A command taking a typed parameter whose execution can be awaited.</summary>
    public interface IMvxAsyncCommand<T> : IMvxCommand<T>, IMvxAsyncCommand
    {
        Task ExecuteAsync(T parameter);
    }
}

// Stand-in for MvvmCross (not served here): command that runs an asynchronous function.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    /// <summary>Command that runs its asynchronous function; it can always execute.</summary>
    public class MvxAsyncCommand : IMvxAsyncCommand
    {
        private readonly Func<Task> _execute;

        public MvxAsyncCommand(Func<Task> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        public Task ExecuteAsync(object parameter = null)
        {
            return _execute();
        }
    }
}

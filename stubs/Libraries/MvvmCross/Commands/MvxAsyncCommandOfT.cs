// Stand-in for MvvmCross (not served here): command that runs an asynchronous function with a parameter.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    /// <summary>Command that runs its asynchronous function with the parameter; it can always execute.</summary>
    public class MvxAsyncCommand<T> : IMvxAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;

        public MvxAsyncCommand(Func<T, Task> execute)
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

        public bool CanExecute(T parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            await ((IMvxAsyncCommand)this).ExecuteAsync(parameter);
        }

        Task IMvxAsyncCommand.ExecuteAsync(object parameter)
        {
            return _execute(parameter == null ? default(T) : (T)parameter);
        }

        public Task ExecuteAsync(T parameter)
        {
            return _execute(parameter);
        }
    }
}

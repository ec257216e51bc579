// Stand-in for MvvmCross (not served here): command that runs an action with a parameter.
using System;

namespace MvvmCross.Commands
{
    /// <summary>Command that runs its action with the (cast) parameter; it can always execute.</summary>
    public class MvxCommand<T> : IMvxCommand<T>
    {
        private readonly Action<T> _execute;

        public MvxCommand(Action<T> execute)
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

        public void Execute(object parameter)
        {
            _execute(parameter == null ? default(T) : (T)parameter);
        }
    }
}

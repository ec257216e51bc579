// Stand-in for MvvmCross (not served here): command that runs an action.
using System;

namespace MvvmCross.Commands
{
    /// <summary>Command that runs its action; it can always execute.</summary>
    public class MvxCommand : IMvxCommand
    {
        private readonly Action _execute;

        public MvxCommand(Action execute)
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

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}

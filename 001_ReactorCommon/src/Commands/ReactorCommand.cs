using System;
using MvvmCross.Commands;

namespace Reactor.Common.Commands
{
    /// <summary>
    /// Command that runs its action on every execute; it can always execute.
    /// </summary>
    public class ReactorCommand : IMvxCommand
    {
        private readonly Action _execute;

        public ReactorCommand(Action execute)
        {
            _execute = execute;
        }

        // CanExecute never changes, so no handler is kept.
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

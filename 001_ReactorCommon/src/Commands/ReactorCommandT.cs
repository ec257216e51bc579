using System;
using System.Windows.Input;

namespace Reactor.Common.Commands
{
    /// <summary>
    /// Command that passes its parameter, cast to <typeparamref name="T"/>, to its action; it can always execute.
    /// </summary>
    public class ReactorCommandT<T> : ICommand
    {
        private readonly Action<T> _execute;

        public ReactorCommandT(Action<T> execute)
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
            _execute((T)parameter);
        }
    }
}

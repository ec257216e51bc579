/*
 * Wraps an action in a command with an optional title, so an action sheet can bind each item's
 * button to its own action.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Reactor.Common.ViewModels
{
    public class BaseItemActionSheetViewModel : MvxNotifyPropertyChanged
    {
        private readonly Action _action;
        private MvxCommand _doActionCommand;
        /// <summary>
        /// Created on first access from the action passed to the constructor.
        /// </summary>
        public IMvxCommand DoActionCommand => _doActionCommand ?? (_doActionCommand = new MvxCommand(_action));

        public BaseItemActionSheetViewModel(Action action)
        {
            _action = action;
        }

        public BaseItemActionSheetViewModel(Action action, string title) : this(action)
        {
            Title = title;
        }

        public virtual string Title { get; }
    }
}

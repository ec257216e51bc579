/*
 * Maps each ErrorState reported by a screen to an InvalidResponseHandlingType that drives an error
 * view, and exposes a TryAgainCommand that runs the supplied retry action. When built with a
 * maximum try count, that many consecutive DataInvalid states are absorbed before the invalid-data
 * view is shown.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;

namespace Reactor.Common.Infrastructure
{
    public class InvalidResponseHandling : MvxNotifyPropertyChanged
    {
        InvalidResponseHandlingType _invalidResponseType;

        MvxCommand _tryAgainCommand;
        readonly Func<Task> _tryAgainAction;
        readonly int? _invalidDataMaxTryCount = null;

        int _tryCount = 0;

        public InvalidResponseHandling(Func<Task> tryAgainAction)
        {
            _tryAgainAction = tryAgainAction;
        }

        public InvalidResponseHandling(Func<Task> tryAgainAction, int invalidDataMaxTryCount) : this(tryAgainAction)
        {
            _invalidDataMaxTryCount = invalidDataMaxTryCount;
        }

        public bool ShowInvalidResponseView => InvalidResponseType != InvalidResponseHandlingType.None;

        public IMvxCommand TryAgainCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                return _tryAgainCommand ?? (_tryAgainCommand = new MvxCommand(async () => await _tryAgainAction()));
            }
        }

        public InvalidResponseHandlingType InvalidResponseType
        {
            get => _invalidResponseType;
            set
            {
                SetProperty(ref _invalidResponseType, value);
                // ShowInvalidResponseView is computed from this value, so its change is raised by
                // hand to update bindings.
                RaisePropertyChanged(() => ShowInvalidResponseView);
            }
        }

        public void HandleResponseErrorState(ErrorState errorState, bool ignoreDoTry = false)
        {
            // With ignoreDoTry, the counter is skipped entirely: it is neither incremented nor
            // reset.
            if(!ignoreDoTry && CheckInvalidDataTryCount(errorState))
            {
                return;
            }

            if(errorState == ErrorState.DataInvalid)
            {
                InvalidResponseType = InvalidResponseHandlingType.InvalidData;
                return;
            }

            if(errorState == ErrorState.NoInternet)
            {
                InvalidResponseType = InvalidResponseHandlingType.NoInternet;
                return;
            }

            // Error states other than these three leave the current view type unchanged.
            if(errorState == ErrorState.Success)
            {
                InvalidResponseType = InvalidResponseHandlingType.None;
            }
        }

        bool CheckInvalidDataTryCount(ErrorState errorState)
        {
            // With a maximum of 2, the first two consecutive DataInvalid states return true and
            // change nothing. The third falls through, resets the count to 0 and shows
            // InvalidData. Any other state also resets the count, and without a maximum nothing is
            // absorbed.
            if(_invalidDataMaxTryCount != null && errorState == ErrorState.DataInvalid && _tryCount < _invalidDataMaxTryCount.Value)
            {
                _tryCount++;
                return true;
            }
            _tryCount = 0;
            return false;
        }
    }
}

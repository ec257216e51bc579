/*
 * Loads every reactor from the local database and asks the device manager for leaderboards for
 * them. On success, the returned boards are flattened into LeaderBoards; any other error state
 * shows a matching dialog instead. The token source of the running load is kept in a field so that
 * ViewDisappearing can cancel the request. Initialize and UpdateLeaderBoardCommand both start the
 * same load, and the invalid-response handler is given a callback that reruns Initialize.
 */
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels.LeaderBoard
{
    public class LeaderBoardViewModel : BaseViewModel, IInvalidResponseHandling
    {
        private readonly IDeviceDataManager _deviceManager;
        private readonly IDialogService _dialogService;
        private IMvxCommand _updateLeaderBoardCommand;
        public LeaderBoardViewModel(IDeviceDataManager deviceDataManager, IDialogService dialogService)
        {
            PageTitle = StringRes.LeaderBoard;
            _deviceManager = deviceDataManager;
            _dialogService = dialogService;
            // The callback re-enters Initialize, so it triggers a fresh leaderboard load.
            InvalidResponseHandling = new InvalidResponseHandling(async () => { await Initialize(); }, 10);
        }

        private List<LeaderBoardBaseViewModel> _leaderBoards;

        public List<LeaderBoardBaseViewModel> LeaderBoards
        {
            get => _leaderBoards;
            set => SetProperty(ref _leaderBoards, value);
        }

        /// <summary>
        /// The command is created on first access and then reused; it awaits the whole load.
        /// </summary>
        public IMvxCommand UpdateLeaderBoardCommand => _updateLeaderBoardCommand ?? (_updateLeaderBoardCommand = new MvxAsyncCommand(async () =>
        {
            await UpdateLeaderBoard();
        }));

        /// <summary>
        /// Refers to the token source of the load in progress and is cleared when that load ends,
        /// so ViewDisappearing can cancel it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public override async Task Initialize()
        {
            UpdateLeaderBoard();
        }

        private async Task UpdateLeaderBoard()
        {
            try
            {
                // Declared inside the try block, so it is disposed when the try block is left,
                // whatever the outcome.
                using var cancellationTokenSource = new CancellationTokenSource();
                _cancellationTokenSource = cancellationTokenSource;
                var token = cancellationTokenSource.Token;
                IsLoading = true;
                var reactors = _deviceManager
                    .ReadAllReactorsFromDatabase()
                    .ToList();
                // The response carries an ErrorState and, on success, a Result with the boards.
                var leaderBoardResponse = await _deviceManager.GetLeaderBoard(reactors, token);
                // Every state other than Success leaves LeaderBoards as it was.
                switch (leaderBoardResponse.ErrorState)
                {
                    case ErrorState.Success:

                        // Boards A (two entries) and B (one entry) flatten to [Header A, Entry,
                        // Entry, Header B, Entry].
                        var leaderBoards = new List<LeaderBoardBaseViewModel>();
                        foreach (var leaderBoard in leaderBoardResponse.Result)
                        {
                            leaderBoards.Add(new LeaderBoardHeaderViewModel(leaderBoard.Name));
                            leaderBoards.AddRange(leaderBoard.Entries.Select(x => new LeaderBoardEntryViewModel(x.Place, x.ReactorName, x.AdditionalInfo)));
                        }

                        // A new list is assigned rather than the old one mutated, so SetProperty
                        // raises a change for the whole list.
                        LeaderBoards = leaderBoards;
                        break;
                    case ErrorState.NoInternet:
                        await _dialogService.ShowAsync(new DialogViewModel(StringRes.NoInternetConnection, StringRes.NoInternet, StringRes.OK));
                        break;
                    case ErrorState.ServiceUnavailable:
                        await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert, StringRes.ServiceUnavailable, StringRes.TryAgain));
                        break;
                    case ErrorState.InternalServerError:
                        await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert, StringRes.InternalServerError, StringRes.TryAgain));
                        break;
                    // A cancelled request, such as one cancelled by ViewDisappearing, ends quietly
                    // with no dialog.
                    case ErrorState.TokenCancel:
                        break;
                    case ErrorState.DataInvalid:
                        await _dialogService.ShowAsync(new DialogViewModel(StringRes.UnexpectedServerResponse, StringRes.InvalidReactorData, StringRes.OK));
                        break;
                    // Unrecognised states get the same dialog as DataInvalid.
                    default:
                        await _dialogService.ShowAsync(new DialogViewModel(StringRes.UnexpectedServerResponse, StringRes.InvalidReactorData, StringRes.OK));
                        break;
                }
            }
            finally
            {
                // Runs even if a call above throws, so the loading flag and the token field are
                // always reset.
                IsLoading = false;
                _cancellationTokenSource = null;
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            // The null-conditional covers the case where no load is running.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = null;
        }

        public InvalidResponseHandling InvalidResponseHandling { get; }
    }
}

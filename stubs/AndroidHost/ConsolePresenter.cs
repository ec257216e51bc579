// Stand-in for the Android presenter (MvvmCross's Android view presenter and the app's
// AndroidReactorPresenter): keeps the shown view models as a stack of screens and prints each one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.PresentationHints;
using Reactor.Common.Services;
using Reactor.Common.ViewModels;

namespace Reactor.AndroidHost
{
    /// <summary>
    /// Shows view models as a back stack of screens, raising their lifecycle calls as they are shown,
    /// covered, uncovered and closed, and prints each screen that comes to the top.
    /// </summary>
    public class ConsolePresenter : IMvxViewPresenter
    {
        /// <summary>
        /// View models shown by an activity of their own on the phone ([MvxActivityPresentation]).
        /// </summary>
        private static readonly string[] ActivityViewModels =
        {
            "SignInViewModel", "AuthorizationViewModel", "AssignReactorViewModel", "CountryCodesViewModel", "ResetKeyViewModel"
        };

        /// <summary>
        /// View models shown as dialogs over the screen on top ([MvxDialogFragmentPresentation], and
        /// the modal set-point pickers): the screen under them is not covered, so it neither
        /// disappears nor appears again.
        /// </summary>
        private static readonly string[] DialogViewModels =
        {
            "AccountActionsViewModel", "ChangePumpModeViewModel", "ConfigurationDateViewModel", "ConfigurationDateTimeViewModel",
            "ConfigurationNumbersViewModel", "ReactorInletParametrsViewModel", "SetPointViewModel", "ChangeDrumLevelViewModel"
        };

        private readonly UiThread _uiThread;
        private readonly object _lock = new object();
        private readonly List<IMvxViewModel> _stack = new List<IMvxViewModel>();
        private readonly List<KeyValuePair<Func<IMvxViewModel, bool>, TaskCompletionSource<IMvxViewModel>>> _waiters =
            new List<KeyValuePair<Func<IMvxViewModel, bool>, TaskCompletionSource<IMvxViewModel>>>();

        public ConsolePresenter(UiThread uiThread)
        {
            _uiThread = uiThread;
        }

        /// <summary>
        /// Raised after a view model has come to the top (shown or uncovered).
        /// </summary>
        public event Action<IMvxViewModel> ScreenShown;

        /// <summary>
        /// The view model on top, or null.
        /// </summary>
        public IMvxViewModel Current
        {
            get
            {
                lock (_lock)
                {
                    return _stack.LastOrDefault();
                }
            }
        }

        /// <summary>
        /// The side menu (the phone's drawer in RootActivity): kept aside, never on top of the stack.
        /// </summary>
        public IMvxViewModel Menu { get; private set; }

        /// <summary>
        /// The shown view models, bottom first.
        /// </summary>
        public IReadOnlyList<IMvxViewModel> Stack
        {
            get
            {
                lock (_lock)
                {
                    return _stack.ToList();
                }
            }
        }

        /// <summary>
        /// Completes with the first view model of type T to come to the top from now on (or already
        /// on top); fails with TimeoutException after the timeout.
        /// </summary>
        public async Task<T> WaitFor<T>(TimeSpan timeout) where T : class, IMvxViewModel
        {
            var shown = new TaskCompletionSource<IMvxViewModel>(TaskCreationOptions.RunContinuationsAsynchronously);
            var waiter = new KeyValuePair<Func<IMvxViewModel, bool>, TaskCompletionSource<IMvxViewModel>>(vm => vm is T, shown);
            lock (_lock)
            {
                if (_stack.LastOrDefault() is T current)
                {
                    return current;
                }

                _waiters.Add(waiter);
            }

            if (await Task.WhenAny(shown.Task, Task.Delay(timeout)) != shown.Task)
            {
                lock (_lock)
                {
                    _waiters.Remove(waiter);
                }

                throw new TimeoutException(typeof(T).Name + " was not shown within " + timeout + "; on top: " + Current?.GetType().Name);
            }

            return (T)shown.Task.Result;
        }

        public async Task<bool> Show(IMvxViewModel viewModel)
        {
            if (viewModel is MenuViewModel)
            {
                Menu = viewModel;
                viewModel.ViewCreated();
                viewModel.ViewAppearing();
                viewModel.ViewAppeared();
                _uiThread.Post(_ => ResumeMenu(), null);
                return true;
            }

            // The phone shows the menu's root screens (IRootMenuViewModel: dashboard, reports, settings)
            // in RootActivity, so RootViewModel (which opens the menu) is shown beneath the first one.
            if (viewModel is IRootMenuViewModel && !Stack.Any(vm => vm is RootViewModel))
            {
                await NavigateTo(typeof(RootViewModel));
            }

            IMvxViewModel covered;
            lock (_lock)
            {
                covered = _stack.LastOrDefault();
                _stack.Add(viewModel);
            }

            if (covered != null && !IsDialog(viewModel))
            {
                covered.ViewDisappearing();
                covered.ViewDisappeared();
            }

            viewModel.ViewCreated();
            Appear(viewModel);
            return true;
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            IMvxViewModel uncovered;
            lock (_lock)
            {
                int index = _stack.IndexOf(viewModel);
                if (index < 0)
                {
                    return Task.FromResult(false);
                }

                bool wasOnTop = index == _stack.Count - 1;
                _stack.RemoveAt(index);
                uncovered = wasOnTop ? _stack.LastOrDefault() : null;
            }

            viewModel.ViewDisappearing();
            viewModel.ViewDisappeared();
            Destroy(viewModel);
            if (uncovered != null && !IsDialog(viewModel))
            {
                AppearLater(uncovered);
            }
            else if (Current == null)
            {
                Console.WriteLine("== no screen (the app is closed) ==");
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Closes every screen, newest first, without showing the ones below again: the app's task
        /// finishing, so the screens stop their timers.
        /// </summary>
        public void CloseAll()
        {
            IMvxViewModel[] screens;
            lock (_lock)
            {
                screens = _stack.AsEnumerable().Reverse().ToArray();
                _stack.Clear();
            }

            foreach (var viewModel in screens)
            {
                viewModel.ViewDisappearing();
                viewModel.ViewDisappeared();
                Destroy(viewModel);
            }
        }

        /// <summary>
        /// A pop-to hint closes the screens above the newest one of its type, or, when none is
        /// shown or the type has its own activity on the phone, closes every screen and navigates
        /// to that type (AndroidReactorPresenter restarts an activity with a cleared task); other
        /// hints change nothing.
        /// </summary>
        public async Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            if (hint is PopToPresentationHint popTo)
            {
                List<IMvxViewModel> above;
                bool found;
                lock (_lock)
                {
                    int index = ActivityViewModels.Contains(popTo.ViewModelType.Name) ? -1 : _stack.FindLastIndex(vm => vm.GetType() == popTo.ViewModelType);
                    found = index >= 0;
                    above = _stack.Skip(found ? index + 1 : 0).Reverse().ToList();
                }

                foreach (var viewModel in above)
                {
                    CloseWithoutAppear(viewModel);
                }

                if (found)
                {
                    if (above.Any(viewModel => !IsDialog(viewModel)))
                    {
                        AppearLater(Current);
                    }
                }
                else
                {
                    await NavigateTo(popTo.ViewModelType);
                }
            }

            return true;
        }

        private void CloseWithoutAppear(IMvxViewModel viewModel)
        {
            bool wasOnTop;
            lock (_lock)
            {
                wasOnTop = _stack.LastOrDefault() == viewModel;
                _stack.Remove(viewModel);
            }

            if (wasOnTop)
            {
                viewModel.ViewDisappearing();
                viewModel.ViewDisappeared();
            }

            Destroy(viewModel);
        }

        /// <summary>
        /// Destroys a closed screen; the menu goes with its root screen.
        /// </summary>
        private void Destroy(IMvxViewModel viewModel)
        {
            viewModel.ViewDestroy(true);
            if (viewModel is RootViewModel && Menu != null)
            {
                Menu.ViewDisappearing();
                Menu.ViewDisappeared();
                Menu.ViewDestroy(true);
                Menu = null;
            }
        }

        /// <summary>
        /// What MenuFragment.OnResume does once the content frame shows its screen (a later turn of
        /// the UI thread): a stored deep link goes to its target, given the selected menu item only
        /// while that item's screen is the one shown.
        /// </summary>
        private async void ResumeMenu()
        {
            if (!(Menu is MenuViewModel menu) || string.IsNullOrEmpty(DeepLinkingService.Url))
            {
                return;
            }

            MenuType? menuType = menu.SelectedMenuItem?.MenuType;
            if (menuType != null && menu.GetMenuItemViewModelByType(menuType.Value).NavigateViewModelType != Current?.GetType())
            {
                menuType = null;
            }

            await DeepLinkingService.Instance.TryNavigateToTarget(menuType);
        }

        private static bool IsDialog(IMvxViewModel viewModel)
        {
            return DialogViewModels.Contains(viewModel.GetType().Name);
        }

        private static Task<bool> NavigateTo(Type viewModelType)
        {
            // The navigation service's Navigate<TViewModel>() for a type known only at run time.
            var navigate = typeof(IMvxNavigationService).GetMethods()
                .First(m => m.Name == nameof(IMvxNavigationService.Navigate) && m.GetGenericArguments().Length == 1)
                .MakeGenericMethod(viewModelType);
            return (Task<bool>)navigate.Invoke(Mvx.IoCProvider.Resolve<IMvxNavigationService>(), new object[] { null, CancellationToken.None });
        }

        /// <summary>
        /// As on the phone, an uncovered screen resumes on a later turn of the UI thread, after the
        /// closing caller has taken the closed screen's result.
        /// </summary>
        private void AppearLater(IMvxViewModel viewModel)
        {
            _uiThread.Post(_ =>
            {
                if (Current == viewModel)
                {
                    Appear(viewModel);
                }
            }, null);
        }

        private void Appear(IMvxViewModel viewModel)
        {
            viewModel.ViewAppearing();
            viewModel.ViewAppeared();
            Console.WriteLine(ScreenPrinter.Describe(viewModel));

            List<TaskCompletionSource<IMvxViewModel>> done;
            lock (_lock)
            {
                var matching = _waiters.Where(w => w.Key(viewModel)).ToList();
                matching.ForEach(w => _waiters.Remove(w));
                done = matching.Select(w => w.Value).ToList();
            }

            done.ForEach(d => d.TrySetResult(viewModel));
            ScreenShown?.Invoke(viewModel);
        }
    }
}

// Stand-in for MvvmCross (not served here): navigation through IoC and the registered presenter.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    /// <summary>
    /// Builds the view model through IoC, calls Start, Prepare() and Prepare(param), awaits
    /// Initialize, then hands it to the <see cref="IMvxViewPresenter"/> registered in IoC. A result
    /// navigation completes with the value given to Close(viewModel, result), or with the default
    /// value when the view model is destroyed without one.
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        private static IMvxViewPresenter Presenter => Mvx.IoCProvider.Resolve<IMvxViewPresenter>();

        /// <summary>
        /// Every navigation call here ignores the presentation bundle and the cancellation token
        /// and raises no navigation events. MvvmCross passes the bundle to the presenter in the
        /// request, honours the token, and raises WillNavigate and DidNavigate.
        /// </summary>
        public async Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
        {
            var viewModel = Create<TViewModel>();
            await Load(viewModel, null);
            return await Presenter.Show(viewModel);
        }

        public async Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = Create<TViewModel>();
            await Load(viewModel, () => viewModel.Prepare(param));
            return await Presenter.Show(viewModel);
        }

        public Task<TResult> Navigate<TViewModel, TResult>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModelResult<TResult>
        {
            return ShowForResult(Create<TViewModel>(), null);
        }

        public Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            var viewModel = Create<TViewModel>();
            return ShowForResult<TResult>(viewModel, () => viewModel.Prepare(param));
        }

        public Task<TResult> Navigate<TParameter, TResult>(IMvxViewModel<TParameter, TResult> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            return ShowForResult<TResult>(viewModel, () => viewModel.Prepare(param));
        }

        public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
        {
            return Presenter.Close(viewModel);
        }

        public async Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default)
        {
            // Detached while the presenter closes, so ViewDestroy does not cancel it first.
            var closeCompletionSource = viewModel.CloseCompletionSource;
            viewModel.CloseCompletionSource = null;
            if (!await Presenter.Close(viewModel))
            {
                viewModel.CloseCompletionSource = closeCompletionSource;
                return false;
            }

            closeCompletionSource?.TrySetResult(result);
            return true;
        }

        public Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default)
        {
            return Presenter.ChangePresentation(hint);
        }

        private static TViewModel Create<TViewModel>()
        {
            return (TViewModel)Mvx.IoCProvider.Resolve(typeof(TViewModel));
        }

        private static async Task Load(IMvxViewModel viewModel, Action prepareWithParameter)
        {
            viewModel.Start();
            viewModel.Prepare();
            prepareWithParameter?.Invoke();
            await viewModel.Initialize();
        }

        private static async Task<TResult> ShowForResult<TResult>(IMvxViewModelResult<TResult> viewModel, Action prepareWithParameter)
        {
            var closeCompletionSource = new TaskCompletionSource<object>();
            viewModel.CloseCompletionSource = closeCompletionSource;
            await Load(viewModel, prepareWithParameter);
            if (!await Presenter.Show(viewModel))
            {
                return default;
            }

            try
            {
                return await closeCompletionSource.Task is TResult result ? result : default;
            }
            catch (OperationCanceledException)
            {
                return default;
            }
        }
    }
}

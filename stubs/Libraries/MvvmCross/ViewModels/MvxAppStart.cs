// Stand-in for MvvmCross (not served here): app start base class.
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Runs <see cref="ApplicationStartup"/> then <see cref="NavigateToFirstViewModel"/>, only the
    /// first time it is started.
    /// </summary>
    public abstract class MvxAppStart : IMvxAppStart
    {
        private int _started;

        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            Application = application;
            NavigationService = navigationService;
        }

        public bool IsStarted => _started != 0;

        protected IMvxApplication Application { get; }

        protected IMvxNavigationService NavigationService { get; }

        public void Start(object hint = null)
        {
            StartAsync(hint).GetAwaiter().GetResult();
        }

        public async Task StartAsync(object hint = null)
        {
            if (Interlocked.Exchange(ref _started, 1) == 1)
            {
                return;
            }

            var applicationHint = await ApplicationStartup(hint);
            await NavigateToFirstViewModel(applicationHint ?? hint);
        }

        protected virtual Task<object> ApplicationStartup(object hint = null)
        {
            // Returns the hint unchanged, whereas MvvmCross passes the hint through the
            // application's Startup and uses its result.
            return Task.FromResult(hint);
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }
}

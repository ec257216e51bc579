/*
 * Parameterless base with the same navigation service, loading and title properties and back
 * command as BaseViewModel. Generic subclasses add a typed parameter or result on top of it.
 */
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Reactor.Common.ViewModels.Base
{
    /// <summary>
    ///     Base view model for common using
    /// </summary>
    public class BaseViewModelNew : MvxViewModel, IBaseViewModel
    {
        private bool _isLoading;
        private string _pageTitle;
        private IMvxCommand _leftButtonCommand;

        protected IMvxNavigationService NavigationService;

        /// <summary>
        ///     Create a new instance of <see cref="BaseViewModelNew" />
        /// </summary>
        public BaseViewModelNew()
        {
            // The IoC container must be initialized before construction, or this resolve fails.
            NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public string PageTitle
        {
            get => _pageTitle;
            set => SetProperty(ref _pageTitle, value);
        }

        /// <summary>
        /// Lazily built and cached. It runs the virtual OnBackPressed, which closes this view model
        /// unless overridden.
        /// </summary>
        public IMvxCommand LeftButtonCommand => _leftButtonCommand ??= new MvxCommand(
            async () => await OnBackPressed());

        public virtual Task<bool> OnBackPressed()
        {
            return NavigationService.Close(this);
        }
    }
}

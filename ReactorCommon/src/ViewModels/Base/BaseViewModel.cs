/*
 * Base view model whose parameter and result are both object. It resolves the navigation service
 * when constructed. It offers bindable loading and title properties and a back command that, by
 * default, closes this view model.
 */
using System;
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
    public class BaseViewModel : MvxViewModel<object, object>, IBaseViewModel
    {
        private bool _isLoading;
        private string _pageTitle;
        private IMvxCommand _leftButtonCommand;

        protected IMvxNavigationService NavigationService;

        /// <summary>
        ///     Create a new instance of <see cref="BaseViewModel" />
        /// </summary>
        public BaseViewModel()
        {
            // The IoC container must be set up before any subclass is created, or this resolve
            // fails.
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
        /// The command is built lazily once. It runs the virtual OnBackPressed, so subclasses can
        /// replace the back behavior.
        /// </summary>
        public IMvxCommand LeftButtonCommand => _leftButtonCommand ??= new MvxCommand(
            async () => await OnBackPressed());

        public virtual Task<bool> OnBackPressed()
        {
            return NavigationService.Close(this);
        }

        /// <summary>
        /// Left empty so that subclasses need not handle the object parameter.
        /// </summary>
        public override void Prepare(object parameter)
        {
        }
    }
}

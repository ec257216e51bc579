using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    /// <summary>
    /// Host of the side menu and the root screens; it opens the menu the first time it appears.
    /// </summary>
    public class RootViewModel : BaseViewModelNew
    {
        private bool _menuShown;

        /// <summary>
        /// The host appears again each time a screen above it closes, so the menu is opened once.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            if (_menuShown)
            {
                return;
            }

            _menuShown = true;
            await NavigationService.Navigate<MenuViewModel>();
        }
    }
}

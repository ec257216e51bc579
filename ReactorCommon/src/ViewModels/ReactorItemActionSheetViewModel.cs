/*
 * Action sheet entry for a reactor menu: it keeps the menu type and an active flag, its title is
 * the menu type's localized text, and the action goes to the base class.
 */
using System;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;

namespace Reactor.Common.ViewModels
{
    public class ReactorItemActionSheetViewModel : BaseItemActionSheetViewModel
    {
        public ReactorItemActionSheetViewModel(ReactorMenuType menuType, Action action, bool isActive = false) : base(action)
        {
            MenuType = menuType;
            IsActive = isActive;
        }

        public bool IsActive { get; }

        public override string Title => MenuType.ToLocalizedString();

        public ReactorMenuType MenuType { get; }
    }
}

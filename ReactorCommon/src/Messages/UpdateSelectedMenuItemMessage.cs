using MvvmCross.Plugin.Messenger;
using Reactor.Common.Enums;

namespace Reactor.Common.Messages
{
    /// <summary>
    /// Asks the menu to mark the item of <see cref="MenuType"/> as selected.
    /// </summary>
    public class UpdateSelectedMenuItemMessage : MvxMessage
    {
        public UpdateSelectedMenuItemMessage(object sender) : base(sender)
        {
        }

        public MenuType MenuType { get; set; }
    }
}

/*
 * Selectable notification item whose Title is the localized text of NotificationType, worked out
 * on each read.
 */
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.ViewModels.ReportConfigurations;

namespace Reactor.Common.Models
{
    public class NotificationModel : BaseSelectItem
    {
        public override string Title => NotificationType.ToLocalizedString();
        public NotificationType NotificationType { get; set; }
    }
}

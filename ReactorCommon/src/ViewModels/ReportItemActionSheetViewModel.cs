/*
 * Action-sheet entry for a report action: the base class holds the callback to run, and the title
 * is the localized text of the stored ReportActionType.
 */
using System;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Resources;

namespace Reactor.Common.ViewModels
{
    public class ReportItemActionSheetViewModel : BaseItemActionSheetViewModel
    {
        public ReportItemActionSheetViewModel(ReportActionType reportActionType, Action action) : base(action)
        {
            ReportActionType = reportActionType;
        }

        public override string Title => ReportActionType.ToLocalizedString();

        public ReportActionType ReportActionType { get; }
    }
}

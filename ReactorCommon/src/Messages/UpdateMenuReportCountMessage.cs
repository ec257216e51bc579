using MvvmCross.Plugin.Messenger;

namespace Reactor.Common.Messages
{
    /// <summary>
    /// Published when the count of report files shown in the menu may have changed.
    /// </summary>
    public class UpdateMenuReportCountMessage : MvxMessage
    {
        public UpdateMenuReportCountMessage(object sender) : base(sender)
        {
        }
    }
}

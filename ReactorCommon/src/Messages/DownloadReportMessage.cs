using MvvmCross.Plugin.Messenger;

namespace Reactor.Common.Messages
{
    /// <summary>
    /// Published when a report download has ended, successful or not.
    /// </summary>
    public class DownloadReportMessage : MvxMessage
    {
        public DownloadReportMessage(object sender) : base(sender)
        {
        }
    }
}

// Stand-in for the mails and device displays of the cloud backend (not served here).
namespace ReactorCloud
{
    /// <summary>
    /// A message the stand-in "sent": a mail with a link, or a device's new key.
    /// </summary>
    public class MailRecord
    {
        public string To { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public override string ToString()
        {
            return "[mail] to " + To + ": " + Subject + ": " + Body;
        }
    }
}

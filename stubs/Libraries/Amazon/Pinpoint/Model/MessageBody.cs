// Stand-in for AWSSDK.Pinpoint (not served here): an answer's message.
namespace Amazon.Pinpoint.Model
{
    /// <summary>
    /// The message of an answer.
    /// </summary>
    public class MessageBody
    {
        public string Message { get; set; }
    }
}

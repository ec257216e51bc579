// Stand-in for AWSSDK.Pinpoint (not served here): the push channel names.
using Amazon.Runtime;

namespace Amazon.Pinpoint
{
    /// <summary>
    /// A push channel name (GCM for Android, APNS for iOS); equal by value.
    /// </summary>
    public class ChannelType : ConstantClass
    {
        public static readonly ChannelType APNS = new ChannelType("APNS");

        public static readonly ChannelType GCM = new ChannelType("GCM");

        public ChannelType(string value)
            : base(value)
        {
        }
    }
}

namespace Reactor.Common.Infrastructure
{
    /// <summary>
    /// Actions the app supports on a reactor event.
    /// </summary>
    public static class ActionType
    {
        public const string Set = "SET";
        public const string Clear = "CLEAR";
        public const string Ack = "ACK";
    }
}

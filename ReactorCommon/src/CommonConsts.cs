namespace Reactor.Common
{
    /// <summary>
    /// Constants shared by all layers, usable in attribute arguments.
    /// </summary>
    public static class CommonConsts
    {
        public const string Empty = "";
    }
}

/*
 * Which button closed a dialog, returned as nullable by ShowWithNeutralAsync.
 */
namespace Reactor.Common.Interfaces
{
    public enum DialogResult
    {
        OK,
        Cancel,
        Neutral
    }
}

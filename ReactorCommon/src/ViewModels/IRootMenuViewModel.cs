namespace Reactor.Common.ViewModels
{
    /// <summary>
    /// Marks a screen opened from the side menu as a root screen.
    /// </summary>
    public interface IRootMenuViewModel
    {
    }
}

/*
 * Holds a reactor name in one settable string property.
 */
namespace Reactor.Common.ViewModels
{
    public class InfoResult
    {
        public string ReactorName { get; set; }
    }
}

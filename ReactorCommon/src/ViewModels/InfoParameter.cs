/*
 * Carries a reactor IMEI and whether editing is allowed.
 */
namespace Reactor.Common.ViewModels
{
    public class InfoParameter
    {
        public string Imei { get; set; }

        public bool CanEdit { get; set; }
    }
}

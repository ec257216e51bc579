/*
 * Plain settable data carrier for a reactor's IMEI, name, and owning company's name and id.
 */
namespace Reactor.Common.ViewModels
{
    public class ReactorViewModelParameter
    {
        public string Imei { get; set; }
        public string CompanyName { get; set; }
        public string CompanyId { get; set; }
        public string ReactorName { get; set; }
    }
}

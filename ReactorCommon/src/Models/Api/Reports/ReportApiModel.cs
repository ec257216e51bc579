namespace Reactor.Common.Models.Api.Reports
{
    /// <summary>
    /// A created report file as raw bytes.
    /// </summary>
    public class ReportApiModel
    {
        public byte[] Body { get; set; }
    }
}

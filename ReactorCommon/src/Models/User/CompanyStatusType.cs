/*
 * Company state. Open serializes as OPENED, not OPEN.
 */
using System.Runtime.Serialization;

namespace Reactor.Common.Models.User
{
    public enum CompanyStatusType
    {
        [EnumMember(Value = "OPENED")]
        Open,
        [EnumMember(Value = "CLOSED")]
        Closed
    }
}

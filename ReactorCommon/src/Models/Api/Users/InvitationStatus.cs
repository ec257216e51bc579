/*
 * Invitation states, read from and written as the uppercase strings ACCEPTED, PENDING, DECLINED
 * and EXPIRED.
 */
using System.Runtime.Serialization;

namespace Reactor.Common.Models.Api.Users
{
    public enum InvitationStatus
    {
        [EnumMember(Value = "ACCEPTED")]
        Accepted,
        [EnumMember(Value = "PENDING")]
        Pending,
        [EnumMember(Value = "DECLINED")]
        Declined,

        [EnumMember(Value = "EXPIRED")]
        Expired
    }
}

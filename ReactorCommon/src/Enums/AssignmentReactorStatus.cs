/*
 * Reactor assignment states, with EnumMember attributes giving serialized names for the two
 * non-None states.
 */
using System.Runtime.Serialization;

namespace Reactor.Common.Enums
{
    public enum AssignmentReactorStatus
    {
        None,
        [EnumMember(Value = "PENDING_ASSIGNMENT")]
        PendingAssignment,
        [EnumMember(Value = "ASSIGNED")]
        Assigned,
    }
}

/*
 * Report error codes, each matched to its REPORT_ERROR_ string when serialized. For example,
 * REPORT_ERROR_FIELD_NOT_FOUND maps to FieldNotFound.
 */
using System.Runtime.Serialization;

namespace Reactor.Common.Infrastructure
{
    public enum CustomErrorType
    {
        [EnumMember(Value = "REPORT_ERROR_VERSION_NOT_MATCH")]
        VersionNotMatch,
        [EnumMember(Value = "REPORT_ERROR_FIELD_IS_INVALID")]
        FieldIsInvalid,
        [EnumMember(Value = "REPORT_ERROR_NOT_FOUND")]
        NotFound,
        [EnumMember(Value = "REPORT_ERROR_FIELD_NOT_FOUND")]
        FieldNotFound,
        [EnumMember(Value = "REPORT_ERROR_FIELD_TYPE_NOT_FOUND")]
        FieldTypeNotFound,
    }
}

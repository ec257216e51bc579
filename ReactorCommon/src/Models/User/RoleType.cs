/*
 * User roles, each serialized as an uppercase string with underscores. Member names are the
 * PascalCase form of that string, so NoneCompanyUser maps to NONE_COMPANY_USER and CompanyAdmin to
 * COMPANY_ADMIN. Changing a member name therefore does not change the wire value, but changing an
 * EnumMember string does.
 */
using System.Runtime.Serialization;

namespace Reactor.Common.Models.User
{
    public enum RoleType
    {
        [EnumMember(Value = "COMPANY_ADMIN")]
        CompanyAdmin,
        [EnumMember(Value = "COMPANY_USER")]
        CompanyUser,
        [EnumMember(Value = "NONE_COMPANY_USER")]
        NoneCompanyUser,
        /// <summary>
        /// Roles prefixed Galbenix are distinct from company roles and must be mapped separately.
        /// </summary>
        [EnumMember(Value = "GALBENIX_ADMIN")]
        GalbenixAdmin,
        /// <summary>
        /// DistributorUser sits between the admin roles but carries no prefix.
        /// </summary>
        [EnumMember(Value = "DISTRIBUTOR_USER")]
        DistributorUser,
        [EnumMember(Value = "GALBENIX_SUPER_ADMIN")]
        GalbenixSuperAdmin,
        [EnumMember(Value = "GALBENIX_ENGINEERING")]
        GalbenixEngineering,
        [EnumMember(Value = "GALBENIX_TECH_SUPPORT")]
        GalbenixTechSupport,
        [EnumMember(Value = "GALBENIX_MARKETING")]
        GalbenixMarketing,
        [EnumMember(Value = "GALBENIX_SALES")]
        GalbenixSales
    }
}

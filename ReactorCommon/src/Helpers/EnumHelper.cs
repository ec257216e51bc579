/*
 * Enum helpers built on reflection: one reads the EnumMember serialization value of an enum value,
 * and the other parses a string into an enum.
 */
using System;
using System.Runtime.Serialization;

namespace Reactor.Common.Helpers
{
    public static class EnumHelper
    {
        public static string GetEnumMemberValue(this Enum enumVal)
        {
            var type = enumVal.GetType();
            var memInfo = type.GetMember(enumVal.ToString());
            var attributes = memInfo[0].GetCustomAttributes(typeof(EnumMemberAttribute), false);

            // A value without [EnumMember] gives an empty string, not its name.
            if (attributes.Length == 0)
            {
                return string.Empty;
            }

            return ((EnumMemberAttribute)attributes[0]).Value;
        }

        public static T ToEnum<T>(this string enumString)
        {
            // Case-sensitive; numeric strings such as "2" also parse, and an unknown name, or a T
            // that is not an enum, throws ArgumentException.
            return (T)Enum.Parse(typeof(T), enumString);
        }
    }
}

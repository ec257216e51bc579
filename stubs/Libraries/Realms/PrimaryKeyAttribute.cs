// Stand-in for Realm .NET (not served here): marks the property whose value is unique per class.
using System;

namespace Realms
{
    /// <summary>
    /// Marks the primary key property; the store keeps one object per key value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute
    {
    }
}

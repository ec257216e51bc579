// Stand-in for Realm .NET (not served here): marks a property that is not persisted.
using System;

namespace Realms
{
    /// <summary>
    /// Marks a property the store neither saves nor loads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IgnoredAttribute : Attribute
    {
    }
}

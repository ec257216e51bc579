// Stand-in for Realm .NET (not served here): marks a hand-woven property that reads and writes through the store.
using System;

namespace Realms
{
    /// <summary>
    /// Marks a persisted property whose accessors call GetValue/SetValue once the object is managed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class WovenPropertyAttribute : Attribute
    {
    }
}

// Stand-in for Realm .NET (not served here): names the helper that copies a woven class into the store.
using System;

namespace Realms
{
    /// <summary>
    /// Marks a woven class and names its <see cref="Weaving.IRealmObjectHelper"/> type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class WovenAttribute : Attribute
    {
        public WovenAttribute(Type helperType)
        {
            HelperType = helperType;
        }

        public Type HelperType { get; }
    }
}

// Stand-in for Realm .NET (not served here): thrown when an add without update meets an existing key.
using System;

namespace Realms.Exceptions
{
    /// <summary>
    /// Raised when an object is added (without update) whose primary key is already stored.
    /// </summary>
    public class RealmDuplicatePrimaryKeyValueException : Exception
    {
        public RealmDuplicatePrimaryKeyValueException(string message) : base(message)
        {
        }
    }
}

// Stand-in for Xamarin.Auth (not served here): an account record kept by AccountStore.
using System.Collections.Generic;

namespace Xamarin.Auth
{
    /// <summary>
    /// A named account with string properties, saved per service by <see cref="AccountStore"/>.
    /// </summary>
    public class Account
    {
        public Account(string username)
        {
            Username = username;
            Properties = new Dictionary<string, string>();
        }

        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; }
    }
}

// Stand-in for Xamarin.Auth (not served here): accounts per service in accountstore.json under the personal folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Xamarin.Auth
{
    /// <summary>
    /// Keeps accounts by service and username in a JSON file; saving a username again replaces it.
    /// </summary>
    public class AccountStore
    {
        private static readonly object _sync = new object();

        private readonly string _path;

        private AccountStore(string path)
        {
            _path = path;
        }

        public static AccountStore Create()
        {
            // Accounts go unencrypted into one JSON file in the personal folder in this stub,
            // unlike Xamarin.Auth, which keeps them in the platform's secure store (the Keychain
            // on iOS, a KeyStore on Android).
            return new AccountStore(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "accountstore.json"));
        }

        public IEnumerable<Account> FindAccountsForService(string serviceId)
        {
            lock (_sync)
            {
                Dictionary<string, Dictionary<string, string>> accounts;
                if (!Read().TryGetValue(serviceId, out accounts))
                {
                    return new List<Account>();
                }
                return accounts.Select(pair =>
                {
                    var account = new Account(pair.Key);
                    foreach (var property in pair.Value)
                    {
                        account.Properties[property.Key] = property.Value;
                    }
                    return account;
                }).ToList();
            }
        }

        public void Save(Account account, string serviceId)
        {
            lock (_sync)
            {
                var all = Read();
                Dictionary<string, Dictionary<string, string>> accounts;
                if (!all.TryGetValue(serviceId, out accounts))
                {
                    accounts = new Dictionary<string, Dictionary<string, string>>();
                    all[serviceId] = accounts;
                }
                accounts[account.Username] = new Dictionary<string, string>(account.Properties);
                Write(all);
            }
        }

        public void Delete(Account account, string serviceId)
        {
            lock (_sync)
            {
                var all = Read();
                Dictionary<string, Dictionary<string, string>> accounts;
                if (all.TryGetValue(serviceId, out accounts) && accounts.Remove(account.Username))
                {
                    Write(all);
                }
            }
        }

        private Dictionary<string, Dictionary<string, Dictionary<string, string>>> Read()
        {
            return File.Exists(_path)
                ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, Dictionary<string, string>>>>(File.ReadAllText(_path))
                : new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
        }

        private void Write(Dictionary<string, Dictionary<string, Dictionary<string, string>>> all)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, JsonConvert.SerializeObject(all, Formatting.Indented));
        }
    }
}

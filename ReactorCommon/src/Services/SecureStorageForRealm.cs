/*
 * Uses the same key scheme as SecureEssentialsStorageService, but synchronously and in a
 * Xamarin.Auth account store. The 64-byte random key is kept as comma-separated bytes and returned
 * through an out parameter, and a return of true means it already existed.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Auth;

namespace Reactor.Common.Services
{
    public static class SecureStorageForRealm
    {
        public const string AppName = "GalbenixReactor";

        public const string AccountName = "Reactor";

        /// <summary>
        /// Each save writes a new account that carries only this one property.
        /// </summary>
        static void Save(string key, String secureInfo)
        {
            if (!string.IsNullOrWhiteSpace(secureInfo))
            {
                var reactorAccount = new Account(AccountName);
                reactorAccount.Properties.Add(key, secureInfo);

                AccountStore.Create().Save(reactorAccount, AppName);
            }
        }

        /// <summary>
        /// Reads the key only from the first account saved under AppName. When no account exists
        /// the result is null, and a new key is made.
        /// </summary>
        static string Get(string key)
        {

            var accounts = AccountStore.Create().FindAccountsForService(AppName);
            var account = accounts.FirstOrDefault();
            return account?.Properties[key];
        }

        static byte[] GenerateRealmKey()
        {
            byte[] realmKey = new byte[64];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(realmKey);
            }
            return realmKey;
        }

        static string FromByteArray(this byte[] byteArray)
        {
            return String.Join(",", byteArray);
        }

        static byte[] FromString(this string byteArrayString)
        {
            return byteArrayString.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToByte(x)).ToArray();
        }

        public static bool CreateOrGetStorageKey(string key, out byte[] realmCode)
        {
            var storageKey = Get(key);

            if (storageKey != null)
            {
                realmCode = storageKey.FromString();
                return true;
            }

            realmCode = GenerateRealmKey();
            
            storageKey = realmCode.FromByteArray();

            // The joined text of 64 bytes is never blank, so Save always writes it.
            Save(key, storageKey);
            return false;
        }
    }
}

/*
 * Keeps a 64-byte random key in platform secure storage through Xamarin.Essentials, written as
 * comma-separated decimal byte values. CreateOrGetStorageKey reads the entry and parses it back
 * into bytes when it exists. Otherwise it generates, saves and returns a new key, and ExistsBefore
 * tells the caller which path was taken.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Reactor.Common.Services
{
    static class SecureEssentialsStorageService
    {
        /// <summary>
        /// Blank values are not stored; a storage failure reaches the caller, so a key that could
        /// not be kept is not used.
        /// </summary>
        public static async Task Save(string key, String secureInfo)
        {
            if (!string.IsNullOrWhiteSpace(secureInfo))
            {
                await SecureStorage.SetAsync(key, secureInfo);
            }
        }

        /// <summary>
        /// Any read exception becomes null, so CreateOrGetStorageKey treats an unreadable entry as
        /// absent and writes a new key over it.
        /// </summary>
        static async Task<string> Get(string key)
        {
            try
            {
                return await SecureStorage.GetAsync(key);
            }
            catch (Exception)
            {
                return null;
            }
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

        /// <summary>
        /// Reverses FromByteArray: "1,200,3" gives the bytes 1, 200 and 3. A value outside 0 to 255
        /// makes Convert.ToByte throw.
        /// </summary>
        static byte[] FromString(this string byteArrayString)
        {
            return byteArrayString.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToByte(x)).ToArray();
        }

        public static async Task<StorageKeyResult> CreateOrGetStorageKey(string key)
        {
            var storedData = await Get(key);

            byte[] realmCode;

            if (storedData != null)
            {
                realmCode = storedData.FromString();

                return new StorageKeyResult { ExistsBefore = true, RealmCode = realmCode };
            }

            realmCode = GenerateRealmKey();

            storedData = realmCode.FromByteArray();

            // Awaited, so the key is returned only once it is written.
            await Save(key, storedData);

            return new StorageKeyResult { ExistsBefore = false, RealmCode = realmCode };
        }
    }

    class StorageKeyResult
    {
        public bool ExistsBefore { get; set; }

        public byte[] RealmCode { get; set; }
    }
}

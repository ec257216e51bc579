/*
 * Wraps a plain hash algorithm and a keyed hash algorithm, both created by name. Initialize must
 * run before either compute method, because both fields start null. ComputeKeyedHash sets the key
 * on the shared keyed instance before hashing.
 */
using System.Security.Cryptography;
using Reactor.Common.Interfaces;

namespace Galbenix.Reactor.CrossApp.Services
{
    public class HashAlorightm: IHashAlorightm
    {
        private HashAlgorithm _canonicalRequestHashAlgorithm;

        private KeyedHashAlgorithm _keyedRequestHashAlgorithm;
        public string Key { get; set; }


        public HashAlorightm() { }

        public void Initialize(string algorithm, string keyedalgorithm)
        {
            _canonicalRequestHashAlgorithm =
                HashAlgorithm.Create(algorithm);
            _keyedRequestHashAlgorithm =
                KeyedHashAlgorithm.Create(keyedalgorithm);
        }

        public byte[] ComputeHash(byte[] bytes)
        {
            return _canonicalRequestHashAlgorithm.ComputeHash(bytes);
        }

        public byte[] ComputeKeyedHash(byte[] key, byte[] bytes)
        {
            _keyedRequestHashAlgorithm.Key = key;
            return _keyedRequestHashAlgorithm.ComputeHash(bytes);
        }
    }
}

/*
 * Initialize takes the names of a plain and a keyed algorithm. The compute methods hash bytes, the
 * keyed one with a key.
 */
namespace Reactor.Common.Interfaces
{
    public interface IHashAlorightm
    {
        void Initialize(string algorithm, string keyedalgorithm);
        byte[] ComputeHash(byte[] bytes);
        byte[] ComputeKeyedHash(byte[] key, byte[] bytes);
    }
}

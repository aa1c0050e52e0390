/*
 * Encrypts and decrypts byte arrays; Crypt implements it with a fixed key and IV.
 */
namespace Utilities.Common.Abstract
{
    public interface IEncryptor
    {
        byte[] Encrypt(byte[] data);

        byte[] Decrypt(byte[] data);
    }
}

/*
 * Encrypt and Decrypt forward to generic overloads of this partial class with AesManaged as the
 * algorithm. The private constants here are visible to those overloads.
 */
using System.Security.Cryptography;

public static partial class Security
{
    private const int _iterations = 2;
    private const int _keySize = 256;

    private const string _hash = "SHA1";
    private const string _salt = "SALT_PLACEHOLDER";
    private const string _vector = "IV_PLACEHOLDER__";

    public static string Encrypt(string value, string password)
    {
        return Encrypt<AesManaged>(value, password);
    }

    public static string Decrypt(string value, string password)
    {
        return Decrypt<AesManaged>(value, password);
    }
}

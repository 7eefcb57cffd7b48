using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static partial class Security
{
    //Encrypts the text with the algorithm T; the key is derived from the password and the salt, the IV is the vector. Returns base64.
    public static string Encrypt<T>(string value, string password) where T : SymmetricAlgorithm, new()
    {
        byte[] valueBytes = Encoding.UTF8.GetBytes(value);
        using (T cipher = CreateCipher<T>(password))
        using (MemoryStream to = new MemoryStream())
        {
            using (CryptoStream writer = new CryptoStream(to, cipher.CreateEncryptor(), CryptoStreamMode.Write))
            {
                writer.Write(valueBytes, 0, valueBytes.Length);
            }
            return Convert.ToBase64String(to.ToArray());
        }
    }

    //Decrypts a base64 text made by Encrypt; a wrong password or a damaged text gives an empty string.
    public static string Decrypt<T>(string value, string password) where T : SymmetricAlgorithm, new()
    {
        try
        {
            byte[] valueBytes = Convert.FromBase64String(value);
            using (T cipher = CreateCipher<T>(password))
            using (MemoryStream from = new MemoryStream(valueBytes))
            using (CryptoStream reader = new CryptoStream(from, cipher.CreateDecryptor(), CryptoStreamMode.Read))
            using (StreamReader text = new StreamReader(reader, Encoding.UTF8))
            {
                return text.ReadToEnd();
            }
        }
        catch (CryptographicException)
        {
            return string.Empty;
        }
        catch (FormatException)
        {
            return string.Empty;
        }
    }

    private static T CreateCipher<T>(string password) where T : SymmetricAlgorithm, new()
    {
        byte[] saltBytes = Encoding.ASCII.GetBytes(_salt);
        using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, saltBytes, _iterations, new HashAlgorithmName(_hash)))
        {
            T cipher = new T();
            cipher.Mode = CipherMode.CBC;
            cipher.Key = key.GetBytes(_keySize / 8);
            cipher.IV = Encoding.ASCII.GetBytes(_vector);
            return cipher;
        }
    }
}

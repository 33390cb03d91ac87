/*
 * Symmetric helpers that encrypt a string to Rijndael ciphertext bytes and decrypt it back with a
 * caller-supplied key and IV. The library defaults apply: 128-bit blocks, CBC mode and PKCS7
 * padding. StreamWriter encodes the text as UTF-8 on the way in, and StreamReader decodes it on
 * the way out.
 */
using System;
using System.IO;

using System.Security.Cryptography;

public class StringEncryption {
    public static byte[] EncryptStringToBytes(string plainText, byte[] Key, byte[] IV)
    {
        // Null or empty input, key or IV throws ArgumentNullException, so an empty string cannot
        // be encrypted.
        if (plainText == null || plainText.Length <= 0)
            throw new ArgumentNullException("plainText");
        if (Key == null || Key.Length <= 0)
            throw new ArgumentNullException("Key");
        if (IV == null || IV.Length <= 0)
            throw new ArgumentNullException("Key");

        byte[] encrypted;

        // The key length picks the variant, so a 32-byte key gives 256-bit Rijndael; an
        // unsupported length makes the Key setter throw.
        using (RijndaelManaged rij = new RijndaelManaged())
        {
            rij.Key = Key;
            rij.IV = IV;

            ICryptoTransform encryptor = rij.CreateEncryptor(rij.Key, rij.IV);

            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(plainText);
                    }
                    // This is read only after the StreamWriter is disposed, because disposing it
                    // flushes the final padded block into the memory stream; reading earlier would
                    // miss that block.
                    encrypted = msEncrypt.ToArray();
                }
            }
        }
        
        return encrypted;
    }

    /// <summary>
    /// Reverses EncryptStringToBytes given the same key and IV. A wrong key or damaged bytes
    /// typically end in a CryptographicException from the padding check.
    /// </summary>
    public static string DecryptStringFromBytes(byte[] cipherText, byte[] Key, byte[] IV)
    {
        if(cipherText == null || cipherText.Length <= 0)
            throw new ArgumentNullException("cipherText");
        if (Key == null || Key.Length <= 0)
            throw new ArgumentNullException("Key");
        if (IV == null || IV.Length <= 0)
            throw new ArgumentNullException("Key");

        string plaintext = null;

        using(RijndaelManaged rij = new RijndaelManaged())
        {
            rij.Key = Key;
            rij.IV = IV;

            ICryptoTransform decryptor = rij.CreateDecryptor(rij.Key, rij.IV);

            using (MemoryStream msDecrypt = new MemoryStream(cipherText))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                {
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                    {
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }
        }

        return plaintext;
    }
}

/*
 * Encrypts a string to bytes and decrypts it back through StringEncryption, with the key and IV
 * derived from the stored password and salt.
 */
using System.Security.Cryptography;
using System;

public class Encrypter
{
	private static readonly byte[] SALT = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	
	private static readonly byte[] kPassword = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	
	public static byte[] Encrypt( string data )
	{
        using (RijndaelManaged rmCrypto = new RijndaelManaged())
        {
            // Casts each password byte to a char to build the PBKDF2 password string.
            char[] cs = new char[kPassword.Length];
            for (int i = 0; i < cs.Length; ++i)
            {
                cs[i] = (char)kPassword[i];
            }
            
            string ps = new string(cs);
            // Rfc2898DeriveBytes is PBKDF2: the first 32 bytes drawn become the 256-bit AES key
            // and the next 16 become the IV. Decrypt repeats these same steps in the same order,
            // so both methods get the same key and IV.
            Rfc2898DeriveBytes kir = new Rfc2898DeriveBytes(ps, SALT);
            rmCrypto.Key = kir.GetBytes(32);
            rmCrypto.IV = kir.GetBytes(16);
            return StringEncryption.EncryptStringToBytes(data, rmCrypto.Key, rmCrypto.IV);
        }
    }
    
    public static string Decrypt(byte[] data)
    {
        try
        {
            using (RijndaelManaged rmCrypto = new RijndaelManaged())
            {
                char[] cs = new char[kPassword.Length];
                for (int i = 0; i < cs.Length; ++i)
                {
                    cs[i] = (char)kPassword[i];
                }
            
                string ps = new string(cs);
                Rfc2898DeriveBytes kir = new Rfc2898DeriveBytes(ps, SALT);
                rmCrypto.Key = kir.GetBytes(32);
                rmCrypto.IV = kir.GetBytes(16); 
                return StringEncryption.DecryptStringFromBytes(data, rmCrypto.Key, rmCrypto.IV);
            }
        }
        catch (Exception)
        {
            return string.Empty;
        }
	}
}

/*
 * Round-trips save text through encryption and compression and checks how damaged data or a wrong
 * key is handled.
 */
using System.Security.Cryptography;
using Xunit;

// The save files' encryption and compression, as SaveGameWriter and SaveGameReader use them.
public class SaveFormatTests
{
	[Fact]
	public void EncrypterRoundTripsASaveAndReadsDamagedDataAsEmpty()
	{
		string save = "<save><level>Callejon</level><inventory>1,2,3</inventory></save>";
		byte[] data = Encrypter.Encrypt(save);
		Assert.NotEqual(System.Text.Encoding.UTF8.GetBytes(save), data);
		Assert.Equal(save, Encrypter.Decrypt(data));
		// Flipping the last byte damages the data; Decrypt must then return an empty string rather
		// than throw.
		data[data.Length - 1] ^= 0x5A;
		Assert.Equal(string.Empty, Encrypter.Decrypt(data));
	}

	[Fact]
	public void StringEncryptionNeedsTheSameKeyToReadBack()
	{
		byte[] key = new byte[32];
		byte[] iv = new byte[16];
		key[0] = 7;
		byte[] cipher = StringEncryption.EncryptStringToBytes("monday=3", key, iv);
		Assert.Equal("monday=3", StringEncryption.DecryptStringFromBytes(cipher, key, iv));
		// A single changed key byte must make decryption throw; ThrowsAny also accepts subclasses
		// of CryptographicException.
		key[0] = 8;
		Assert.ThrowsAny<CryptographicException>(() => StringEncryption.DecryptStringFromBytes(cipher, key, iv));
		// Empty plaintext is rejected with ArgumentNullException, not encrypted.
		Assert.Throws<System.ArgumentNullException>(() => StringEncryption.EncryptStringToBytes("", key, iv));
	}

	[Fact]
	public void CompressionRoundTripsText()
	{
		// The thousand repeated characters must shrink below 200 bytes, and the accented tail
		// checks that non-ASCII text survives the round trip.
		string text = new string('a', 1000) + "ñandú";
		byte[] zipped = Compression.Zip(text);
		Assert.True(zipped.Length < 200);
		Assert.Equal(text, Compression.Unzip(zipped));
	}
}

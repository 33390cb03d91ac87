/*
 * Compresses a string into GZip bytes and back, using UTF-8 for the text and in-memory streams on
 * both sides; CopyTo pumps data between streams in 4096-byte chunks until Read returns zero.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Normetix;

public class Compression : MonoBehaviour
{
	public static void CopyTo(Stream src, Stream dest)
	{
		byte[] bytes = new byte[4096];
		
		int cnt;
		
		while((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
		{
			dest.Write(bytes, 0, cnt);
		}
	}
	
	public static byte[] Zip(string str)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(str);
		
		using (MemoryStream msi = new MemoryStream(bytes))
		using (MemoryStream mso = new MemoryStream())
		{
			// The GZip stream must be disposed before mso.ToArray so that its final block is
			// written into mso.
			using(GZipStream gs = new GZipStream(mso, CompressionMode.Compress))
			{
                CopyTo(msi, gs);
			}

			return mso.ToArray();
		}
	}

	public static string Unzip(byte[] bytes)
	{
		using (MemoryStream msi = new MemoryStream(bytes))
		using (MemoryStream mso = new MemoryStream())
		{
			using(GZipStream gs = new GZipStream(msi, CompressionMode.Decompress))
			{
				CopyTo(gs, mso);
			}

			return Encoding.UTF8.GetString(mso.ToArray());
		}
	}
}

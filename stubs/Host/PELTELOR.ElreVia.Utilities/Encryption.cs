// Stands in for the host framework's Encryption helper: AES over a key derived from the given key text, the result as Base64.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
	public static class Encryption
	{
		private static readonly byte[] SALT = Encoding.UTF8.GetBytes("PELTELOR.ElreVia.Utilities.Encryption");

		public static string EncryptString(string stPlain, string stKey)
		{
			using (Aes aes = CreateAes(stKey))
			using (ICryptoTransform encryptor = aes.CreateEncryptor())
			{
				byte[] plain = Encoding.UTF8.GetBytes(stPlain ?? string.Empty);
				return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
			}
		}

		/// <summary>
		/// Throws a CryptographicException when the text was encrypted with another key.
		/// </summary>
		public static string DecryptString(string stEncrypted, string stKey)
		{
			using (Aes aes = CreateAes(stKey))
			using (ICryptoTransform decryptor = aes.CreateDecryptor())
			{
				byte[] encrypted = Convert.FromBase64String(stEncrypted);
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length));
			}
		}

		private static Aes CreateAes(string stKey)
		{
			Aes aes = Aes.Create();
			using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(stKey, SALT, 1000))
			{
				aes.Key = derive.GetBytes(32);
				aes.IV = derive.GetBytes(16);
			}
			return aes;
		}
	}
}

using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Fenvetra.AdStation.AdServing
{
	/// <summary>
	/// Summary description for UrlConverter.
	/// </summary>
	public sealed class UrlConverter
	{
		public UrlConverter()
		{
		}

		/// <summary>
		/// EncodeUrl and DecodeUrl return null for null or empty input rather than an empty string,
		/// so callers must check for null.
		/// </summary>
		public static string EncodeUrl(string url)
		{
			if(url == null || url.Length == 0)
				return null;

			// This key string must match the one in DecodeUrl; changing it makes every URL encoded
			// earlier fail to decode.
			return EncryptString(url, "ENCRYPTION_KEY_PLACEHOLDER");
		}

		public static string DecodeUrl(string url)
		{
			if(url == null || url.Length == 0)
				return null;

			return DecryptString(url, "ENCRYPTION_KEY_PLACEHOLDER");
		}

		private static string EncryptString(string inputString, string password)
		{
			// First we need to turn the input string into a byte array.
			byte[] plainText = System.Text.Encoding.Unicode.GetBytes(inputString);

			// We are using Salt to make it harder to guess our key
			// using a dictionary attack, trying to guess a password
			// by enumerating all possible words.
			byte[] salt = Encoding.ASCII.GetBytes(password.Length.ToString());

			// The PasswordDeriveBytes class uses a proprietary technique
			// to transform a password into a key.
			PasswordDeriveBytes secretKey = new PasswordDeriveBytes(password, salt);

			// Create a new Rijndael object to perform the encryption.
			// Rijndael is a symmetric cipher. That means the
			// same key is used for both encryption and decryption.
			// Symmetric keys are much faster than public/private keys, so
			// they are used to encrypt mass amounts of data.
			// The Key and IV properties are set randomly upon
			// initialization, but we set specific ones using our
			// password so we can decrypt later.
			RijndaelManaged Cipher = new RijndaelManaged();
			// Key and IV come from one derived byte stream, 32 bytes then 16, and DecryptString
			// must draw them in the same order to get the same pair.
			ICryptoTransform Encryptor = Cipher.CreateEncryptor(
			secretKey.GetBytes(32), secretKey.GetBytes(16));

			// This is our encryption method.
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, Encryptor, CryptoStreamMode.Write);
			cryptoStream.Write(plainText, 0, plainText.Length);
			// FlushFinalBlock pads and writes the last block; without it the ciphertext is cut
			// short. A 10-char URL is 20 UTF-16 bytes, padded to 32, then 44 Base64 chars.
			cryptoStream.FlushFinalBlock();

			// Now get the bytes from the memory stream.
			byte[] cipherBytes = memoryStream.ToArray();

			// Turn the encrypted byte array into a base64-encoded string
			// because we are going across the internet with these bytes and
			// can't assume they will get there without being modified.
			string encryptedString = Convert.ToBase64String(cipherBytes);

			// Be sure to close our stream objects.
			memoryStream.Close();
			cryptoStream.Close();

			return encryptedString;
		}

		private static string DecryptString(string inputString, string password)
		{
			// First we must turn our Base64-encoded string back into a byte array.
			RijndaelManaged Cipher = new RijndaelManaged();
			// Input that isn't valid Base64 throws FormatException here; a wrong key or altered
			// data usually throws CryptographicException once padding is checked.
			byte[] cipherBytes = Convert.FromBase64String(inputString);
			// Create an array to hold the decrypted byte data.
			byte[] inputBytes = new byte[cipherBytes.Length];

			// Since we used the Salt to encrypt, we must supply the same
			// Salt here.
			byte[] salt = System.Text.Encoding.ASCII.GetBytes(
			password.Length.ToString());

			// Since we used our password, as well, to encrypt, we must
			// supply that same password in order to decrypt.
			PasswordDeriveBytes secretKey = new PasswordDeriveBytes(password, salt);

			// Same 32-then-16 draw order as in EncryptString.
			ICryptoTransform Decryptor = Cipher.CreateDecryptor(
			secretKey.GetBytes(32), secretKey.GetBytes(16));

			MemoryStream memoryStream = new MemoryStream(cipherBytes);
			CryptoStream cryptoStream = new CryptoStream(
			memoryStream, Decryptor, CryptoStreamMode.Read);

			// Since at this point we don't know what the size of decrypted data
			// will be, allocate the buffer long enough to hold ciphertext;
			// plaintext is never longer than ciphertext.
			int decryptedByteCount = cryptoStream.Read(inputBytes, 0, inputBytes.Length);

			// Only decryptedByteCount bytes are decoded, because the buffer is sized to the
			// ciphertext and padding is stripped.
			string plainText = System.Text.Encoding.Unicode.GetString(inputBytes, 0, decryptedByteCount);

			memoryStream.Close();
			cryptoStream.Close();

			return plainText;
		}
	}
}

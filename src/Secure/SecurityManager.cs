/*
 * Encrypts and decrypts pref values as Base64 text with Rijndael in CBC mode. Both directions
 * rebuild the same 32-byte key from the password and salt with Rfc2898DeriveBytes and use the same
 * fixed IV, so a value encrypted here decrypts with the matching call. Value types are encrypted
 * through their ToString text and converted back with Convert.ChangeType.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;

namespace Secure
{
	/// <summary>
	/// This class is responsible for data encryption/decryption
	/// </summary>
	public static class SecurityManager
	{

		private static readonly string PASSWORD_HASH = "PASSWORD_PLACEHOLDER";
		private static readonly string SALT_KEY = "SALT_PLACEHOLDER";
		private static readonly string IV_KEY = "IV_PLACEHOLDER16";

		public static string Encrypt (ValueType value)
		{
			return Encrypt (value.ToString ());
		}

		public static string Encrypt (string plainText)
		{
			byte[] encryptedBytes;
			byte[] encodeText = Encoding.UTF8.GetBytes (plainText);
			// The key is derived again on every call; changing the password, salt or IV makes
			// every stored value unreadable.
			DeriveBytes SecretKey = new Rfc2898DeriveBytes (PASSWORD_HASH, Encoding.ASCII.GetBytes (SALT_KEY));
			byte[] secretKeyBytes = SecretKey.GetBytes (32);
			// Zero padding fills out the last 16-byte block. For example, "42" becomes 2 bytes
			// plus 14 zeros, one cipher block, and a 24-character Base64 string.
			RijndaelManaged Symmetric = new RijndaelManaged () { Mode = CipherMode.CBC, Padding = PaddingMode.Zeros };
			ICryptoTransform Encryptor = Symmetric.CreateEncryptor (secretKeyBytes, Encoding.ASCII.GetBytes (IV_KEY));
			
			using (MemoryStream memoryStream = new MemoryStream ()) {
				using (CryptoStream cryptoStream = new CryptoStream (memoryStream, Encryptor, CryptoStreamMode.Write)) {
					cryptoStream.Write (encodeText, 0, encodeText.Length);
					// FlushFinalBlock must come before ToArray, or the final padded block would be
					// missing from the output.
					cryptoStream.FlushFinalBlock ();
					
					encryptedBytes = memoryStream.ToArray ();
					
					cryptoStream.Close ();
				}
				memoryStream.Close ();
			}
			
			return Convert.ToBase64String (encryptedBytes);  
		}

		public static void Decrypt<ValueType>(String encryptedText, out ValueType value)
		{
			String stringValue = string.Empty;
			Decrypt(encryptedText, out stringValue);
			try 
			{
                // The decrypted text is converted to the requested type; an InvalidCastException
                // yields the type's default, such as 0 for int.
                value = (ValueType)System.Convert.ChangeType(stringValue, typeof(ValueType));
			}
			catch (InvalidCastException)
			{
				value = default(ValueType);
			}
		}

		public static void Decrypt (string encryptedText, out string value)
		{
			byte[] plainTextBytes;
			byte[] EncryptedBytes = System.Convert.FromBase64String (encryptedText);
			DeriveBytes SecretKey = new Rfc2898DeriveBytes (PASSWORD_HASH, Encoding.ASCII.GetBytes (SALT_KEY));
			byte[] secretKeyBytes = SecretKey.GetBytes (32);
			// No padding is removed while decrypting, so the trailing zero bytes added by Encrypt
			// come back and are stripped by TrimEnd below.
			RijndaelManaged Symmetric = new RijndaelManaged () { Mode = CipherMode.CBC, Padding = PaddingMode.None };
			
			ICryptoTransform Decryptor = Symmetric.CreateDecryptor (secretKeyBytes, Encoding.ASCII.GetBytes (IV_KEY));
			
			MemoryStream memoryStream = new MemoryStream (EncryptedBytes);
			
			CryptoStream cryptoStream = new CryptoStream (memoryStream, Decryptor, CryptoStreamMode.Read);
			
			// The buffer is as long as the ciphertext, which under zero padding is never shorter
			// than the plaintext; only decryptedByteCount bytes are decoded.
			plainTextBytes = new byte[EncryptedBytes.Length];
			
			int decryptedByteCount = cryptoStream.Read (plainTextBytes, 0, plainTextBytes.Length);

			memoryStream.Close ();
			cryptoStream.Close ();
			
			value = Encoding.UTF8.GetString (plainTextBytes, 0, decryptedByteCount)
						.TrimEnd ("\0".ToCharArray ());

		}
    }
}

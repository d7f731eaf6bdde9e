/*
 * Wraps Unity PlayerPrefs so that bools, ints, floats and strings can be stored encrypted through
 * SecurityManager or passed through unchanged. Encrypted values of every type are saved as
 * PlayerPrefs strings, so a key must be read with the same isEncrypted flag it was written with.
 * Getters without a default return a sentinel for a missing key, while the default-taking
 * overloads return that default.
 */
using UnityEngine;

namespace Secure
{
	/// <summary>
	/// This class helps you to securely store and retrieve playerprefs. By default, all the values are encrypted
	/// via AES encryption algorithm. You can preserve this behavior, or you can switch off encryption for each method.
	/// </summary>
	/// <example>
	/// <code>SecurePlayerPrefs.SetBool("Health", true);
	/// var value = SecurePlayerPrefs.GetBool("Health");</code>
	/// </example>
	public static class SecurePlayerPrefs
	{
		#region Public Functions

		/// <summary>
		/// Bools are stored as ints, 1 for true and 0 for false, so they share the int encryption
		/// path.
		/// </summary>
		public static void SetBool (string key, bool value, bool shouldEncrypt = true)
		{
			SetInt (key, value == true ? 1 : 0, shouldEncrypt);

		}

		/// <summary>
		/// Returns true only when the stored int is exactly 1; a missing key yields int.MinValue
		/// and so false.
		/// </summary>
		public static bool GetBool (string key, bool isEncrypted = true)
		{
			return GetInt (key, isEncrypted) == 1;
		}

		public static bool GetBool (string key, bool defaultValue, bool isEncrypted = true)
		{
			return GetInt (key, defaultValue == true ? 1 : 0, isEncrypted) == 1;
		}

		public static void SetInt (string key, int value, bool shouldEncrypt = true)
		{
			if (shouldEncrypt) {
				PlayerPrefs.SetString (key, SecurityManager.Encrypt (value));
				
			} else {
				PlayerPrefs.SetInt (key, value);
			}
		}

		public static int GetInt (string key, bool isEncrypted = true)
		{
			// A missing key returns int.MinValue, which can't be told apart from a stored
			// int.MinValue.
			if (PlayerPrefs.HasKey (key)) {
				int value;

				if (isEncrypted) {
					// Decrypt turns the decrypted text back into an int through
					// Convert.ChangeType; an InvalidCastException from that conversion gives 0.
					SecurityManager.Decrypt (PlayerPrefs.GetString (key), out value);

				} else {
					value = PlayerPrefs.GetInt (key);
				}

				return value;

			} else {
				return int.MinValue;
			}
		}

		public static int GetInt (string key, int defaultValue, bool isEncrypted = true)
		{
			// The default is returned only when the key is missing; if the key exists, the stored
			// value replaces it.
			int value = defaultValue;

			if (PlayerPrefs.HasKey (key)) {
				if (isEncrypted) {
					SecurityManager.Decrypt (PlayerPrefs.GetString (key), out value);

				} else {
					value = PlayerPrefs.GetInt (key, defaultValue);
				}
			}

			return value;
		}

		public static void SetFloat (string key, float value, bool shouldEncrypt = true)
		{
			if (shouldEncrypt) {
				PlayerPrefs.SetString (key, SecurityManager.Encrypt (value));

			} else {
				PlayerPrefs.SetFloat (key, value);
			}
		}

		public static float GetFloat (string key, bool isEncrypted = true)
		{
			if (PlayerPrefs.HasKey (key)) {
				float value;

				if (isEncrypted) {
					SecurityManager.Decrypt (PlayerPrefs.GetString (key), out value);
				} else {
					value = PlayerPrefs.GetFloat (key);
				}

				return value;

			} else {
				// A missing key returns float.MinValue, the most negative float, not a value near
				// zero.
				return float.MinValue;
			}
		}

		public static float GetFloat (string key, float defaultValue, bool isEncrypted = true)
		{
			float value = defaultValue;

			if (PlayerPrefs.HasKey (key)) {
				if (isEncrypted) {
					SecurityManager.Decrypt (PlayerPrefs.GetString (key), out value);

				} else {
					value = PlayerPrefs.GetFloat (key, defaultValue);
				}
			}

			return value;
		}

		public static void SetString (string key, string value, bool shouldEncrypt = true)
		{
			if (shouldEncrypt) {
				PlayerPrefs.SetString (key, SecurityManager.Encrypt (value));

			} else {
				PlayerPrefs.SetString (key, value);
			}
		}

		public static string GetString (string key, bool isEncrypted = true)
		{
			if (PlayerPrefs.HasKey (key)) {
				string value;

				if (isEncrypted) {
					SecurityManager.Decrypt (PlayerPrefs.GetString (key), out value);

				} else {
					value = PlayerPrefs.GetString (key);

				}

				return value;
			} else {
				// A missing key returns an empty string, which can't be told apart from a stored
				// empty string.
				return string.Empty;
			}
		}

		public static string GetString (string key, string defaultValue, bool isEncrypted = true)
		{
			string value = defaultValue;

			if (PlayerPrefs.HasKey (key)) {
				if (isEncrypted) {
					SecurityManager.Decrypt (PlayerPrefs.GetString (key), out value);

				} else {
					value = PlayerPrefs.GetString (key, defaultValue);
				}
			}

			return value;
		}

		/// <summary>
		/// Removes all keys and values from the preferences. Use with caution.
		/// </summary>
		public static void DeleteAll ()
		{
			// Clears every PlayerPrefs key, including unencrypted ones, not just values set
			// through this class.
			PlayerPrefs.DeleteAll ();
		}

		public static void DeleteKey (string key)
		{
			PlayerPrefs.DeleteKey (key);
		}

		public static bool HasKey (string key)
		{
			return PlayerPrefs.HasKey (key);
		}

		public static void Save ()
		{
			PlayerPrefs.Save ();
		}

		#endregion

	}
}

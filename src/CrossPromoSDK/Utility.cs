using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

namespace CrossPromoSDK
{
	public static class Utility
	{
		#region Private Members
		static string subFolderName = "CrossPromoAds";
		#endregion /* Private Members */

		#region Public Methods

		/// <summary>
		/// Gets the complete image download path using the local file path and image name.
		/// </summary>
		/// <returns>The image download path.</returns>
		/// <param name="imageName">Image name.</param>
		public static string GetImageDownloadPath(string imageName)
		{
			string folderPath = Path.Combine (Application.persistentDataPath, subFolderName);
			string finalPath = Path.Combine (folderPath, imageName);

			Log ("ImageCacheUtils", "GetImageDownloadPath", finalPath);

			return finalPath;
		}

		/// <summary>
		/// Checks if the sub directory is existing under the local files path and creates it if it doesnt exist.
		/// </summary>
		public static void CreateDirectoryIfNotExists()
		{
			string folderPath = Path.Combine (Application.persistentDataPath, subFolderName);

			if (!Directory.Exists (folderPath)) 
			{
				Directory.CreateDirectory (folderPath);
			}
		}

		/// <summary>
		/// Deletes the given file if it exists.
		/// </summary>
		public static void DeleteExistingImage(string fileName)
		{
			if (File.Exists (fileName))
				File.Delete (fileName);		
		}

		/// <summary>
		/// Returns the SHA1 string of the given file. 
		/// </summary>
		public static string GetSHA1Hash(string fileName)
		{
			using (FileStream stream = File.OpenRead(fileName))
			{
				using (var shaCalculator = new SHA1Managed())
				{
					byte[] hashBytes = shaCalculator.ComputeHash (stream);
					string str = System.BitConverter.ToString (hashBytes).Replace ("-", string.Empty);

					Log ("ImageCacheUtils", "GetSHA1Hash", "SHA1 hash: " + str);

					return str;
				}
			}
		}

		public static GameObject CreateChildUI(GameObject prefab, Transform parent)
		{
			GameObject go = GameObject.Instantiate (prefab, parent);
			go.transform.localScale = Vector3.one;
			RectTransform rect = go.GetComponent<RectTransform> ();
			rect.anchoredPosition = Vector2.zero;
			rect.sizeDelta = Vector2.one;

			return go;
		}

		public static void Log(string className, string methodName, string message)
		{
		}

		#endregion /* Public Methods */
	}
}

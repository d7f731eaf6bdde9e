using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using CrossPromoSDK;

[RequireComponent (typeof(Image))]
public class LazyImageLoader : MonoBehaviour
{
	public Action OnImageLoaded = null;

	#region Private Members

	[SerializeField]
	private Image image;

	#endregion /* Private Members */

	#region Public Methods

	/// <summary>
	/// Load an image from url or local file. 
	/// </summary>
	/// <param name="imgRes">Image resource object containing image name, image url and hash</param>
	public void LoadImage(ImageResource imgRes)
	{
		Sprite sprite = GetLocalIfExists (imgRes);

		if (sprite != null)
		{
			Utility.Log ("SmartImageCache", "LoadImageWithType", "local image: " + imgRes.ImageName);

			SetSprite (sprite);

		}
		else if (sprite == null)
			StartCoroutine (DownloadAndSaveImage (imgRes));
	}

	public void ResetImage()
	{
		image.sprite = null;
	}

	#endregion /* Public Methods */

	#region Private Methods

	/// <summary>
	/// Downloads the file from url and saves it to local path.
	/// </summary>
	private IEnumerator DownloadAndSaveImage (ImageResource imgRes)
	{
		Utility.Log ("SmartImageCache", "DownloadAndSaveImage", "Downloading image: " + imgRes.ImageName);

		WWW www = new WWW (imgRes.ImageURL);
		yield return www;

		if (string.IsNullOrEmpty (www.error))
		{
			Texture2D texture = www.texture;
			byte[] bytes = texture.EncodeToPNG ();

			// create directory if not exists
			Utility.CreateDirectoryIfNotExists ();

			//Write the bytes to the file generated from local path
			File.WriteAllBytes (Utility.GetImageDownloadPath(imgRes.ImageName), bytes);

			SetSprite (Sprite.Create (
				texture,
				new Rect (0, 0, 
					texture.width, 
					texture.height), 
				new Vector2 (0.5F, 0.5F)));
		}
		else
		{
			Utility.Log ("SmartImageCache", "DownloadAndSaveImage", "Error while downloading image. ERROR: " + www.error);
		}
	}

	private void SetSprite(Sprite sp)
	{
		image.sprite = sp;

		if (OnImageLoaded != null)
			OnImageLoaded ();
	}

	/// <summary>
	/// Returns the local image for the given image resource, null if not exists.
	/// </summary>
	/// <returns>The local image.</returns>
	/// <param name="imgRes">Image resource.</param>
	private Sprite GetLocalIfExists(ImageResource imgRes)
	{
		string imageDownloadPath = Utility.GetImageDownloadPath (imgRes.ImageName);

		if (File.Exists (imageDownloadPath))
		{
			// compare image hash if exists
			if (imgRes.Hash.Equals( Utility.GetSHA1Hash (imageDownloadPath) ) )
			{
				Texture2D tex = new Texture2D (2, 2);
				// load image
				tex.LoadImage (File.ReadAllBytes (imageDownloadPath));

				Sprite sprite = Sprite.Create (
					tex,
					new Rect (0, 0, 
						tex.width,
						tex.height), 
					new Vector2 (0.5F, 0.5F));

				return sprite;
			}
			else

				// hash is different - delete existing image
				Utility.DeleteExistingImage(imageDownloadPath);
		}

		return null;
	}

	#endregion /* Private Methods */
}

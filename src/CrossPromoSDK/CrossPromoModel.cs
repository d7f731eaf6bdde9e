/*
 * Turns one entry of a parsed JSON promo feed into a model that callers can only read.
 * CreateObjectFromDictionary reads the numeric id and the store ids. For each image it re-parses
 * the nested JSON into its own dictionary, tags it with a file name built from the id, and hands
 * it to ImageResource.CreateObjectFromDictionary. The banner, list item and icon images are
 * required, while the two interstitial images are optional and stay null when their key is absent.
 * Every property has a private setter, so only this class fills them.
 */
using System.Collections.Generic;
using UnityEngine;

using Newtonsoft.Json;

namespace CrossPromoSDK
{
	public class CrossPromoModel
	{
		#region Private Methods

		/// <summary>
		/// Constructor to prevent instantiation of this class. 
		/// </summary>

		private CrossPromoModel()
		{
		}

		private CrossPromoModel (long id, string gameName, string gameGenre, string androidID, string appleID, ImageResource banner, ImageResource portraitInter, ImageResource landscapeInter, ImageResource listItem)
		{
			ID = id;
			GameName = gameName;
			AndroidID = androidID;
			AppleID = appleID;
			BannerImage = banner;
			PortraitInterImage = portraitInter;
			LandscapeInterImage = landscapeInter;
			ListItemImage = listItem;
		}

		/// <summary>
		/// Create the object from dictionary which is made from the JSON data. 
		/// </summary>
		/// <param name="dict">Dictionary.</param>
		static public CrossPromoModel CreateObjectFromDictionary (Dictionary<string, object> dict)
		{
			// The parameterless constructor is used so that the ID can be set first and then
			// reused to build each image name below.
			CrossPromoModel obj = new CrossPromoModel();

			// The value goes through ToString and long.Parse, so a missing "_id" key throws
			// KeyNotFoundException and non-numeric text throws FormatException.
			obj.ID = long.Parse( dict["_id"].ToString() );
			obj.AndroidID = dict["androidID"].ToString();
			obj.AppleID = dict["appleID"].ToString();
			obj.GameName = dict["gameName"].ToString();

			// The nested object is turned back into JSON text and parsed again, then "_imgName" is
			// added so the cached file name follows the ID; for example, ID 42 gives "42_banner".
			// Add throws if the feed object already has an "_imgName" key.
			Dictionary<string, object> bannerImgDict = JsonConvert.DeserializeObject<Dictionary<string, object>> (dict["bannerImage"].ToString());
			bannerImgDict.Add("_imgName", obj.ID + "_banner");

			Dictionary<string, object> listImgDict = JsonConvert.DeserializeObject<Dictionary<string, object>> (dict["listItemImage"].ToString());
			listImgDict.Add("_imgName", obj.ID + "_listItem");

			Dictionary<string, object> iconImgDict = JsonConvert.DeserializeObject<Dictionary<string, object>> (dict["iconImage"].ToString());
			iconImgDict.Add("_imgName", obj.ID + "_icon");

			obj.BannerImage = ImageResource.CreateObjectFromDictionary (bannerImgDict);
			obj.ListItemImage = ImageResource.CreateObjectFromDictionary (listImgDict);
			obj.IconImage = ImageResource.CreateObjectFromDictionary (iconImgDict);
			// The interstitial keys may be missing from the feed, so these two images go through
			// the helper that returns null instead of throwing.
			obj.PortraitInterImage = CreateOptionalImage (dict, "portraitInterImage", obj.ID + "_portraitInter");
			obj.LandscapeInterImage = CreateOptionalImage (dict, "landscapeInterImage", obj.ID + "_landscapeInter");

			return obj;
		}

		/// <summary>
		/// The interstitial images are optional in the feed; a missing one stays null.
		/// </summary>
		static ImageResource CreateOptionalImage (Dictionary<string, object> dict, string key, string imageName)
		{
			// Only a missing key gives null; a key that is present is parsed and tagged exactly
			// like the required images.
			if (!dict.ContainsKey (key))
				return null;
			Dictionary<string, object> imgDict = JsonConvert.DeserializeObject<Dictionary<string, object>> (dict[key].ToString());
			imgDict.Add("_imgName", imageName);
			return ImageResource.CreateObjectFromDictionary (imgDict);
		}

		#endregion /* Private Methods */

		#region Public Properties

		/// <summary>
		/// Also used as the prefix of every image file name built above.
		/// </summary>
		public long ID {
			get;
			private set;
		}

		public string GameName {
			get;
			private set;
		}

		public string AndroidID {
			get;
			private set;
		}

		public string AppleID {
			get;
			private set;
		}

		public ImageResource IconImage {
			get;
			private set;
		}

		public ImageResource BannerImage {
			get;
			private set;
		}

		public ImageResource PortraitInterImage {
			get;
			private set;
		}

		public ImageResource LandscapeInterImage {
			get;
			private set;
		}

		public ImageResource ListItemImage {
			get;
			private set;
		}

		#endregion /* Public Properties */
	}
}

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
			ListItemImage = listItem;
		}

		/// <summary>
		/// Create the object from dictionary which is made from the JSON data. 
		/// </summary>
		/// <param name="dict">Dictionary.</param>
		static public CrossPromoModel CreateObjectFromDictionary (Dictionary<string, object> dict)
		{
			CrossPromoModel obj = new CrossPromoModel();

			obj.ID = long.Parse( dict["_id"].ToString() );
			obj.AndroidID = dict["androidID"].ToString();
			obj.AppleID = dict["appleID"].ToString();
			obj.GameName = dict["gameName"].ToString();

			Dictionary<string, object> bannerImgDict = JsonConvert.DeserializeObject<Dictionary<string, object>> (dict["bannerImage"].ToString());
			bannerImgDict.Add("_imgName", obj.ID + "_banner");

			Dictionary<string, object> listImgDict = JsonConvert.DeserializeObject<Dictionary<string, object>> (dict["listItemImage"].ToString());
			listImgDict.Add("_imgName", obj.ID + "_listItem");

			Dictionary<string, object> iconImgDict = JsonConvert.DeserializeObject<Dictionary<string, object>> (dict["iconImage"].ToString());
			iconImgDict.Add("_imgName", obj.ID + "_icon");

			obj.BannerImage = ImageResource.CreateObjectFromDictionary (bannerImgDict);
			obj.ListItemImage = ImageResource.CreateObjectFromDictionary (listImgDict);
			obj.IconImage = ImageResource.CreateObjectFromDictionary (iconImgDict);

			return obj;
		}

		#endregion /* Private Methods */

		#region Public Properties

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

		public ImageResource ListItemImage {
			get;
			private set;
		}

		#endregion /* Public Properties */
	}
}

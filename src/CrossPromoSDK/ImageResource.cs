using System.Collections.Generic;
using UnityEngine;

namespace CrossPromoSDK
{
	public class ImageResource
	{
		#region Private Methods

		/// <summary>
		/// Constructor to prevent instantiation of this class. 
		/// </summary>
		private ImageResource()
		{
			Hash = string.Empty;
			ImageURL = Hash;
			ImageName = ImageURL;
		}

		/// <summary>
		/// Create the object from dictionary which is made from the JSON data. 
		/// </summary>
		/// <param name="dict">Dictionary.</param>
		static public ImageResource CreateObjectFromDictionary(Dictionary<string, object> dict)
		{
			return new ImageResource() {
				ImageName = dict["_imgName"].ToString(),
				ImageURL = dict["imageURL"].ToString(),
				Hash = dict["hash"].ToString()
			};
		}

		#endregion /* Private Methods */

		#region Public Properties

		public string ImageName {
			get;
			private set;
		}

		public string ImageURL {
			get;
			private set;
		}

		public string Hash {
			get;
			private set;
		}

		#endregion /* Public Properties */
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Secure;
using Newtonsoft.Json;

namespace CrossPromoSDK
{
	/// <summary>
	/// Fetches the cross promoted data from the cloud.
	/// </summary>
	internal class ServerData : MonoBehaviour
	{
		#region Private Members
		
		public event Action<List<CrossPromoModel>> OnDataLoadedSuccess;

		public event Action OnDataLoadedFailed;

		private static ServerData _instance;

		// This is the base url of the database
		private string baseURL = "https://crosspromo-prod.example/";

		#endregion /* Private Members */

		#region Protected Methods

		void Awake () 
		{
			if (_instance == null)
				_instance = this;
			else 
			{
				DestroyImmediate (this.gameObject);	
			}
		}

		#endregion /* Protected Methods */

		#region Public Properties

		public static ServerData SharedInstance
		{
			get {
				return _instance;
			}
		}

		#endregion /* Public Properties */

		#region Private Methods

		public void Init()
		{
			if ( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
				StartCoroutine (FetchDataIfRequired ());
			else
			{
				if (OnDataLoadedFailed != null)
					OnDataLoadedFailed ();
			}
		}

		/// <summary>
		/// Fetches the data only if data is changed. Checks for the server version number to see if new data has to be fetched. 
		/// </summary>
		private IEnumerator FetchDataIfRequired()
		{
			WWW www = new WWW (baseURL + "version.json");
			yield return www;

			if (www.isDone)
			{
				if (!string.IsNullOrEmpty (www.error))
				{
					// error while fetching version data - fetch the cross promoted data now
					StartCoroutine (FetchData());
				}
				else
				{
					int serverVersion = int.Parse (www.text);
					int myVersion = SecurePlayerPrefs.GetInt ("version", -1, true);

					if (serverVersion != myVersion)
					{
						StartCoroutine (FetchData (serverVersion));
					}
					else
					{
						var data = ParseData (SecurePlayerPrefs.GetString ("myCrossPromos", true));

						// return the parsed model objects using the callback.
						if (OnDataLoadedSuccess != null)
							OnDataLoadedSuccess (data);
					}
				}
			}
		}

		/// <summary>
		/// Fetches the data from the server and parses it.
		/// </summary>
		private IEnumerator FetchData(int version = -1)
		{
			WWW www = new WWW (baseURL + "crossPromos.json");

			yield return www;

			if (www.isDone)
			{
				if (!string.IsNullOrEmpty (www.error))
				{
					if (OnDataLoadedFailed != null)
						OnDataLoadedFailed ();

					yield break;
				}

				// Parse the data from the www text.
				var data = ParseData (www.text);

				if (OnDataLoadedSuccess != null)
				{
					OnDataLoadedSuccess (data);

					// save the current data and its server version.
					SecurePlayerPrefs.SetString("myCrossPromos", www.text, true);

					if (version != -1)
						SecurePlayerPrefs.SetInt ("version", version, true);
				}
			}
		}

		/// <summary>
		/// Parses the data into CrossPromoModel objects.
		/// </summary>
		/// <param name="data">www text.</param>
		private List<CrossPromoModel> ParseData(string data)
		{
			//to save the parsed models
			List<CrossPromoModel> modelList = new List<CrossPromoModel>();

			//Deserialize the retrieved json to a list. 
			List<object> deserializedData = JsonConvert.DeserializeObject<List<object>> (data);

			for(int i = 0; i < deserializedData.Count; i++)
			{
				//Deserialize again to make it a dictionary object.
				Dictionary<string,object> dict = JsonConvert.DeserializeObject<Dictionary<string,object>> (deserializedData [i].ToString ());

				string myPlatformID = string.Empty;

				#if UNITY_ANDROID
				myPlatformID = dict["androidID"].ToString();
				#endif
				if (Application.platform == RuntimePlatform.IPhonePlayer)
					myPlatformID = dict["appleID"].ToString();

				//Parse the data only if data for the current platform is available.
				if(bool.Parse(dict ["_isEnabled"].ToString()) && !string.IsNullOrEmpty(myPlatformID))
				{
					//Create the object from dictionary - JSON data
					CrossPromoModel model = CrossPromoModel.CreateObjectFromDictionary (dict);

					//add to the list.
					modelList.Add (model);
				}
			}

			return modelList;
		}

		#endregion /* Private Methods */
	}
}

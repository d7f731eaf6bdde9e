/*
 * Holds the game's inspector-set settings for rate-us IDs, local notifications, in-app purchases,
 * ads and cross-promotion in one singleton that persists across scenes, and exposes each as a
 * read-only property. AccountTitle names the publisher accounts: ServerData chooses its server
 * address from it, and SupportEmail maps it to a contact address.
 */
using UnityEngine;
using LocalNotifications;
using System.Collections.Generic;

/// <summary>
/// Publisher accounts. ServerData.Init switches to its alternate base address for two of the four
/// values.
/// </summary>
public enum AccountTitle { CaldaTro, RaldeRen, IxveTia, SelleLin }

namespace StarterPack
{
	public class Configuration : MonoBehaviour 
	{
		#region Privates

		static Configuration _instance;
		
		#region Common Settings
		
		[SerializeField] Texture2D gameIcon;

		[Header("Rate us")]
		[SerializeField] private string iOSAppID = string.Empty;

		[SerializeField] private string androidAppID = string.Empty;

		#endregion
		#region Local Notifications

		[Header("Local Notifications")]
		[SerializeField] bool isEnabled = true;
		[SerializeField] List<LocalNotificationModel> localNotifiactions;
		
		#endregion
		[Header("InApp Purchase")]
		#region InApp Purchase

		[SerializeField] string androidSecretKey;

		[SerializeField] List<string> androidSKU;

		[SerializeField] List<string> iosProductID;

		#endregion
		#region Ads Manager

		[Header("Publisher Account Settings")]
		[SerializeField] AccountTitle accountUsed = AccountTitle.IxveTia;

		[Header("Ads Manager")]
		[SerializeField] string gameID;

		/// <summary>
		/// Defaults to true, so a newly added component starts in test mode.
		/// </summary>
		[SerializeField] bool isTestEnabled = true;

		[Header("Banner Ad Settings")]
		[SerializeField] Banner[] banners;

		[Header("Rewarded Video Settings")]

		[Tooltip("Reward amount")]
		[SerializeField]int videoReward;

		#endregion
		[Header("Cross Promotion")]
		#region Cross Promo

		[SerializeField]long crossPromoID;

		[SerializeField]Sprite moreGamesLocalImage;

		#endregion

		#endregion

		#region Publics
		
		#region Common Settings
		public static Configuration SharedInstance {
			get {
				return _instance;
			}
		}

		public string IOSAppID{
			get {
				return iOSAppID;
			}
		}

		public string AndroidAppID{
			get {
				return androidAppID;
			}
		}

		public string SupportEmail {
			get {
				var email = string.Empty;
				// Reads the account from AdsManager, not from this component's accountUsed field,
				// so the two can differ. An account outside the four cases gives an empty string.
				switch (AdsManager.SharedInstance.AccountUsed) {
				case AccountTitle.CaldaTro:
					email = "support1@mail.example";
					break;
				case AccountTitle.RaldeRen:
					email = "support2@mail.example";
					break;
				case AccountTitle.IxveTia:
					email = "support3@mail.example";
					break;
				case AccountTitle.SelleLin:
					email = "support4@mail.example";
					break;
				}
				return email;
			}
		}
		#endregion
		#region Local Notifications
		public bool IsLocalNotificationsEnabled{
			get{
				return isEnabled;
			}
		}

		public Texture2D GameIcon{
			get{
				return gameIcon;
			}
		}

		/// <summary>
		/// Returns the serialized list itself, so changes made by callers alter this component's
		/// list; the same holds for the other list properties.
		/// </summary>
		public List<LocalNotificationModel> LocalNotifiactions{
			get{
				return localNotifiactions;
			}
		}
		
		#endregion
		#region InApp Purchase
		public string AndroidSecretKey{
			get{
				return androidSecretKey;
			}
		}

		public List<string> AndroidSKU{
			get{
				return androidSKU;
			}
		}

		public List<string> IosProductID{
			get{
				return iosProductID;
			}
		}
		#endregion
		#region Ads Manager
		public string GameID{
			get{
				return gameID;
			}
		}

		public bool IsTestEnabled{
			get{
				return isTestEnabled;
			}
		}

		public Banner[] Banners{
			get{
				return banners;
			}
		}

		public int VideoReward{
			get{
				return videoReward;
			}
		}

		public AccountTitle AccountUsed {
			get {
				return accountUsed;
			}
		}
		#endregion
		#region Cross Promo

		public long CrossPromoID{
			get{
				return crossPromoID;
			}
		}

		public Sprite MoreGamesLocalImage{
			get{
				return moreGamesLocalImage;
			}
		}
		
		#endregion

		#endregion

		#region Unity Callbacks
		/// <summary>
		/// The first instance persists across scene loads; a later duplicate destroys its whole
		/// game object immediately, so SharedInstance stays on the first.
		/// </summary>
		void Awake ()
		{
			if (_instance == null)
			{
				_instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else
			{
				DestroyImmediate (gameObject);
			}
	
		}
		#endregion

	}

}

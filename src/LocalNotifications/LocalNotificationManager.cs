/*
 * Schedules the configured local notifications while the app is paused and cancels them on resume.
 * The persistent LocalNotificationManager reads its notification list and on/off switch from
 * Configuration, and does nothing when notifications are disabled. Because OnApplicationPause
 * matches Unity's message name, Unity calls it on pause and resume. ExitDialog also calls it with
 * true before quitting.
 */
using System;
using UnityEngine;
using SA.Common.Pattern;
using SA.Common.Util;
using StarterPack;

namespace LocalNotifications{
	[Serializable]
	public class LocalNotificationModel {
		public string title;
		public string message;
		/// <summary>
		/// The delay counts from the moment of scheduling, which happens each time the app pauses.
		/// </summary>
		public int timeDelayInSeconds;

		/// <summary>
		/// customParams is applied only when useCustomParams is true; otherwise icon, sound and
		/// vibration are left unset.
		/// </summary>
		[Header("Customize Local Notification")]
		public bool useCustomParams;
		public LocalNotificationSettings customParams;
	}

	[Serializable]
	public class LocalNotificationSettings{
		public bool isVibrationEnabled;

		[Tooltip("All icons and sound for local notifications should be saved in Plugins/Android/AN_Res/res/drawable and Plugins/Android/AN_Res/res/raw accordingly.")]
		public string soundName;
		[Tooltip("All icons and sound for local notifications should be saved in Plugins/Android/AN_Res/res/drawable and Plugins/Android/AN_Res/res/raw accordingly.")]
		public string iconName;
	}


	// Local Notification support has been added to Android and IOS...
	public class LocalNotificationManager : MonoBehaviour{
		private static LocalNotificationManager _instance;

		public static LocalNotificationManager SharedInstance{
			get{
				return _instance;
			}
		}

		private void Awake(){
			if (_instance == null) {
				_instance = this;
				DontDestroyOnLoad (this.gameObject);
			} else {
				DestroyImmediate (this.gameObject);
			}
		}

		private void Start(){
			Init ();
		}

		public void AddLocalNotificationToScheduler(LocalNotificationModel notif){
			// Added entries are picked up by the next pause, since ScheduleNotifications reads the
			// whole list every time.
			Configuration.SharedInstance.LocalNotifiactions.Add (notif);
		}

		// Initialization for system wide local notification scheduler...
		private void Init () {
			if (!Configuration.SharedInstance.IsLocalNotificationsEnabled) {
				return;
			}
		}

		// Call from OnApplicationPause...
		public void OnApplicationPause(bool isPaused) {
			if (!Configuration.SharedInstance.IsLocalNotificationsEnabled) {
				return;
			}

			if (isPaused) {
				// Fire all local notifications here...
				ScheduleNotifications ();
			} else {
				// Cancel all local notifications here...
				Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications ();
			}
		}

		// Iterate through all local notifications defined and schedule here...
		private void ScheduleNotifications() {
			LocalNotificationModel notifModel = null;
			for (int i = 0; i < Configuration.SharedInstance.LocalNotifiactions.Count; i++) {
				notifModel = Configuration.SharedInstance.LocalNotifiactions [i];

				// Each notification gets a fresh ID from IdFactory, so every pause schedules a new
				// set through the Android notification manager, and resuming cancels them all.
				var notif = new AndroidNotificationBuilder(IdFactory.NextId, notifModel.title, notifModel.message, notifModel.timeDelayInSeconds);
				notif.ShowIfAppIsForeground(true);
				if (Configuration.SharedInstance.GameIcon != null) {
					notif.SetBigPicture(Configuration.SharedInstance.GameIcon);
				}

				// Set any custom parameters if defined...
				if (notifModel.useCustomParams) {
					notif.SetIconName (notifModel.customParams.iconName);
					notif.SetSoundName (notifModel.customParams.soundName);
					notif.SetVibration (notifModel.customParams.isVibrationEnabled);
				}

				Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(notif);
			}
		}
	}
}

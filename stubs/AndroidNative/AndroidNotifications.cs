// Stand-in for the Android native plug-in's local notifications (AndroidNotificationManager,
// AndroidNotificationBuilder, IdFactory) and share intent (AndroidSocialGate): scheduled
// notifications are kept and printed; the share prints what the share sheet would hold.
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Util
{
	public static class IdFactory
	{
		static int lastId;
		public static int NextId { get { return ++lastId; } }
	}
}

public class AndroidNotificationBuilder
{
	public int Id { get; private set; }
	public string Title { get; private set; }
	public string Message { get; private set; }
	public int Time { get; private set; }
	public bool ShowInForeground { get; private set; }
	public Texture2D BigPicture { get; private set; }
	public string IconName { get; private set; }
	public string SoundName { get; private set; }
	public bool Vibration { get; private set; }

	public AndroidNotificationBuilder (int id, string title, string message, int time)
	{
		Id = id;
		Title = title;
		Message = message;
		Time = time;
	}

	public void ShowIfAppIsForeground (bool value) { ShowInForeground = value; }
	public void SetBigPicture (Texture2D picture) { BigPicture = picture; }
	public void SetIconName (string name) { IconName = name; }
	public void SetSoundName (string name) { SoundName = name; }
	public void SetVibration (bool value) { Vibration = value; }
}

public class AndroidNotificationManager
{
	public readonly List<AndroidNotificationBuilder> Scheduled = new List<AndroidNotificationBuilder> ();

	public void ScheduleLocalNotification (AndroidNotificationBuilder n)
	{
		Scheduled.Add (n);
		Debug.Log ("[Notifications] scheduled #" + n.Id + " \"" + n.Title + "\" in " + n.Time + " s"
			+ (n.IconName != null ? ", icon " + n.IconName + ", sound " + n.SoundName + ", vibration " + n.Vibration : ""));
	}

	public void CancelAllLocalNotifications ()
	{
		Scheduled.Clear ();
		Debug.Log ("[Notifications] all cancelled");
	}
}

public static class AndroidSocialGate
{
	public static void StartShareIntent (string caption, string message) { Debug.Log ("[Share] " + caption + ": " + message); }

	public static void StartShareIntent (string caption, string message, Texture2D image)
	{
		Debug.Log ("[Share] " + caption + ": " + message + " (image " + image.width + "x" + image.height + ")");
	}
}

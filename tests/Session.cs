using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>A game started from scene 0 on a fresh data folder, with a folder standing in for the servers.</summary>
internal sealed class Session : IDisposable
{
	readonly StringWriter output = new StringWriter ();
	public readonly string Data, Www;

	/// <param name="device">Runs on the new device before the first frame (e.g. another platform).</param>
	public Session (bool feed = false, bool config = false, bool interstitials = false, string data = null, Action device = null, int feedVersion = 1)
	{
		Data = data ?? Temp ();
		Www = Temp ();
		if (feed)
			WriteFeed (Www, interstitials, feedVersion);
		if (config)
			WriteConfig (Www);
		Environment.SetEnvironmentVariable ("GAME_WWW_ROOT", Www);
		Player.Out = output;
		if (device != null)
			Player.Resetting += device;
		try {
			Program.Boot (Data);
		} finally {
			if (device != null)
				Player.Resetting -= device;
		}
	}

	internal static string Temp ()
	{
		string dir = Path.Combine (Path.GetTempPath (), "game-tests", Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (dir);
		return dir;
	}

	/// <summary>Starts the game and waits until the main menu shows.</summary>
	public static Session AtMainMenu (bool feed = false, bool config = false, bool interstitials = false, Action device = null)
	{
		var session = new Session (feed, config, interstitials, null, device);
		session.Run ("wait 3");
		return session;
	}

	public string Output { get { return output.ToString (); } }

	/// <summary>Runs the commands; returns what they printed.</summary>
	public string Run (params string[] commands)
	{
		int start = output.GetStringBuilder ().Length;
		foreach (string command in commands)
			Player.Run (command);
		return output.ToString ().Substring (start);
	}

	/// <summary>The first active object (or any, with includeInactive) named so, or whose path ends in /name.</summary>
	public static GameObject Find (string name, bool includeInactive = false)
	{
		return Player.AllObjects (!includeInactive).FirstOrDefault (o => Player.Matches (o, name));
	}

	public static string Text (string name) { return Find (name).GetComponent<Text> ().text; }

	public static bool Active (string path)
	{
		GameObject go = Find (path, true);
		return go != null && go.activeInHierarchy;
	}

	/// <summary>Plays level 1 with hero 0 up to the running timer, tutorial seen.</summary>
	public void StartLevel (string level = "1")
	{
		Run ("click Play", "click Select", "click " + level, "wait 3.1");
		if (Active ("Tutorial"))
			Run ("wait 1", "click TutorialNext", "wait 1", "click TutorialNext", "wait 1", "click TutorialPlay");
		Run ("click Start");
	}

	public void Dispose ()
	{
		Player.Out = Console.Out;
		Assert.Empty (Player.errors);
	}

	public static byte[] Png (int width, int height)
	{
		var png = new byte[33];
		new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52 }.CopyTo (png, 0);
		for (int i = 0; i < 4; i++) {
			png [19 - i] = (byte)(width >> (8 * i));
			png [23 - i] = (byte)(height >> (8 * i));
		}
		png [24] = 8;
		return png;
	}

	public static string Sha1 (byte[] data) { return BitConverter.ToString (SHA1.HashData (data)).Replace ("-", ""); }

	/// <summary>The cross-promo server: this game (101) and two others, with their images.</summary>
	public static void WriteFeed (string www, bool interstitials, int version = 1)
	{
		string host = Path.Combine (www, "crosspromo-prod.example");
		Directory.CreateDirectory (Path.Combine (host, "img"));
		var kinds = new Dictionary<string, int[]> { { "bannerImage", new[] { 320, 50 } }, { "listItemImage", new[] { 600, 350 } }, { "iconImage", new[] { 128, 128 } } };
		if (interstitials)
			kinds ["landscapeInterImage"] = new[] { 1280, 720 };
		var feed = new List<object> ();
		foreach (var (id, name) in new[] { (101, "City Heroes"), (102, "Sky Racer"), (103, "Zombie Hunt") }) {
			var game = new Dictionary<string, object> { { "_id", id }, { "_isEnabled", true }, { "gameName", name }, { "appleID", id == 102 ? "1020" : "" }, { "androidID", "com.example." + id } };
			foreach (var kind in kinds) {
				byte[] png = Png (kind.Value [0], kind.Value [1]);
				File.WriteAllBytes (Path.Combine (host, "img", id + kind.Key + ".png"), png);
				game [kind.Key] = new { imageURL = "https://crosspromo-prod.example/img/" + id + kind.Key + ".png", hash = Sha1 (png) };
			}
			feed.Add (game);
		}
		File.WriteAllText (Path.Combine (host, "crossPromos.json"), JsonConvert.SerializeObject (feed));
		File.WriteAllText (Path.Combine (host, "version.json"), version.ToString ());
	}

	/// <summary>The ad config server for this game's account.</summary>
	public static void WriteConfig (string www)
	{
		string dir = Path.Combine (www, "config-two.example", "city-heroes");
		Directory.CreateDirectory (Path.Combine (dir, "data"));
		File.WriteAllText (Path.Combine (dir, "_version.json"), "2");
		File.WriteAllText (Path.Combine (dir, "data", "android.json"), JsonConvert.SerializeObject (new {
			adKeys = new { adColonyAppID = "adc", admobBanner = "ca-banner", admobInterstitial = "ca-inter", chartboostAppID = "cb", chartboostAppSig = "cb-sig", unityAds = "1234", vungleAppID = "vg" },
			adPreferences = new { banner = "Admob", interstitial = "Chartboost,Admob", video = "Vungle,Chartboost", rewardedVideo = "Vungle,UnityAds" },
			adPlacements = new { unityRewardedVideoZone = "rewarded", adColonyVideoZone = "adc-v", adColonyRewardedVideoZone = "adc-r", location = "PlayNext,Back,Paused", vungleVideoPlacementID = "V1", vungleRewardedVideoPlacementID = "R1" }
		}));
	}
}

using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as the device would: Unity's part is played by the stand-in player loop, which
/// loads the Splash scene and then runs the typed commands read from standard input.
/// </summary>
internal static class Program
{
	/// <summary>A fresh player on the data folder, with the scenes registered and scene 0 loaded.</summary>
	internal static void Boot (string dataPath)
	{
		Player.Reset (dataPath);
		Application.productName = "City Heroes";
		Application.version = "1.0";
		Scenes.Register ();
		SceneManager.LoadSceneAsync (0);
		Player.Frame ();
	}

	static void Main ()
	{
		string data = Environment.GetEnvironmentVariable ("GAME_DATA");
		if (string.IsNullOrEmpty (data))
			data = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile), ".city-heroes");
		Boot (data);
		string line;
		while (!Player.HasQuit && (line = Console.ReadLine ()) != null)
			Player.Run (line);
		if (!Player.HasQuit)
			Player.Run ("quit");
	}
}

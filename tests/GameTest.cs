using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Resets the engine stand-in and the game's statics, sets the game up as the player does and
/// keeps what the stand-in prints.
/// </summary>
public abstract class GameTest {
	protected StringWriter output = new StringWriter();

	protected GameTest() {
		Engine.Reset();
		PlayerPrefs.file = null;
		Application.platform = RuntimePlatform.LinuxPlayer;
		Application.isEditor = false;
		GameSettings.levelWillBeOpened = 1;
		GameSettings.INTERSTITIAL_OPENED = 0;
		CMGameManager.instance = null;
		SelectManager.instance = null;
		SoundManager.instance = null;
		Localization.instance = null;
		UICamera.inputHasFocus = false;
		typeof(BitmapFontRenderer).GetField("chars", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		UnityEngine.Random.seed = 1;
		Program.Setup();
		Console.SetOut(output);
	}

	// Loads the scene and runs the frame in which its scripts start.
	protected static void Load(string scene) {
		Application.LoadLevel(scene);
		Engine.RunFrame();
		Engine.RunFrame();
	}

	protected static void Do(string command) { Program.Run(command); }

	// The screen pixel over a world position, as the player's commands take it.
	protected static string At(Vector3 p) {
		Camera cam = Camera.main;
		float height = cam.orthographicSize * 2, width = height * Screen.width / Screen.height;
		float x = (p.x - cam.transform.position.x) / width * Screen.width + Screen.width / 2f;
		float y = (p.y - cam.transform.position.y) / height * Screen.height + Screen.height / 2f;
		return Math.Round(x) + " " + Math.Round(y);
	}

	protected static void Click(string name) { Do("click " + At(GameObject.Find(name).transform.position)); }

	protected static string Text(string name) { return GameObject.Find(name).GetComponent<BitmapFontRenderer>().text; }

	protected static string Look(GameObject go) { return go.GetComponent<SpriteRenderer>().sprite.name; }

	protected static void SetField(object target, string name, object value) {
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}

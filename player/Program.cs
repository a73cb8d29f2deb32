// The player: does the engine's part for the game's scripts on the engine stand-in. It builds the
// scenes, runs frames, reads typed commands and prints each frame as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program {
	public const int Columns = 48, Rows = 40;

	public static void Main(string[] args) {
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--platform") Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
		}
		Setup();
		PlayerPrefs.file = Path.Combine(Application.dataPath, "prefs.json");
		Application.LoadLevel("entry");
		Engine.RunFrame();
		Console.WriteLine(Frame());
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
			Run(line);
			Console.WriteLine(Frame());
		}
	}

	// The screen, the data folder and the scenes, as the built game has them.
	public static void Setup() {
		Screen.width = 480;
		Screen.height = 800;
		Application.dataPath = AppContext.BaseDirectory;
		Scenes.Register();
	}

	/// <summary>
	/// One typed command: click X Y, down X Y, drag X Y, up, key NAME, wait S. Screen pixels start
	/// at the bottom left. Each command also runs a frame.
	/// </summary>
	public static void Run(string line) {
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		switch (w[0]) {
			case "click":
				Input.SetMouse(Point(w), true);
				Engine.RunFrame();
				Input.SetMouse(Input.mousePosition, false);
				break;
			case "down":
			case "drag":
				Input.SetMouse(Point(w), true);
				break;
			case "up":
				Input.SetMouse(Input.mousePosition, false);
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
				Input.SetKey(key, true);
				Engine.RunFrame();
				Input.SetKey(key, false);
				break;
			case "wait":
				Engine.Run(float.Parse(w[1]));
				break;
			default:
				Console.WriteLine("commands: click X Y, down X Y, drag X Y, up, key NAME, wait S, quit");
				return;
		}
		Engine.RunFrame();
	}

	static Vector3 Point(string[] w) { return new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0); }

	/// <summary>
	/// The camera view in characters, each sprite's first letter at its centre, nearer over
	/// farther; then the name and text of each text object, and the name and selection of each popup list.
	/// </summary>
	public static string Frame() {
		char[,] grid = new char[Rows, Columns];
		for (int r = 0; r < Rows; r++) for (int c = 0; c < Columns; c++) grid[r, c] = ' ';
		Camera cam = Camera.main;
		if (cam != null) {
			float height = cam.orthographicSize * 2, width = height * Screen.width / Screen.height;
			Vector3 eye = cam.transform.position;
			List<SpriteRenderer> sprites = new List<SpriteRenderer>(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>());
			sprites.Sort((a, b) => b.transform.position.z.CompareTo(a.transform.position.z));
			foreach (SpriteRenderer s in sprites) {
				if (!s.enabled || s.sprite == null || s.sprite.name.Length == 0) continue;
				Vector3 p = s.transform.position;
				int col = (int)Math.Floor((p.x - eye.x + width / 2) / width * Columns);
				int row = (int)Math.Floor((eye.y + height / 2 - p.y) / height * Rows);
				if (row >= 0 && row < Rows && col >= 0 && col < Columns) grid[row, col] = s.sprite.name[0];
			}
		}
		StringBuilder frame = new StringBuilder();
		frame.AppendLine("+" + new string('-', Columns) + "+");
		for (int r = 0; r < Rows; r++) {
			frame.Append('|');
			for (int c = 0; c < Columns; c++) frame.Append(grid[r, c]);
			frame.AppendLine("|");
		}
		frame.AppendLine("+" + new string('-', Columns) + "+");
		foreach (BitmapFontRenderer t in UnityEngine.Object.FindObjectsOfType<BitmapFontRenderer>()) {
			if (!string.IsNullOrEmpty(t.text)) frame.AppendLine(t.name + ": " + t.text);
		}
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>()) {
			if (!string.IsNullOrEmpty(t.text) && t.renderer.enabled) frame.AppendLine(t.name + ": " + t.text);
		}
		foreach (UIPopupList p in UnityEngine.Object.FindObjectsOfType<UIPopupList>()) frame.AppendLine(p.name + ": " + p.selection);
		return frame.ToString();
	}
}

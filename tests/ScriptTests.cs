/*
 * These tests run game components through the GameTest harness. Each test builds objects with
 * Scenes, Load or AddComponent, advances time with Engine.RunFrame or Engine.Run, and then checks
 * meshes, sprite colours, saved data, scene objects or the captured output. Some tests set static
 * state directly, such as UICamera.inputHasFocus, Application.isEditor and
 * GameSettings.INTERSTITIAL_OPENED.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScriptTests : GameTest {
	/// <summary>
	/// Returns the MeshFilter's mesh; Assert.Same later compares mesh identity across rebuilds.
	/// </summary>
	static Mesh MeshOf(BitmapFontRenderer text) { return text.GetComponent<MeshFilter>().mesh; }

	/// <summary>
	/// Sets the alignment before the next frame builds the mesh, so the first build already uses
	/// it.
	/// </summary>
	static BitmapFontRenderer Aligned(string text, BitmapFontRenderer.ALIGMENT aligment) {
		BitmapFontRenderer t = Scenes.Text(text, null, 0, 0, text);
		t.aligment = aligment;
		return t;
	}

	[Fact]
	public void BitmapFontBuildsFourVerticesAndSixIndicesACharacterAndRebuildsOnChange() {
		BitmapFontRenderer t = Scenes.Text("t", null, 0, 0, "Go 1");
		Engine.RunFrame();
		// "Go 1" has four characters including the space, giving 4×4 = 16 vertices and 4×6 = 24
		// indices, so the space gets a quad too.
		Assert.Equal(16, MeshOf(t).vertices.Length);
		Assert.Equal(24, MeshOf(t).triangles.Length);
		Mesh first = MeshOf(t);

		t.text = "SCORE 360";
		Engine.RunFrame();
		// "SCORE 360" has nine characters, so 36 vertices, and the rebuild fills the same Mesh
		// object.
		Assert.Equal(36, MeshOf(t).vertices.Length);
		Assert.Same(first, MeshOf(t));
	}

	[Fact]
	public void BitmapFontAlignsBreaksLinesAndKerns() {
		BitmapFontRenderer left = Aligned("AB", BitmapFontRenderer.ALIGMENT.left);
		BitmapFontRenderer middle = Aligned("AB", BitmapFontRenderer.ALIGMENT.middle);
		BitmapFontRenderer right = Aligned("AB", BitmapFontRenderer.ALIGMENT.right);
		BitmapFontRenderer lines = Aligned("A\nB", BitmapFontRenderer.ALIGMENT.left);
		BitmapFontRenderer kerned = Aligned("AV", BitmapFontRenderer.ALIGMENT.left);
		BitmapFontRenderer centred = Aligned("AB\nA", BitmapFontRenderer.ALIGMENT.middle);
		Engine.RunFrame();

		// The left-aligned text starts at x = 0, so its largest x is the line width; middle should
		// start at -width/2 and right at -width.
		float width = MeshOf(left).vertices.Max(v => v.x);
		Assert.Equal(0, MeshOf(left).vertices.Min(v => v.x), 4);
		Assert.Equal(-width / 2, MeshOf(middle).vertices.Min(v => v.x), 4);
		Assert.Equal(-width, MeshOf(right).vertices.Min(v => v.x), 4);

		Vector3[] v2 = MeshOf(lines).vertices;
		// With four vertices a character, index 8 starts the third quad, the one after the
		// newline; it shares A's left edge.
		Assert.Equal(v2[0].x, v2[8].x, 4);
		// v2[1].y - v2[0].y is one quad's height, and the second line sits that far from the
		// first.
		Assert.Equal(v2[0].y - (v2[1].y - v2[0].y), v2[8].y, 4);

		// "AV" is a kerning pair of the font, "AB" is not.
		Assert.True(MeshOf(kerned).vertices[4].x < MeshOf(left).vertices[4].x);

		// Each line is centred on its own width.
		Vector3[] v3 = MeshOf(centred).vertices;
		// Vertex 0 is A's left edge and vertex 6 is on B's quad, so the first line spans
		// symmetrically about zero; vertices 12 and 14 do the same for the lone A on the second
		// line.
		Assert.Equal(-v3[6].x, v3[0].x, 4);
		Assert.Equal(-v3[14].x, v3[12].x, 4);

		// With a narrower glyph, kerning is still scaled by the widest glyph, as the glyphs are.
		BitmapFontRenderer.ParseData(new TextAsset("narrow", "char id=65 x=0 y=0 width=14 height=20\nchar id=105 x=16 y=0 width=7 height=20\nkerning first=65 second=105 amount=-2"));
		BitmapFontRenderer narrow = Aligned("Ai", BitmapFontRenderer.ALIGMENT.left);
		Engine.RunFrame();
		// The 12 is A's width of 14 plus the kerning of -2, divided by 14, the widest glyph.
		Assert.Equal(0.25f * 12 / 14, MeshOf(narrow).vertices[4].x, 4);
	}

	[Fact]
	public void SavedProgressComesBackAndDefaultsToLevelOne() {
		GameData fresh = GameSettings.GetGameData();
		// With nothing saved, the game opens at level 1 with a single star entry of 0.
		Assert.Equal(1, fresh.openedLevel);
		Assert.Equal(new object[] { 0 }, fresh.stars.ToArray());

		GameSettings.SaveGameData(new GameData { openedLevel = 3, stars = new ArrayList { 3, 1, 0 } });
		GameData saved = GameSettings.GetGameData();
		Assert.Equal(3, saved.openedLevel);
		// The int stars come back as doubles after the save and load round trip.
		Assert.Equal(new object[] { 3.0, 1.0, 0.0 }, saved.stars.ToArray());

		string path = Path.GetTempFileName();
		File.WriteAllText(path, "{\"moveCount\":5}");
		Assert.Equal("{\"moveCount\":5}", GameSettings.ReadFile(path));
		Assert.Equal("{\"moveCount\":5}", GameSettings.ReadFile("file://" + path));
	}

	[Fact]
	public void BezierRunsFromStartToEndInEqualArcSteps() {
		Vector3 start = new Vector3(0, 0, 0), end = new Vector3(4, 0, 0);
		LTBezier curve = new LTBezier(start, new Vector3(0, 3, 0), new Vector3(4, 3, 0), end, 0.01f);
		Assert.True(Vector3.Distance(start, curve.point(0)) < 0.001f);
		Assert.True(Vector3.Distance(end, curve.point(1)) < 0.001f);

		// Each quarter of t sums 25 chords of 0.01; for example i = 1, j = 0 starts at t = 0.25.
		// Each sum must equal a quarter of curve.length to two places.
		float[] steps = new float[4];
		for (int i = 0; i < 4; i++) {
			for (int j = 0; j < 25; j++) {
				float t = (i * 25 + j) / 100f;
				steps[i] += Vector3.Distance(curve.point(t), curve.point(t + 0.01f));
			}
		}
		foreach (float step in steps) Assert.Equal(curve.length / 4, step, 2);
	}

	[Fact]
	public void ButtonTintsOnHoverAndPressAndIgnoresThemWhenDisabled() {
		Load("about");
		GameObject button = GameObject.Find("Button");
		UIButton ui = button.GetComponent<UIButton>();
		SpriteRenderer sprite = button.GetComponent<SpriteRenderer>();

		button.SendMessage("OnHover", true);
		// The 0.3 seconds let the colour settle before it is compared.
		Engine.Run(0.3f);
		Assert.Equal(ui.hover, sprite.color);
		button.SendMessage("OnPress", true);
		Engine.Run(0.3f);
		Assert.Equal(ui.pressed, sprite.color);

		// Once the button is disabled, it keeps disabledColor even when hover and press messages
		// arrive.
		ui.isEnabled = false;
		Engine.Run(0.3f);
		Assert.Equal(ui.disabledColor, sprite.color);
		button.SendMessage("OnHover", true);
		button.SendMessage("OnPress", false);
		Engine.Run(0.3f);
		Assert.Equal(ui.disabledColor, sprite.color);
	}

	[Fact]
	public void KeyBindingPressesAndClicksTheButtonUnlessInputHasFocus() {
		Load("about");
		GameObject button = GameObject.Find("Button");
		SpriteRenderer sprite = button.GetComponent<SpriteRenderer>();

		// While an input has focus, Return neither presses nor clicks, so no panel appears.
		UICamera.inputHasFocus = true;
		Do("key Return");
		Assert.Null(GameObject.Find("panel"));

		UICamera.inputHasFocus = false;
		// Holding Return only tints the button; releasing it restores white and opens the panel.
		Input.SetKey(KeyCode.Return, true);
		Engine.Run(0.3f);
		Assert.Equal(button.GetComponent<UIButton>().pressed, sprite.color);
		Assert.Null(GameObject.Find("panel"));
		Input.SetKey(KeyCode.Return, false);
		Engine.Run(0.3f);
		Assert.Equal(Color.white, sprite.color);
		Assert.NotNull(GameObject.Find("panel"));
	}

	[Fact]
	public void LanguageSelectionListsTheLanguagesAndSetsTheChosenOne() {
		Application.LoadLevel("about");
		Engine.RunFrame();
		// The list holds a null entry, which the popup leaves out of its items.
		Localization.instance.languages = new TextAsset[] { new TextAsset("English", ""), null, new TextAsset("Spanish", "") };
		Engine.RunFrame();

		UIPopupList list = GameObject.Find("language").GetComponent<UIPopupList>();
		Assert.Equal(new[] { "English", "Spanish" }, list.items);
		Assert.Equal("English", list.selection);
		list.selection = "Spanish";
		// Setting the selection updates the current language without running another frame.
		Assert.Equal("Spanish", Localization.instance.currentLanguage);
	}

	[Fact]
	public void InterstitialShowsOnTheFirstSeventhAndThirteenthStartOnly() {
		int[] shown = new int[14];
		for (int i = 1; i <= 13; i++) {
			new GameObject("ads").AddComponent<InterstitialPlugin>();
			Engine.RunFrame();
			// The output accumulates across starts, so shown[i] is the total number of calls after
			// start i; index 0 stays 0.
			shown[i] = output.ToString().Split("showInterstitial").Length - 1;
		}
		Assert.Equal(new[] { 0, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2, 3 }, shown);

		// In the editor no call is made even with the counter reset, so the count stays at 3.
		Application.isEditor = true;
		GameSettings.INTERSTITIAL_OPENED = 0;
		new GameObject("ads").AddComponent<InterstitialPlugin>();
		Engine.RunFrame();
		Assert.Equal(3, output.ToString().Split("showInterstitial").Length - 1);
	}
}

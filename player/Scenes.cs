// The player's scenes: each builder makes the objects that the scene file of the game would
// hold, with blank placeholder sprites named so that the text frame reads. The camera shows 6 x 10
// world units.
using System.IO;
using UnityEngine;

/// <summary>
/// Builders for the player's scenes, registered under the names that Application.LoadLevel is
/// given. Each builder makes a scene's objects, with placeholder sprites whose first letter stands
/// for them in the text frame.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Set once by Register; Text copies it into every text object, so Register must run before any
	/// scene is built.
	/// </summary>
	static TextAsset font;
	/// <summary>
	/// One 256 x 256 texture shared by every text object.
	/// </summary>
	static Texture fontTexture = new Texture(256, 256);

	public static void Register() {
		// Reads the font from the data folder, so Application.dataPath has to be set first, as
		// Setup does just before calling this; a missing file throws here.
		font = new TextAsset("font", File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "Fonts", "font.fnt")));
		Engine.RegisterScene("entry", Entry);
		Engine.RegisterScene("levelselection", LevelSelection);
		Engine.RegisterScene("level", Level);
		Engine.RegisterScene("about", About);
	}

	/// <summary>
	/// The parent is set before the position, so x, y and z are relative to the parent; with no
	/// parent they are world coordinates.
	/// </summary>
	public static GameObject Obj(string name, GameObject parent, float x, float y, float z) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// The sprite's name is what the frame prints: its first letter at the object's centre, or
	/// nothing for " " since that letter is a space.
	/// </summary>
	static GameObject Sprite(string name, GameObject parent, float x, float y, float z, string sprite, float width, float height) {
		GameObject go = Obj(name, parent, x, y, z);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite, width, height);
		return go;
	}

	/// <summary>
	/// The object's own name doubles as its sprite name, so "PLAY" shows as P; the collider is what
	/// lets a click reach the button.
	/// </summary>
	static GameObject Button(string name, GameObject parent, float x, float y, float z, float width, float height) {
		GameObject go = Sprite(name, parent, x, y, z, name, width, height);
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// <summary>
	/// At z -0.1 the text sits just in front of its parent; it uses the shared font at a width of
	/// 0.25, centred.
	/// </summary>
	public static BitmapFontRenderer Text(string name, GameObject parent, float x, float y, string text) {
		BitmapFontRenderer t = Obj(name, parent, x, y, -0.1f).AddComponent<BitmapFontRenderer>();
		t.fontFile = font;
		t.fontTexture = fontTexture;
		t.fontWidth = 0.25f;
		t.aligment = BitmapFontRenderer.ALIGMENT.middle;
		t.text = text;
		return t;
	}

	/// <summary>
	/// At z -10 with orthographicSize 5 the view is 10 units high, and at the 480 x 800 screen 6
	/// units wide.
	/// </summary>
	static void MainCamera() {
		Obj("Main Camera", null, 0, 0, -10).AddComponent<Camera>().orthographicSize = 5;
	}

	// Holds the prefabs; being inactive, they sleep until instantiated.
	static GameObject Prefabs() {
		GameObject prefabs = Obj("prefabs", null, 0, 0, 0);
		// Deactivating the holder makes every child inactive in the hierarchy, whatever the
		// child's own flag.
		prefabs.SetActive(false);
		return prefabs;
	}

	static void Entry() {
		MainCamera();
		string[] names = { "PLAY", "ABOUT", "MORE" };
		for (int i = 0; i < names.Length; i++) {
			// Buttons stand at y 2, 0 and -2; index i is cast to ButtonType, so the order of names
			// is tied to the order of that enum's members.
			Button(names[i], null, 0, 2 - 2 * i, 0, 3, 1).AddComponent<EntrySceneButtons>().type = (EntrySceneButtons.ButtonType)i;
		}
	}

	static void LevelSelection() {
		MainCamera();
		GameObject scroller = Obj("scroller", null, 0, 0, -5);
		// Scaled to the camera's 6 x 10 view and placed at z -5, in front of the pages and level
		// buttons.
		scroller.transform.localScale = new Vector3(6, 10, 1);
		scroller.AddComponent<BoxCollider>();
		BackgroundScrolling scrolling = scroller.AddComponent<BackgroundScrolling>();
		scrolling.bgPieces = new GameObject[3];
		for (int i = 0; i < scrolling.bgPieces.Length; i++) {
			// Pages are stacked 10 units (one screen) apart at z 1, behind the buttons; their " "
			// sprite leaves them blank.
			scrolling.bgPieces[i] = Sprite("page" + i, null, 0, 10 * i, 1, " ", 6, 10);
		}
		// Three buttons a row, four rows a page.
		scrolling.levelButtons = Obj("levels", null, 0, 0, 0);
		for (int i = 0; i < GameSettings.levelCount; i++) {
			// Column i % 3 and row i / 3 give the position: button5 (i = 4) sits at (0, -1.25).
			// LevelButton takes its level from the text after "button", so the name must keep that
			// form.
			GameObject button = Sprite("button" + (i + 1), scrolling.levelButtons, -1.8f + 1.8f * (i % 3), -3.75f + 2.5f * (i / 3), 0, "#", 1, 1);
			button.layer = 8;
			button.AddComponent<BoxCollider>();
			button.AddComponent<LevelButton>();
		}
		// The number text is made under an inactive holder, so it stays asleep as a template.
		scrolling.buttonTextPrefab = Text("number", Prefabs(), 0, 0, "").gameObject;
		// The state sprites are named "#" and "0" to "3", so a level button shows as one of those
		// characters in the frame.
		scrolling.closed = new Sprite("#", 1, 1);
		scrolling.star0 = new Sprite("0", 1, 1);
		scrolling.star1 = new Sprite("1", 1, 1);
		scrolling.star2 = new Sprite("2", 1, 1);
		scrolling.star3 = new Sprite("3", 1, 1);
		Obj("interstitial", null, 0, 0, 0).AddComponent<InterstitialPlugin>();
	}

	static void Level() {
		MainCamera();
		// At z 5 the background is the farthest sprite and is drawn under everything else.
		Sprite("background", null, 0, 0, 5, " ", 1, 1);
		Sprite("board-top", null, 0, 0, -2, "=", 6, 1.2f);
		// The score text is a child of the score sprite, at its centre and slightly in front of
		// it.
		Text("scoretext", Sprite("score", null, 0, 0, -2.1f, "$", 2, 0.6f), 0, 0, "");
		Text("movetext", Sprite("movebar", null, 0, 0, -2.1f, "m", 1.8f, 0.8f), 0, 0, "");
		GameObject progress = Obj("progressbar", null, 0, 0, -2.1f);
		Sprite("progressbg", progress, 0, 0, 0, "p", 2, 0.3f);
		// The fill lies 0.05 in front of progressbg and has the same 2 x 0.3 size; ProgressBar
		// shrinks it from there.
		progress.AddComponent<ProgressBar>().fill = Sprite("fill", progress, 0, 0, -0.05f, "f", 2, 0.3f);
		GameObject pause = Button("pause", null, 0, 0, -2.2f, 0.6f, 0.6f);
		pause.SetActive(false);
		GameObject hand = Sprite("hand", null, 0, 0, -2, "hand", 0.6f, 0.6f);
		hand.SetActive(false);

		// The full-screen collider that takes the touches, in front of the tiles.
		GameObject board = Obj("board", null, 0, 0, -3);
		board.AddComponent<BoxCollider>();
		CMGameManager manager = board.AddComponent<CMGameManager>();
		board.AddComponent<SelectManager>();
		SoundManager sound = board.AddComponent<SoundManager>();
		// Two sources on one object: the theme gets its own, and the effect clips share the other.
		sound.themeSource = board.AddComponent<AudioSource>();
		sound.themeSource.clip = new AudioClip("theme");
		sound.effectSource = board.AddComponent<AudioSource>();
		sound.tick = new AudioClip("tick");
		sound.pop = new AudioClip("pop");
		sound.winner = new AudioClip("winner");
		sound.lose = new AudioClip("lose");

		manager.tutorialHand = hand;
		manager.pauseButton = pause;
		manager.progressBarObj = progress;
		manager.gameObjectParent = Obj("tiles", null, 0, 0, 0);
		manager.slotsParent = Obj("slots", null, 0, 0, 0);
		manager.splashEffectsParent = Obj("effects", null, 0, 0, 0);
		manager.star_light = new Sprite("*", 0.6f, 0.6f);
		manager.star_dark = new Sprite("o", 0.6f, 0.6f);
		manager.effectColors = new Color[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(1, 0, 1), new Color(0, 1, 1) };

		GameObject prefabs = Prefabs();
		// The tile template starts with sprite "0"; it is made under the inactive holder, so it
		// wakes only in copies.
		GameObject tile = Sprite("tile", prefabs, 0, 0, 0, "0", 1, 1);
		tile.layer = 8;
		tile.AddComponent<BoxCollider>();
		CMGameObject item = tile.AddComponent<CMGameObject>();
		item.deactive = new Sprite[6];
		item.active = new Sprite[6];
		for (int i = 0; i < 6; i++) {
			item.deactive[i] = new Sprite("" + i, 1, 1);
			// Each of the six ids gets a digit sprite and a letter sprite: id 2 shows "2" and "C",
			// so the letter form tells one tile state from the other in the frame.
			item.active[i] = new Sprite("" + (char)('A' + i), 1, 1);
		}
		manager.gameObjectPrefab = tile;
		// Slot and slotLight both use "." and look alike in the frame.
		manager.slot = Sprite("slot", prefabs, 0, 0, 0, ".", 1, 1);
		manager.slotLight = Sprite("slotLight", prefabs, 0, 0, 0, ".", 1, 1);
		manager.specialBgPrefab = Sprite("specialbg", prefabs, 0, 0, 0, "special", 1.2f, 1.2f);
		manager.hoverPrefab = Sprite("hover", prefabs, 0, 0, 0, "-", 1, 1);
		manager.hoverPrefab.AddComponent<HoverBar>();

		GameObject info = Sprite("infobar", prefabs, 0, 0, -4, "info", 6, 1.5f);
		info.AddComponent<Animator>();
		info.AddComponent<InfobarSetup>().infoText = Text("infoText", info, 0, 0, "").gameObject;
		manager.infoBarPrefab = info;

		GameObject finish = Board(prefabs, "finishboard", "win", "finish_title", "finish_score", "NEXT", BoardButtons.ButtonType.NEXT);
		Sprite("star2", finish, -0.5f, 0, -0.1f, "o", 0.6f, 0.6f);
		Sprite("star3", finish, 0.5f, 0, -0.1f, "o", 0.6f, 0.6f);
		manager.finishBoardPrefab = finish;
		manager.loseBoardPrefab = Board(prefabs, "loseboard", "lose", "lose_title", "tryagain", "RELOAD", BoardButtons.ButtonType.RELOAD);

		GameObject explosion = Obj("explosion", prefabs, 0, 0, -1.5f);
		explosion.AddComponent<ParticleSystem>();
		Obj("Star PS", explosion, 0, 0, 0).AddComponent<ParticleSystem>();
		manager.effects = new GameObject[] { explosion };

		GameObject scoreText = Obj("scoreeffect", prefabs, 0, 0, 0);
		scoreText.AddComponent<TextMesh>();
		// The renderer starts disabled, and Frame skips a TextMesh whose renderer is off, so this
		// text prints only once it is enabled.
		scoreText.AddComponent<MeshRenderer>().enabled = false;
		scoreText.AddComponent<CMScoreText>();
		manager.scoreTextEffectPrefab = scoreText;
	}

	// A board, hidden until the level ends: two texts, a button of the type and MENU, in front of
	// the board's collider.
	static GameObject Board(GameObject prefabs, string name, string sprite, string title, string text, string button, BoardButtons.ButtonType type) {
		// The board is hidden and lies at z -5; its texts and buttons are children placed relative
		// to it, with the buttons 0.1 in front.
		GameObject board = Sprite(name, prefabs, 0, 0, -5, sprite, 5, 6);
		board.SetActive(false);
		board.AddComponent<Animator>();
		Text(title, board, 0, 2, "");
		Text(text, board, 0, 1, "");
		// The button's name is also its sprite, so NEXT and RELOAD show as N and R, and MENU shows
		// as M at the left.
		Button(button, board, 1, -1.5f, -0.1f, 1.5f, 0.8f).AddComponent<BoardButtons>().type = type;
		Button("MENU", board, -1, -1.5f, -0.1f, 1.5f, 0.8f).AddComponent<BoardButtons>().type = BoardButtons.ButtonType.MENU;
		return board;
	}

	static void About() {
		MainCamera();
		Text("title", null, 0, 4, "ABOUT");
		GameObject popup = Button("language", null, 0, 1.5f, 0, 3, 0.8f);
		// The popup starts on "English", matching currentLanguage below.
		popup.AddComponent<UIPopupList>().selection = "English";
		popup.AddComponent<LanguageSelection>();
		Localization localization = Obj("localization", null, 0, 0, 0).AddComponent<Localization>();
		// Both language assets have empty text.
		localization.languages = new TextAsset[] { new TextAsset("English", ""), new TextAsset("Spanish", "") };
		localization.currentLanguage = "English";

		GameObject panel = Sprite("panel", null, 0, -3, 0, "panel", 5, 2);
		panel.SetActive(false);
		GameObject button = Button("Button", null, 0, -0.5f, 0, 2, 0.8f);
		button.AddComponent<UIButton>().tweenTarget = button;
		button.AddComponent<UIButtonActivate>().target = panel;
		button.AddComponent<UIButtonKeyBinding>().keyCode = KeyCode.Return;
	}
}

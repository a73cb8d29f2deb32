/*
 * Exercises the game's Unity scenes through xUnit: each test loads a scene, drives it with clicks,
 * scripted input strings and frame runs, then checks named objects, label text, renderer bounds,
 * GameSettings fields and the captured output log. Saved game data, the chosen level and
 * Application.platform are set before Load, because each assertion depends on what the scene sees
 * when it loads.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest {
	[Fact]
	public void EntryButtonsOpenTheirScreens() {
		// The entry scene is reloaded before each button, since every click leaves that screen.
		Load("entry");
		Click("PLAY");
		Assert.NotNull(GameObject.Find("button36"));

		Load("entry");
		Click("ABOUT");
		Assert.NotNull(GameObject.Find("language"));

		Load("entry");
		Click("MORE");
		Assert.Contains("open url: http://moregames.example", output.ToString());
	}

	[Fact]
	public void LevelSelectionShowsStarsScrollsAndOpensOnlyOpenedLevels() {
		// Levels 1 to 8 are open with stars 3, 2, 1 and then zeros, so button1 shows 3, button8
		// shows 0, and button9 lies past openedLevel and shows the locked mark.
		GameSettings.SaveGameData(new GameData { openedLevel = 8, stars = new ArrayList { 3, 2, 1, 0, 0, 0, 0, 0 } });
		Load("levelselection");
		Assert.Equal(36, GameObject.Find("levels").transform.childCount);
		Assert.Equal("3", Look(GameObject.Find("button1")));
		Assert.Equal("1", Look(GameObject.Find("button3")));
		Assert.Equal("0", Look(GameObject.Find("button8")));
		Assert.Equal("#", Look(GameObject.Find("button9")));
		Assert.Equal("12", GameObject.Find("button12").transform.GetChild(0).GetComponent<BitmapFontRenderer>().text);
		Assert.Contains("showInterstitial", output.ToString());

		// The newest opened level pulses and the page scrolls it to the middle.
		Transform newest = GameObject.Find("button8").transform;
		Vector3 scale = newest.localScale;
		Engine.Run(3);
		Assert.NotEqual(scale, newest.localScale);
		// A y of 0 means the pulsing button8 has been scrolled to the middle.
		Assert.Equal(0, newest.position.y, 2);

		// Drags scroll by 30 units a screen, clamped at the first and the last page; a release
		// while the page moves opens nothing.
		Transform first = GameObject.Find("page0").transform, last = GameObject.Find("page2").transform;
		// The first pass drags toward the start and must leave page0 clamped at 0; the six later
		// drags push past page2, which must end clamped at 0.
		for (int i = 0; i < 7; i++) {
			Do("down 240 400");
			Do(i == 0 ? "drag 240 500" : "drag 240 300");
			Do("up");
			Do("wait 1");
			if (i == 0) Assert.Equal(0, first.position.y, 2);
		}
		Assert.Equal(0, last.position.y, 2);
		Assert.NotNull(GameObject.Find("scroller"));

		Engine.Run(3);
		// button36 is beyond openedLevel 8, so clicking it must keep the selection scroller.
		Click("button36");
		Engine.RunFrame();
		Assert.NotNull(GameObject.Find("scroller"));
		Do("wait 3");
		Load("levelselection");
		Engine.Run(3);
		// An opened level records its number in levelWillBeOpened and loads the board.
		Click("button8");
		Engine.RunFrame();
		Assert.Equal(8, GameSettings.levelWillBeOpened);
		Assert.NotNull(GameObject.Find("board-top"));

		Application.platform = RuntimePlatform.Android;
		Load("levelselection");
		// On Android, Escape leads back to the entry screen with its PLAY button.
		Do("key Escape");
		Assert.NotNull(GameObject.Find("PLAY"));
	}

	[Fact]
	public void StartingALevelLaysOutTheBoardTopBarAndTarget() {
		// Level 3 gives a 42-slot board with 10 moves, and its target text appears only after one
		// second.
		GameSettings.levelWillBeOpened = 3;
		Load("level");
		Assert.Equal(42, GameObject.Find("slots").transform.childCount);
		Assert.Equal(42, GameObject.Find("tiles").transform.childCount);
		Assert.Equal("MOVES 10", Text("movetext"));
		Assert.Equal("SCORE 0", Text("scoretext"));

		Bounds top = GameObject.Find("board-top").renderer.bounds;
		// The top bar reaches y 5 and spans x from -3 to 3, with score and progress bars on its
		// centre line.
		Assert.Equal(5, top.max.y, 3);
		Assert.Equal(6, top.size.x, 3);
		Assert.Equal(3, GameObject.Find("score").renderer.bounds.max.x, 3);
		Assert.Equal(-3, GameObject.Find("progressbg").renderer.bounds.min.x, 3);
		foreach (string name in new[] { "score", "progressbar" }) Assert.Equal(top.center.y, GameObject.Find(name).transform.position.y, 3);
		Assert.True(GameObject.Find("movebar").transform.position.y < top.center.y);
		// The pause button is absent on the default platform and present on iPhone.
		Assert.Null(GameObject.Find("pause"));

		Assert.Null(GameObject.Find("infobar(Clone)"));
		Engine.Run(1);
		Assert.Contains("chartboost: interstitial", output.ToString());
		Assert.Equal("TARGET 3620", Text("infoText"));

		Application.platform = RuntimePlatform.IPhonePlayer;
		Load("level");
		Assert.NotNull(GameObject.Find("pause"));
	}

	[Fact]
	public void BoardButtonsAndTheBackKeyLeaveTheLevel() {
		ArrayList stars = new ArrayList();
		for (int i = 0; i < 37; i++) stars.Add(0);
		GameSettings.SaveGameData(new GameData { openedLevel = 36, stars = stars });
		// From level 35, NEXT opens 36, and NEXT on level 36 returns to level selection.
		GameSettings.levelWillBeOpened = 35;
		Load("level");
		CMGameManager.instance.ShowWinWindow();
		Click("NEXT");
		Assert.Equal(36, GameSettings.levelWillBeOpened);
		Engine.RunFrame();
		CMGameManager.instance.ShowWinWindow();
		Click("NEXT");
		Assert.NotNull(GameObject.Find("scroller"));

		GameSettings.levelWillBeOpened = 5;
		Load("level");
		CMGameManager.instance.ShowLoseWindow();
		// RELOAD keeps the same level, rebuilds the board and removes the lose window.
		Click("RELOAD");
		Assert.Equal(5, GameSettings.levelWillBeOpened);
		Assert.NotNull(GameObject.Find("board-top"));
		Assert.Null(GameObject.Find("loseboard(Clone)"));
		// A frame passes before the lose window is shown again.
		Engine.RunFrame();
		CMGameManager.instance.ShowLoseWindow();
		Click("MENU");
		Assert.NotNull(GameObject.Find("scroller"));

		Application.platform = RuntimePlatform.Android;
		Load("level");
		Do("key Escape");
		Assert.NotNull(GameObject.Find("scroller"));
	}

	[Fact]
	public void AboutScreenPopupPicksTheNextLanguageAndReturnShowsThePanel() {
		Load("about");
		Click("language");
		// Clicking the language button moves to the next language, here Spanish.
		Assert.Equal("Spanish", Localization.instance.currentLanguage);
		Do("key Return");
		Assert.NotNull(GameObject.Find("panel"));
	}
}

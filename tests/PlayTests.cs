using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest {
	static CMGameObject Tile(int row, int col) { return CMGameManager.instance.gameTable[row][col]; }

	static void StartLevel(int level) {
		GameSettings.levelWillBeOpened = level;
		Load("level");
		Engine.Run(1.2f);
	}

	// Ids by row and column parity, so that no two neighbours match; then the given cells get id.
	static void Paint(int id, params int[] cells) {
		CMGameManager manager = CMGameManager.instance;
		for (int i = 0; i < manager.numberOfRows; i++) {
			// Each base id is 0 to 3 and differs from all eight neighbours: for example, (2,1)
			// gives 0*2+1 = 1 and (3,1) gives 2+1 = 3. Painted ids of 4 or 5 can therefore only
			// match each other.
			for (int j = 0; j < manager.numberOfColumns; j++) Tile(i, j).Id = (i % 2) * 2 + j % 2;
		}
		// The cells come as (row, column) pairs.
		for (int k = 0; k < cells.Length; k += 2) Tile(cells[k], cells[k + 1]).Id = id;
	}

	// Presses on the first cell, drags over the others and releases.
	static void Chain(params int[] cells) {
		Do("down " + At(Tile(cells[0], cells[1]).transform.position));
		for (int k = 2; k < cells.Length; k += 2) Do("drag " + At(Tile(cells[k], cells[k + 1]).transform.position));
		Do("up");
	}

	[Fact]
	public void AChainOfThreeExplodesScoresFallsAndCostsAMove() {
		StartLevel(2);
		// Row 2, columns 0 to 2, get id 4.
		Paint(4, 2, 0, 2, 1, 2, 2);
		CMGameObject above = Tile(1, 1);
		Chain(2, 0, 2, 1, 2, 2);
		Engine.Run(2);

		Assert.Contains("sound: pop", output.ToString());
		Assert.Equal(3, GameObject.Find("effects").transform.childCount);
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<CMScoreText>().Length);
		Assert.Equal("120", UnityEngine.Object.FindObjectsOfType<TextMesh>()[0].text);
		// Three tiles at 120 each make 360.
		Assert.Equal("SCORE 360", Text("scoretext"));
		Assert.True(GameObject.Find("fill").transform.localScale.x > 0);
		// The tile that was above (2,1) has fallen into its place.
		Assert.Same(above, Tile(2, 1));
		Assert.Equal(Tile(2, 1).transform.position, CMGameManager.instance.positionTable[2][1]);
		for (int j = 0; j < 3; j++) Assert.NotNull(Tile(0, j));
		// The board is 7 rows by 6 columns, so 42 means the three cleared cells were filled again.
		Assert.Equal(42, GameObject.Find("tiles").transform.childCount);
		Assert.Equal("MOVES 9", Text("movetext"));
	}

	[Fact]
	public void ChainTakesOnlyMatchingNeighboursGoesBackAndNeedsThree() {
		StartLevel(2);
		Paint(4, 2, 0, 2, 1, 2, 2, 2, 4);
		Do("down " + At(Tile(2, 0).transform.position));
		// The diagonal (3,1) holds id 3 and (2,4) is not adjacent, so neither drag adds a cell.
		// Cells in the chain show sprite E, and other cells show their id.
		Do("drag " + At(Tile(3, 1).transform.position));
		Do("drag " + At(Tile(2, 1).transform.position));
		Do("drag " + At(Tile(2, 4).transform.position));
		Assert.Equal("E", Look(Tile(2, 1).gameObject));
		Assert.Equal("3", Look(Tile(3, 1).gameObject));
		Assert.Equal("4", Look(Tile(2, 4).gameObject));

		Do("drag " + At(Tile(2, 2).transform.position));
		Assert.Equal("E", Look(Tile(2, 2).gameObject));
		// Dragging back onto (2,1) drops (2,2) from the chain.
		Do("drag " + At(Tile(2, 1).transform.position));
		Assert.Equal("4", Look(Tile(2, 2).gameObject));
		// Two cells clear nothing and cost no move.
		Do("up");
		Engine.Run(1);
		Assert.Equal("4", Look(Tile(2, 0).gameObject));
		Assert.Equal("4", Look(Tile(2, 1).gameObject));
		Assert.Equal("MOVES 10", Text("movetext"));

		// While gameBusy is set, a chain is ignored.
		CMGameManager.instance.gameBusy = true;
		Chain(2, 0, 2, 1, 2, 2);
		Engine.Run(1);
		Assert.Equal("4", Look(Tile(2, 0).gameObject));
		Assert.Equal("MOVES 10", Text("movetext"));
	}

	[Fact]
	public void AChainOfSevenLeavesASpecialTileThatClearsItsLine() {
		StartLevel(2);
		Paint(4, 2, 0, 2, 1, 2, 2, 2, 3, 2, 4, 2, 5, 3, 5);
		Chain(2, 0, 2, 1, 2, 2, 2, 3, 2, 4, 2, 5, 3, 5);
		Engine.Run(2);
		CMGameObject special = Tile(3, 5);
		Assert.True(special.IsSpecialItem());
		Assert.NotNull(special.transform.FindChild("specialbg(Clone)"));
		Assert.NotNull(GameObject.Find("hover(Clone)"));
		Assert.Equal("MOVES 9", Text("movetext"));

		// Row 3, columns 3 to 5, get id 5, and this includes the special tile at (3,5).
		Paint(5, 3, 3, 3, 4, 3, 5);
		List<CMGameObject> line = new List<CMGameObject>();
		// The line is column 5 (rows 0 to 6) for a vertical special and row 3 (columns 0 to 5)
		// otherwise, collected before the chain clears it.
		for (int k = 0; k < 7; k++) {
			if (special.specialType == CMGameObject.VERTICAL) line.Add(Tile(k, 5));
			else if (k < 6) line.Add(Tile(3, k));
		}
		Chain(3, 3, 3, 4, 3, 5);
		Engine.Run(2);
		foreach (CMGameObject tile in line) Assert.True(tile == null);
		Assert.Null(GameObject.Find("hover(Clone)"));
		// Horizontal gives 120*(6+6) = 1440. Vertical gives 7 cells plus the chained (3,3) and
		// (3,4), so 120*(6+9) = 1800.
		int cleared = line.Count + (special.specialType == CMGameObject.VERTICAL ? 2 : 0);
		Assert.Equal("SCORE " + 120 * (6 + cleared), Text("scoretext"));
	}

	[Fact]
	public void TutorialLeadsThroughTwoChainsThenShowsTheTarget() {
		// Without StartLevel, level 1 opens, as set in GameTest.
		Load("level");
		Engine.Run(0.5f);
		Assert.NotNull(GameObject.Find("hand"));
		Assert.True(Tile(1, 2).isSelectable);
		Assert.False(Tile(0, 0).isSelectable);
		Assert.Equal(0.1f, Tile(0, 0).GetComponent<SpriteRenderer>().color.a);

		// The cells of a two-cell chain outside the tutorial's selectable cells keep showing their
		// id.
		Chain(0, 0, 0, 1);
		Assert.Equal("" + Tile(0, 0).id, Look(Tile(0, 0).gameObject));
		Do("down " + At(Tile(1, 1).transform.position));
		Do("drag " + At(Tile(1, 2).transform.position));
		Assert.Equal("C", Look(Tile(1, 1).gameObject));
		Assert.Null(GameObject.Find("hand"));
		Do("up");
		Assert.NotNull(GameObject.Find("hand"));
		Assert.Equal("2", Look(Tile(1, 1).gameObject));

		Chain(1, 1, 1, 2, 1, 3);
		Engine.Run(1);
		Assert.True(Tile(3, 1).isSelectable);
		Assert.False(Tile(1, 1).isSelectable);
		Chain(3, 1, 3, 2, 2, 3, 1, 4, 0, 4);
		Engine.Run(1.5f);
		Assert.False(CMGameManager.instance.tutorialMode);
		Assert.True(Tile(0, 0).isSelectable);
		Assert.Equal("TARGET 3600", Text("infoText"));
	}

	[Fact]
	public void TheLastMoveWinsAboveTheTargetAndLosesAtIt() {
		// This saves level 2 as open with one star on level 1.
		GameSettings.SaveGameData(new GameData { openedLevel = 2, stars = new ArrayList { 1, 0 } });
		StartLevel(2);
		SetField(CMGameManager.instance, "currentMove", 1);
		// 3700 + 360 gives the 4060 shown on the finish board.
		SetField(CMGameManager.instance, "currentScore", 3700);
		Paint(4, 2, 0, 2, 1, 2, 2);
		Chain(2, 0, 2, 1, 2, 2);
		Engine.Run(2);
		GameObject finish = GameObject.Find("finishboard(Clone)");
		Assert.Equal("SCORE 4060", Text("finish_score"));
		Assert.Equal("*", Look(finish.transform.FindChild("star2").gameObject));
		Assert.Equal("o", Look(finish.transform.FindChild("star3").gameObject));
		Assert.False(GameObject.Find("board").GetComponent<AudioSource>().isPlaying);
		Assert.Contains("sound: winner", output.ToString());
		Assert.Equal(3, GameSettings.GetGameData().openedLevel);
		Assert.Equal(2.0, GameSettings.GetGameData().stars[1]);
		Click("MENU");
		Engine.RunFrame();
		Assert.Equal("0", Look(GameObject.Find("button3")));

		StartLevel(2);
		SetField(CMGameManager.instance, "currentMove", 1);
		// 3250 + 360 ends the last move at 3610.
		SetField(CMGameManager.instance, "currentScore", 3610 - 360);
		Paint(4, 2, 0, 2, 1, 2, 2);
		Chain(2, 0, 2, 1, 2, 2);
		Engine.Run(2);
		Assert.NotNull(GameObject.Find("loseboard(Clone)"));
		Assert.Null(GameObject.Find("finishboard(Clone)"));
		Assert.Contains("sound: lose", output.ToString());
	}
}

/*
 * Runs one level of a grid-based match game. At start it sizes the top bar to the orthographic
 * camera, loads a level file into per-cell tables, lays out checkerboard slots and spawns a random
 * piece on each available cell. Touches raycast against the piece layer and pass hits to
 * SelectManager. Matched pieces go through ExplodeEffect into explodeList, and FallObjects or
 * FallObjectsNew then shift pieces down and refill from row 0, which is the top row on screen.
 * Each move lowers the move counter; at zero a win or lose board appears, and a win saves stars
 * and unlocks progress. Level 1 runs a scripted tutorial that limits which pieces can be picked.
 */
using System.IO;
using System;
using System.Collections;
using UnityEngine;

public class CMGameManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake so other components can reach this manager through the class.
	/// </summary>
	public static CMGameManager instance;
	public GameObject gameObjectPrefab;

	/// <summary>
	/// Count of piece ids; Random.Range with int bounds returns 0 to this value minus one, and
	/// effectColors is indexed by that id, so it needs at least this many entries.
	/// </summary>
	public int numberOfGameObjects = 6;
	public int specialItemHavingBoundry = 7;
    /// <summary>
    /// Row and column defaults are overwritten by rowCount and colCount in ReadLevel before any
    /// table is built.
    /// </summary>
    public int numberOfRows = 7;
    public int numberOfColumns = 7;
    public float gap = .05f;

    public GameObject[] effects;
    public Color[] effectColors;
    public GameObject scoreTextEffectPrefab;
    
    public GameObject slot, slotLight, gameObjectParent, slotsParent, splashEffectsParent;
    public GameObject specialBgPrefab;
    public GameObject infoBarPrefab;
    
    public GameObject finishBoardPrefab;
    public GameObject loseBoardPrefab;
	
	public GameObject tutorialHand;
	
	public GameObject pauseButton;
	
	public GameObject progressBarObj;
	private ProgressBar progressBar;

	public Sprite star_light;
	public Sprite star_dark;


	public GameObject hoverPrefab;
	private GameObject finishBoard;
	private GameObject loseBoard;

	/// <summary>
	/// While true, CheckObjectsForHit ignores touches; MovementMade sets it when the last move is
	/// spent.
	/// </summary>
	internal bool gameBusy;
	internal bool tutorialMode;

	private int moveCount;
	
	private int targetScore;
	/// <summary>
	/// Nonzero marks a cell that belongs to the board; zero cells get no slot and no piece, so
	/// their gameTable entry stays null.
	/// </summary>
	internal int [][] itemAvailability;
	private int [][] jellyAvailability;
	
	/// <summary>
	/// All grid tables are jagged arrays indexed [row][column].
	/// </summary>
	internal CMGameObject [][] gameTable;
	/// <summary>
	/// Resting spot of a piece: 0.05 left of its slot and one unit nearer the camera.
	/// slotPositionTable sits 1.8 units nearer and is where score popups appear.
	/// </summary>
	internal Vector3 [][] positionTable;
	internal Vector3 [][] slotPositionTable;
	internal GameObject [][] slots;
	
	/// <summary>
	/// Filled by ExplodeEffect, then drained and cleared by FallObjects or FallObjectsNew.
	/// </summary>
	public ArrayList explodeList = new ArrayList();
	
	/// <summary>
	/// Pool of particle effects; an entry is reused once its particle system is no longer alive.
	/// </summary>
	private ArrayList explodeEffectCache = new ArrayList();
	
	/// <summary>
	/// Options passed to every fall tween; Start sets its onComplete to "Animate" before any tween
	/// runs.
	/// </summary>
	private Hashtable objectFallOpts = new Hashtable();
	internal float cameraWidth, cameraHeight, topBarHeight;

	private BitmapFontRenderer moveText;
	private BitmapFontRenderer scoreText;
	private BitmapFontRenderer finishWinText;
	private BitmapFontRenderer finishScoreText;

	private string moveLocal;
	private string scoreLocal;
	private string targetLocal;
	
	/// <summary>
	/// Layer mask with only bit 8 set, so raycasts can hit only objects on layer 8.
	/// </summary>
	private static int OBJECT_LAYER = (1 << 8);
	
	void Awake(){
		instance = this;
	}
	
	
	void Start () {
        
		// LangSetup reads localized strings, so startup waits until LanguageManager reports it is
		// initialized.
		while (LanguageManager.Instance.IsInitialized == false) {
		}
        // Order matters: SetupColliderSize builds text from the prefixes set here, ReadLevel
        // writes to moveText, PrepareBoard needs cameraWidth, topBarHeight and itemAvailability,
        // and CreateGameObjects needs the slots.
        LangSetup();
        objectFallOpts["onComplete"] = "Animate";
		SetupColliderSize();
        ReadLevel(GameSettings.levelWillBeOpened);
        PrepareBoard();
        CreateGameObjects();
		
		// Level 1 starts the tutorial instead of the target banner; TutorialExplode shows the
		// banner once the tutorial ends.
		if(GameSettings.levelWillBeOpened == 1){
			StartTutorial();
			tutorialMode = true;
		}else{
            // In the editor the target banner shows after 0.5 s; on a device the ad SDK is
            // initialized, an interstitial is requested and the banner waits 1 s.
            if(Application.isEditor){
                Invoke("ShowTarget", .5f);
            }else{
                InitChartBoost();
                Chartboost.CBBinding.showInterstitial(null);
                Invoke("ShowTarget", 1.0f);
            }
			
		}
		
	}
	
	void InitChartBoost(){
		Chartboost.CBBinding.init();
	}
	
    /// <summary>
    /// HUD strings are later built as localized prefix plus a number, for example moveLocal +
    /// currentMove.
    /// </summary>
    private void LangSetup()
    {
		finishBoard = (GameObject) Instantiate(finishBoardPrefab);
		loseBoard = (GameObject) Instantiate(loseBoardPrefab);
		
		finishWinText = finishBoard.transform.FindChild("finish_title").GetComponent<BitmapFontRenderer>();
		finishScoreText = finishBoard.transform.FindChild ("finish_score").GetComponent<BitmapFontRenderer>();
		finishWinText.text = LanguageManager.Instance.GetTextValue("GAME.finish_title");
		finishScoreText.text = LanguageManager.Instance.GetTextValue("GAME.score");
		 
        loseBoard.transform.FindChild("lose_title").GetComponent<BitmapFontRenderer>().text = LanguageManager.Instance.GetTextValue("GAME.lose_title");
        loseBoard.transform.FindChild ("tryagain").GetComponent<BitmapFontRenderer>().text = LanguageManager.Instance.GetTextValue("GAME.lose_tryagain");
		
        moveLocal = LanguageManager.Instance.GetTextValue("GAME.move");
        scoreLocal = LanguageManager.Instance.GetTextValue("GAME.score");
        targetLocal = LanguageManager.Instance.GetTextValue("GAME.target");
    }

    private void SetupColliderSize()
    {
        // Orthographic view height is twice orthographicSize, and width follows the screen aspect;
        // size 5 on a 1920x1080 screen gives 10 by about 17.78 world units.
        float camHeight = Camera.main.orthographicSize * 2;
		float camWidth = camHeight * Screen.width / Screen.height;
        cameraWidth = camWidth; cameraHeight = camHeight;
        Vector3 scale = new Vector3(camWidth, camHeight, 1);
        // Stretches this object over the whole view at z -3, so its OnMouse callbacks can receive
        // touches anywhere on screen.
        transform.localScale = scale;
        transform.position = new Vector3(0, 0, -3);
		
		GameObject background = GameObject.Find("background");
		if(background != null){
			background.transform.localScale = scale;	
		}
		
		GameObject boardTop = GameObject.Find("board-top");
		float topBarSize = boardTop.transform.localScale.x;
		
		// Factor that makes board-top span the camera width: current scale times camWidth over
		// current rendered width. Scale 1, rendered width 8 and camWidth 16 give 2.
		float topScale = (camWidth * boardTop.transform.localScale.x / boardTop.renderer.bounds.size.x);
		
		boardTop.transform.localScale = new Vector3 (topScale, topScale, topScale);
		
		// PrepareBoard uses this height to push the grid down below the bar.
		topBarHeight = boardTop.renderer.bounds.size.y;
		
		// Centre y that puts the bar's top edge on the top edge of the view.
		float topBarY = (camHeight - boardTop.renderer.bounds.size.y) * 0.5f;
		Vector3 topBarPosition = boardTop.transform.position;
		topBarPosition.y = topBarY;
		topBarPosition.x = 0;
		
		boardTop.transform.position = topBarPosition;

        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            pauseButton.SetActive(true);
            
            // Grows the pause button by the same ratio the top bar grew.
            float pauseButtonScale = (topScale / topBarSize) * pauseButton.transform.localScale.x;
            pauseButton.transform.localScale = new Vector3(pauseButtonScale, pauseButtonScale, pauseButtonScale);
			
			Vector3 pausePos = pauseButton.transform.position;
			pausePos.y = topBarY;
			pausePos.x = 0;
			pauseButton.transform.position = pausePos;
			
        }
		
		progressBarObj.transform.localScale = new Vector3(topScale, topScale, topScale);
		topBarPosition = progressBarObj.transform.position;
		// Left-aligns the progress bar: its progressbg child's left edge meets the left edge of
		// the view.
		topBarPosition.x = (-camWidth + progressBarObj.transform.FindChild ("progressbg").renderer.bounds.size.x) * 0.5f;
		topBarPosition.y = topBarY;
		progressBarObj.transform.position = topBarPosition;
		
		progressBar = progressBarObj.GetComponent<ProgressBar>();
		progressBar.InitializeProgressBar();
		
		GameObject scoreObj = GameObject.Find("score");

		scoreObj.transform.localScale = new Vector3(topScale, topScale, topScale);
		topBarPosition = scoreObj.transform.position;
		// Right-aligns the score box in the same way.
		topBarPosition.x = (camWidth - scoreObj.renderer.bounds.size.x) * 0.5f;
		topBarPosition.y = topBarY;
		scoreObj.transform.position = topBarPosition;
		
		scoreText = scoreObj.transform.FindChild("scoretext").GetComponent<BitmapFontRenderer>();
		scoreText.text = scoreLocal + currentScore;
		
		GameObject moveobj = GameObject.Find("movebar");
		moveobj.transform.localScale = new Vector3(topScale, topScale, topScale);
		topBarPosition = moveobj.transform.position;
		topBarPosition.x = 0;
		// The move bar is centred and lowered by a quarter of its height.
		topBarPosition.y = topBarY - (moveobj.renderer.bounds.size.y * 0.25f);
		moveobj.transform.position = topBarPosition;

        moveText = moveobj.transform.FindChild("movetext").GetComponent<BitmapFontRenderer>();
        moveText.text = moveLocal + currentMove;
		
    }
	
	private ArrayList tutorHandPos;
	private bool tutorAnimWorking;
	
	/// <summary>
	/// Lesson one: only row 1, columns 1 to 3, can be selected, and they are forced to Id 2 so they
	/// match. Every other piece is dimmed to 10% alpha. Needs at least 2 rows and 4 columns with
	/// pieces in those cells.
	/// </summary>
	private void StartTutorial(){
		
		tutorHandPos = new ArrayList();
		for (int i = 0; i < numberOfRows; i++) {
			for (int j = 0; j < numberOfColumns; j++) {
				if(i == 1 && (j == 1 || j == 2 || j == 3)){
					gameTable[i][j].isSelectable = true;
					gameTable[i][j].Id = 2;
					tutorHandPos.Add(positionTable[i][j]);
				}else{
					gameTable[i][j].isSelectable = false;
					SpriteRenderer spRend = gameTable[i][j].GetComponent<SpriteRenderer>();
					Color spriteColor = spRend.color;
					spriteColor.a = .1f;
					spRend.color = spriteColor;
				}
			}
		}
		
		
		tutorialHand.transform.position = (Vector3)tutorHandPos[0];
		tutorAnimWorking = true;
		TutorHandAnimation();
		
	}
	
	private int tutorHandStep;
	
	/// <summary>
	/// Reschedules itself every 0.7 s while tutorAnimWorking is set, moving the hand through
	/// tutorHandPos. After the last point it fades out and resets to step 0. The next call moves
	/// it, still faded, to the first point, and step 1 restores full alpha.
	/// </summary>
	private void TutorHandAnimation(){
			
		if(!tutorAnimWorking)
			return;
			
		tutorialHand.SetActive(true);
		if(tutorHandPos.Count == tutorHandStep){
			LeanTween.alpha(tutorialHand, 0.0f, 0.7f);
			tutorHandStep = 0;
		}else{
			if(tutorHandStep == 1){
				LeanTween.alpha(tutorialHand, 1.0f, 0.01f);
			}
			Vector3 handPos = (Vector3)tutorHandPos[tutorHandStep];
			handPos.z = -2.0f;
			LeanTween.moveLocal(tutorialHand, handPos, 0.7f);
			tutorHandStep++;
		}
		
		if(tutorAnimWorking)
			Invoke("TutorHandAnimation", 0.7f);
	}
	/// <summary>
	/// Length of the current hand path, which is the number of pieces the lesson asks the player to
	/// chain: 3, then 5.
	/// </summary>
	internal int TutorialNumberOfRequiredBirds(){
		return tutorHandPos.Count;
	}
	
	/// <summary>
	/// Stops the hand loop and hides the hand.
	/// </summary>
	internal void TutorialSelect(){
		tutorAnimWorking = false;
		LeanTween.cancel(tutorialHand);
		tutorialHand.SetActive(false);
		CancelInvoke("TutorHandAnimation");
	}
	
	/// <summary>
	/// Stops any running hand tween and restarts the path from its first point at full alpha.
	/// </summary>
	internal void TutorialUnselect(){
		CancelInvoke("TutorHandAnimation");
		tutorAnimWorking = false;
		LeanTween.cancel(tutorialHand);
		LeanTween.alpha(tutorialHand, 1.0f, 0.001f);
		tutorAnimWorking = true;
		tutorialHand.transform.position = (Vector3)tutorHandPos[0];
		tutorHandStep = 0;
		TutorHandAnimation();
	}
	
	int tutorialStep = 0;
	
	/// <summary>
	/// The first call sets up lesson two and any later call ends the tutorial. Rows are scanned
	/// bottom-up, so the path runs (3,1), (3,2), (2,3), (1,4), (0,4); those five cells are forced
	/// to Id 3. This needs at least 4 rows and 5 columns.
	/// </summary>
	internal void TutorialExplode(){
		TutorialSelect();
		
		if(tutorialStep == 0){
			tutorHandPos.Clear();
			for (int i = numberOfRows - 1; i >= 0; i--) {
				for (int j = 0; j < numberOfColumns; j++) {
					SpriteRenderer spRend = gameTable[i][j].GetComponent<SpriteRenderer>();
					Color spriteColor = spRend.color;
					
					if((i == 3 && j == 1) || (i == 3 && j == 2) || (i == 2 && j == 3) || (i == 1 && j == 4) || (i == 0 && j == 4)){
						gameTable[i][j].isSelectable = true;
						gameTable[i][j].Id = 3;
						tutorHandPos.Add(positionTable[i][j]);
						spriteColor.a = 1.0f;
					}else{
						gameTable[i][j].isSelectable = false;
						spriteColor.a = .1f;
					}
					spRend.color = spriteColor;
				}
			}
			
			tutorialHand.transform.position = (Vector3)tutorHandPos[0];
			tutorAnimWorking = true;
			tutorHandStep = 0;
			TutorHandAnimation();
		}else{
			// Ending the tutorial re-enables and undims every cell, then shows the target banner.
			tutorHandPos.Clear();
			tutorAnimWorking = false;
			tutorialMode = false;
			
			for (int i = numberOfRows - 1; i >= 0; i--) {
				for (int j = 0; j < numberOfColumns; j++) {
					SpriteRenderer spRend = gameTable[i][j].GetComponent<SpriteRenderer>();
					Color spriteColor = spRend.color;
					gameTable[i][j].isSelectable = true;
					spriteColor.a = 1.0f;
					spRend.color = spriteColor;
				}
			}
			Invoke("ShowTarget", .5f);
		}
		tutorialStep++;
	}

	/// <summary>
	/// Returns true only when the score is strictly above targetScore; an equal score returns
	/// false.
	/// </summary>
	public bool IsTargetAchieved(){
		if(currentScore > targetScore)
			return true;
		return false;
	}
	
	/// <summary>
	/// Stars start at 1 and rise to 2 or 3 when the score reaches star2Score or star3Score. With
	/// thresholds 1000 and 2000, a score of 1500 gives 2 stars.
	/// </summary>
	public void ShowWinWindow(){

        finishScoreText.text = scoreLocal +currentScore;
        SpriteRenderer star2 = finishBoard.transform.FindChild ("star2").GetComponent<SpriteRenderer>();
        SpriteRenderer star3 = finishBoard.transform.FindChild ("star3").GetComponent<SpriteRenderer>();
        star2.sprite = star_dark;
        star3.sprite = star_dark;
		int starCount = 1;
        if(currentScore >= star2Score){
            starCount = 2;
            star2.sprite = star_light;
        }
        if(currentScore >= star3Score){
            starCount = 3;
            star3.sprite = star_light;
        }
        GameData data = GameSettings.GetGameData();
        // Stars are stored per level at index level minus one. When the list has no entry beyond
        // this level, the same slot is written and a 0 entry is appended.
        if(data.stars.Count > GameSettings.levelWillBeOpened){
            data.stars[GameSettings.levelWillBeOpened - 1] = starCount;
        }else{
            data.stars[GameSettings.levelWillBeOpened - 1] = starCount;
            data.stars.Add(0);
        }
        // Unlocks the next level only when the highest unlocked level is the one just won.
        if(GameSettings.levelWillBeOpened == data.openedLevel){
            data.openedLevel++;
        }
        GameSettings.SaveGameData(data);
        finishBoard.SetActive (true);
		finishBoard.GetComponent<Animator>().SetTrigger("Start");
		SoundManager.instance.StopTheme();
		SoundManager.instance.PlayWinner();
	}
	
	public void ShowLoseWindow(){
		loseBoard.SetActive (true);
		loseBoard.GetComponent<Animator>().SetTrigger("Start");
		SoundManager.instance.StopTheme();
		SoundManager.instance.PlayLose();
	}
	
	private int currentScore, currentMove;

    private int star2Score = 0, star3Score = 0;
	
	/// <summary>
	/// Called once per move. When currentMove reaches 0, gameBusy blocks further input and the win
	/// or lose board is chosen by IsTargetAchieved.
	/// </summary>
	public void MovementMade(){

		currentMove--;
		
		if(currentMove == 0){
			gameBusy = true;
			
			if(IsTargetAchieved()){
				Debug.Log("Win");
				ShowWinWindow();
			}else{
				Debug.Log("Lose");
				ShowLoseWindow();
			}	
		}
		
		if(IsTargetAchieved()){
			Debug.Log("Target Achieved!");
		}
		
		moveText.text = moveLocal + currentMove;
	}
	
	/// <summary>
	/// When no count-up is running, tempScore starts from the shown score. During a count-up it
	/// keeps climbing toward the new total.
	/// </summary>
	private void AddScore(int score) {
		if(!updateScore){
			tempScore = currentScore;
		}
		currentScore += score;
		updateScore = true;
	}
	
	
	bool updateScore;

	int tempScore;

	float lastUpdateTime;

	void Update(){
		
		if(updateScore){
			// Score count-up: the shown value rises by 10 on each frame more than 1 ms after the
			// last step. Adding 60 to 0 shows 10, 20 and so on, and the count stops on the frame
			// tempScore reaches 60.
			if(Time.time - lastUpdateTime > 0.001f){
				lastUpdateTime = Time.time;
				
				tempScore += 10;
				if(currentScore <= tempScore){
					scoreText.text = scoreLocal + currentScore;
					updateScore = false;
				}
				scoreText.text = scoreLocal + tempScore;
				
				// Progress is the shown score as a percentage of targetScore; 350 of 700 gives 50.
				float percent = 100 * ((float)tempScore / targetScore);
				Debug.Log("Percent " + percent);
				progressBar.SetProgressBar(percent);
	
			}
	
		}
		
		// On Android the Escape key returns to the level selection scene.
		if(Application.platform == RuntimePlatform.Android){
			if(Input.GetKey(KeyCode.Escape)){
				Application.LoadLevel ("levelselection");
			}	
		}
		
	}

	private void CheckObjectsForHit(Ray ray) {
		
		RaycastHit hit;
		
		// Casts up to 50 units against the piece layer. A hit is passed on only when the board is
		// not busy.
		if(Physics.Raycast(ray, out hit, 50, OBJECT_LAYER)){
			
			if(gameBusy)
				return;
	        SelectManager.instance.Select(hit.transform.gameObject);
	       
		}
		
		return;
	}
	
	void OnMouseDown() {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		CheckObjectsForHit(ray);
    }

    /// <summary>
    /// Runs each frame while the pointer is held, so dragging across pieces keeps feeding them to
    /// SelectManager.Select.
    /// </summary>
    void OnMouseDrag() {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		CheckObjectsForHit(ray);
    }
	
	void OnMouseUp(){
		SelectManager.instance.TouchRelease();
	}
	
	private GameObject infoBar;
	/// <summary>
	/// Started by name through Invoke. Shows the target as a localized prefix plus targetScore,
	/// then sends Setup to the info bar.
	/// </summary>
	private void ShowTarget() {
		infoBar = (GameObject) Instantiate (infoBarPrefab);
        InfobarSetup setup = infoBar.GetComponent<InfobarSetup>();
        BitmapFontRenderer bfr = setup.infoText.GetComponent<BitmapFontRenderer>();
        bfr.text = targetLocal + targetScore;
        infoBar.SendMessage("Setup");
	}
	
	/// <summary>
	/// Level n is read from levels/n.lvl under streaming assets. The JSON decoder returns numbers
	/// as doubles, hence the double then int casts. If no text comes back, the tables are left
	/// unset.
	/// </summary>
	private void ReadLevel(int level){
		string filePath = Path.Combine (Application.streamingAssetsPath, "levels");
		filePath = Path.Combine (filePath, level + ".lvl");
		
	   string str = GameSettings.ReadFile (filePath);
		
		if(str != null){
			Hashtable ht = (Hashtable)JSON.JSON.JsonDecode( str );
            star2Score = (int)(double)ht["star2"];
            star3Score = (int)(double)ht["star3"];
			moveCount = (int)(double)ht["moveCount"];
			targetScore = (int)(double)ht["targetScore"];
			currentMove = moveCount;
			
			moveText.text = moveLocal + moveCount;
			
			numberOfRows = (int)(double)ht["rowCount"];
			numberOfColumns = (int)(double)ht["colCount"];
			
			gameTable = new CMGameObject [numberOfRows][];
            positionTable = new Vector3 [numberOfRows][];
			slotPositionTable = new Vector3 [numberOfRows][];
			slots = new GameObject [numberOfRows][];
			
			itemAvailability = new int [numberOfRows][];
			jellyAvailability = new int [numberOfRows][];
			
			ArrayList dataRow = null, jellyRow = null;
			
			for (int i = 0; i < numberOfRows; i++) {
				gameTable[i] = new CMGameObject [numberOfColumns];
              	positionTable[i] = new Vector3 [numberOfColumns];
				slotPositionTable[i] = new Vector3 [numberOfColumns];
				itemAvailability[i] = new int [numberOfColumns];
				jellyAvailability[i] = new int [numberOfColumns];
				slots[i] = new GameObject [numberOfColumns];
				
				// Each row i needs an item_row_i array with at least colCount numbers; jelly_row_i
				// is optional and zero-fills when absent.
				dataRow = (ArrayList)ht["item_row_" + i];
				
				if(ht.ContainsKey("jelly_row_" + i)){
					jellyRow = (ArrayList) ht["jelly_row_" + i];
				}
				for (int j = 0; j < numberOfColumns; j++) {
                    itemAvailability[i][j] = (int)(double)dataRow[j];
					jellyAvailability[i][j] = 0;
					if(ht.ContainsKey("jelly_row_" + i)){
						jellyAvailability[i][j] = (int) (double)jellyRow[j];
					}
				}
				
			}
		}else{
			Debug.Log("Level doesn't exist");
		}	
		
	}
	
	void PrepareBoard () {
		// Square slots sized from the view width. Width 10, 7 columns and gap 0.05 give 10/7 -
		// 0.15 ≈ 1.279.
		float slotSizeX = (cameraWidth/numberOfColumns) - (gap*3);
		float slotSizeY =  slotSizeX;
		
		Vector3 scale = slot.transform.localScale;
		
		float originalWidth = slot.renderer.bounds.size.x;
		float originalHeight = slot.renderer.bounds.size.y;
		
		float w = (slotSizeX * numberOfColumns);
		float h = (slotSizeY * numberOfRows);
		
		
		// Starting x centres the grid horizontally; starting y puts the top row half the grid
		// height up, minus the top bar height.
		float startX = (w* -0.5f) + (slotSizeX * 0.5f) - ((gap * 0.5f) * numberOfColumns);
		float startY = (h*0.5f) - topBarHeight ;
		
		float firstX = startX;
		
		// Uniform scale that makes the slot sprite's rendered width equal slotSizeX.
		scale.x = (slotSizeX/originalWidth) * scale.x;
		scale.y = (slotSizeX/originalWidth) * scale.y;
		scale.z = (slotSizeX/originalWidth) * scale.z;
		
		for (int i = 0; i < numberOfRows; i++) {
			for (int j = 0; j < numberOfColumns; j++) {
				
				// Cells with zero availability get no slot, but the x cursor still advances,
				// leaving a hole in the grid.
				if(itemAvailability[i][j] != 0){
					
					// Checkerboard: slot where row and column parity match, slotLight where they
					// differ.
					if(j % 2 == 0){
						if(i % 2 == 0){
							slots[i][j] = (GameObject) Instantiate (slot);
						}else{
							slots[i][j] = (GameObject) Instantiate (slotLight);
						}
					}else{
						if(i % 2 == 0){
							slots[i][j] = (GameObject) Instantiate (slotLight);
						}else{
							slots[i][j] = (GameObject) Instantiate (slot);
						}
					}
					
					slots[i][j].transform.parent = slotsParent.transform;
					slots[i][j].transform.position = new Vector3(startX, startY, 0);
					slots[i][j].transform.localScale = scale;
				}
				startX += slotSizeX + gap;
			}
			startY -= slotSizeY + gap;
			startX = firstX;
		}
		
	}
	
	/// <summary>
	/// Spawns a random piece above the board at y 6 and tweens it into place. Fall time is
	/// 0.3/(row+1), so 0.3 s for row 0, the only row it is called with here.
	/// </summary>
	private void FillEmptyCells(int row, int col){
		int id = UnityEngine.Random.Range (0, numberOfGameObjects);
		gameTable[row][col] = GetCMGameObject (id);
		gameTable[row][col].transform.position = new Vector3(positionTable[row][col].x, 6, positionTable[row][col].z);
		gameTable[row][col].gameObject.SetActive(true);
		float time = (.3f / (row + 1));
		LeanTween.moveLocal (gameTable[row][col].gameObject, positionTable[row][col], time, objectFallOpts);
		gameTable[row][col].id = id;
		
	}

	/// <summary>
	/// Cancels the piece's current tween so the new move is not fighting it, then moves the
	/// reference and nulls the source cell. Does nothing when the source is empty.
	/// </summary>
	private void MoveCell(int fromRow, int fromCol, int toRow, int toCol){
		if(gameTable[fromRow][fromCol] == null)
			return;
		LeanTween.cancel(gameTable[fromRow][fromCol].gameObject);
		LeanTween.moveLocal (gameTable[fromRow][fromCol].gameObject, positionTable[toRow][toCol], .3f, objectFallOpts);
		
		gameTable[toRow][toCol] = gameTable[fromRow][fromCol];
		gameTable[fromRow][fromCol] = null;
	}
	
	/// <summary>
	/// Pulls a piece into (row, col) from straight above, else from up-left, else from up-right,
	/// then recursively refills the vacated cell; row 0 gets a new piece. Emptied (2,3) takes
	/// (1,3), then (1,3) takes (0,3), and (0,3) spawns. If none of the three cells is available,
	/// nothing moves.
	/// </summary>
	private void FillCell(int row, int col) {
		
		if(row == 0){
			FillEmptyCells(row, col);			
		}else if(itemAvailability[row - 1][col] != 0) {
			MoveCell(row - 1, col, row, col);
			FillCell(row - 1, col);
		}else if(col > 0 && itemAvailability[row - 1][col - 1] != 0) {
			MoveCell(row - 1, col - 1, row, col);
			FillCell(row - 1, col - 1);
		}else if(col < numberOfColumns - 1 && itemAvailability[row - 1][col + 1] != 0 ) {
			MoveCell(row - 1, col + 1, row, col);
			FillCell(row - 1, col + 1);
		}
	}
	
	/// <summary>
	/// For each exploded piece, finds its cell and refills it with FillCell, which overwrites the
	/// cell's reference, then destroys the exploded piece.
	/// </summary>
	public void FallObjectsNew(){
		for (int i = 0; i < explodeList.Count; i++) {
			for (int l = 0; l < numberOfColumns; l++) {
				for (int j = 0; j < numberOfRows; j++) {
					if(gameTable [j] [l] != null && explodeList [i].Equals(gameTable [j] [l])) {
						FillCell(j, l);	
					}
				}
			}
			
			((CMGameObject) explodeList [i]).DestroyYourself();
		}

		explodeList.Clear ();
	}
	
	/// <summary>
	/// Straight-down variant: each piece above the exploded cell in its column shifts down one row,
	/// walking upward from j-1. It does not consult itemAvailability.
	/// </summary>
	public void FallObjects () {
		for (int i = 0; i < explodeList.Count; i++) {
			for (int l = 0; l < numberOfColumns; l++) {
				for (int j = 0; j < numberOfRows; j++) {
					if(gameTable [j] [l] != null && explodeList [i].Equals(gameTable [j] [l])) {
						for (int k = j - 1; k >= 0; k--) {
							
							if(gameTable[k][l] != null){
								LeanTween.cancel(gameTable[k][l].gameObject);
								LeanTween.moveLocal(gameTable[k][l].gameObject, positionTable[k + 1][l], .3f, objectFallOpts);

								gameTable[k + 1][l] = gameTable[k][l];
								// After row 0's piece is copied down, row 0 still holds the same
								// reference, so a fresh piece replaces it.
								if(k == 0){
									FillEmptyCells(k, l);
								}
							}else{
								Debug.Log("null " + k + " - " + l);
							}
						}
						if(j == 0){
							FillEmptyCells(j, l);
						}
					}
				}
			}
			Destroy(((CMGameObject) explodeList[i]).gameObject);
		}
		explodeList.Clear ();
	}
	
	/// <summary>
	/// Reuses a pooled effect whose particles have finished. Otherwise it creates a new one from
	/// effects[0] and adds it to the pool.
	/// </summary>
	private GameObject GetExplodeEffect() {
		foreach(GameObject explode in explodeEffectCache) {
			if(explode != null) {
			   ParticleSystem ps = explode.GetComponent<ParticleSystem>();
			   if(!ps.IsAlive()) {
				return explode;
				}
			}
		}
		
		
		GameObject newExplode = (GameObject)Instantiate(effects[0]);
	
		newExplode.transform.parent = splashEffectsParent.transform;
	
		explodeEffectCache.Add(newExplode);
		return newExplode;
	}
	
	/// <summary>
	/// Creates a new popup on every call; these are not pooled.
	/// </summary>
	private CMScoreText GetScoreEffect(){

		GameObject effect = (GameObject) Instantiate (scoreTextEffectPrefab);
		CMScoreText scoreUI = effect.GetComponent<CMScoreText>();
		
		return scoreUI;
	}
	
	/// <summary>
	/// Explodes the whole column of obj when type is VERTICAL, otherwise its whole row. Delays grow
	/// 0.04 s per index, so index 5 waits 0.2 s, giving a sweep. Any other special piece hit fires
	/// in the crossing direction.
	/// </summary>
	public void ExplodeRowOrCol(CMGameObject obj, int type){
		for (int i = 0; i < numberOfRows; i++) {
			for (int j = 0; j < numberOfColumns; j++) {
				if(gameTable[i][j] != null && gameTable[i][j] == obj){
					if(type == CMGameObject.VERTICAL){
						for (int k = 0; k < numberOfRows; k++) {
							if(gameTable[k][j] != null){
								gameTable[k][j].Unselect();
								gameTable[k][j].Explode(k * 0.04f);
								if(gameTable[k][j] != gameTable[i][j] && gameTable[k][j].IsSpecialItem()){
									gameTable[k][j].ExplodeRowOrCol(CMGameObject.HORIZONTAL);
								}
							}
						}
					}else{
						for (int k = 0; k < numberOfColumns; k++) {
							if(gameTable[i][k] != null){
								gameTable[i][k].Unselect();
								gameTable[i][k].Explode(k * 0.04f);
								if(gameTable[i][k] != gameTable[i][j] && gameTable[i][k].IsSpecialItem()){
									gameTable[i][k].ExplodeRowOrCol(CMGameObject.VERTICAL);
								}
							}
						}
					}
					break;
				}
			}
		}
	}
	
    /// <summary>
    /// Finds obj's cell, plays a pooled burst and a score popup tinted by effectColors[obj.id],
    /// adds the score and queues obj for the next fall pass.
    /// </summary>
    public void ExplodeEffect(CMGameObject obj, int scoreVal)
    {
        for (int i = 0; i < numberOfRows; i++)
        {
            for (int j = 0; j < numberOfColumns; j++)
            {
                if (gameTable[i][j] != null && gameTable[i][j] == obj)
                {
                    GameObject explode = GetExplodeEffect();
                    GameObject Star = explode.transform.FindChild("Star PS").gameObject;
                    explode.transform.position = positionTable[i][j];
                    ParticleSystem ps = explode.GetComponent<ParticleSystem>();
                    ParticleSystem pstar = Star.GetComponent<ParticleSystem>();

                    ps.startColor = effectColors[obj.id];
                    pstar.startColor = effectColors[obj.id];
                    ps.Play();

                    CMScoreText scoreUI = GetScoreEffect();
                    scoreUI.SetColor(effectColors[obj.id]);
                    scoreUI.gameObject.transform.position = slotPositionTable[i][j];
                    scoreUI.SetText(scoreVal + "");
                    scoreUI.Animate();

                    AddScore(scoreVal);
                    explodeList.Add(obj);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Pieces are scaled to 95% of slots[0][0], so that slot must exist.
    /// </summary>
    private CMGameObject GetCMGameObject(int id){
		CMGameObject obj = null;
		
		GameObject innerObj = (GameObject) Instantiate (gameObjectPrefab);
		
		obj = innerObj.GetComponent<CMGameObject>();
		
		obj.Id = id;
		
		obj.transform.localScale = slots[0][0].transform.localScale * .95f;
		
		obj.SetScales();
		
		obj.gameObject.transform.parent = gameObjectParent.transform;
		
		return obj;
	}
	
	/// <summary>
	/// Places a random piece one unit in front of each available slot and records that cell's
	/// resting and popup positions.
	/// </summary>
	private void CreateGameObjects(){
		for (int i = 0; i < numberOfRows; i++) {
			for (int j = 0; j < numberOfColumns; j++) {
				if(itemAvailability[i][j] != 0){
					int id = UnityEngine.Random.Range (0, numberOfGameObjects);
					gameTable[i][j] = GetCMGameObject (id);
					gameTable[i][j].transform.position = new Vector3(slots[i][j].transform.position.x, slots[i][j].transform.position.y, slots[i][j].transform.position.z - 1);
					gameTable[i][j].id = id;
					Vector3 position = new Vector3(slots[i][j].transform.position.x - (0.05f), slots[i][j].transform.position.y, slots[i][j].transform.position.z - 1);
					Vector3 slotPosition = new Vector3(slots[i][j].transform.position.x, slots[i][j].transform.position.y, slots[i][j].transform.position.z - 1.8f);
					positionTable[i][j] = position;
					slotPositionTable[i][j] = slotPosition;
				}
			}
		}
		
	}
	
}

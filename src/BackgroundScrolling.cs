/*
 * Builds a vertically scrolling level-selection map and animates its scrolling. Start measures the
 * orthographic camera's visible area, then SetupPages scales and stacks the background pieces to
 * that width. It rescales each child of levelButtons by the same factor and gives it a star or
 * closed sprite plus a number label. Drags and the initial jump to the newest level go through
 * ScrollPage, which only stores target positions. Update eases the background and buttons toward
 * those targets while the shared scroll flag is set, and OnMouseUp passes taps on to buttons only
 * once that flag has cleared.
 */
using System;
using System.Collections;
using UnityEngine;

public class BackgroundScrolling : MonoBehaviour {

    public GameObject[] bgPieces;
    public GameObject buttonTextPrefab;
    public GameObject levelButtons;
    public Sprite closed;
    public Sprite star0;
    public Sprite star1;
    public Sprite star2;
    public Sprite star3;    

    bool scroll;
    Vector3[] scrollPos;
    /// <summary>
    /// Holds the same button GameObjects, in child order, as the Vector3 targets in
    /// buttonScrollPos, so index i matches across both lists.
    /// </summary>
    ArrayList levelButtonList;
    ArrayList buttonScrollPos;
    float cameraWidth;
    float cameraHeight;
    Vector3 originalScale;
    bool firstStep;
    Hashtable opts = new Hashtable();
    GameObject animatedObj;
    int initialScroll;
    Vector3 position;

    void Start () {
        cameraHeight = Camera.main.orthographicSize * 2;
        cameraWidth = cameraHeight * Screen.width / Screen.height;  
        scrollPos = new Vector3[bgPieces.Length];
        SetupPages();        
    }

    /// <summary>
    /// Calls itself through Invoke every second, so once started the pulse between 110% and full
    /// scale never stops.
    /// </summary>
    void Animate() {
        if (firstStep) {
            LeanTween.scale(animatedObj, originalScale * 1.1f, 1, opts);            
        } else {
            LeanTween.scale(animatedObj, originalScale, 1, opts);
        }
        firstStep = !firstStep;
        Invoke("Animate", 1);
    }

    void SetAnimation(GameObject button) {
        originalScale = button.transform.localScale;
        animatedObj = button;
        firstStep = true;
        Animate();
    }

    void SetupPages() {
        float off = 0;        
        float size = 1;
        float originalY = bgPieces[0].transform.position.y;

        // resize background pieces
        for (int i = 0; i < bgPieces.Length; i++) {            
            // The factor makes the piece's rendered width equal cameraWidth; the value from the
            // last piece is reused below for buttons and labels.
            size = cameraWidth * bgPieces[i].transform.localScale.x / bgPieces[i].renderer.bounds.size.x;            
            bgPieces[i].transform.localScale = new Vector3(size, size, size);
            // Stacks the pieces upward from y 0, each piece placed at the summed heights of the
            // pieces before it.
            bgPieces[i].transform.position = new Vector3(0, off, 0);
            off += bgPieces[i].renderer.bounds.size.y;            
        }

        levelButtonList = new ArrayList();
        buttonScrollPos = new ArrayList();

        // resize buttons        
        GameData gameData = GameSettings.GetGameData();
        for (int i = 0; i < levelButtons.transform.childCount; i++) {
            GameObject button = levelButtons.transform.GetChild(i).gameObject;
            levelButtonList.Add(button);
            
            button.transform.localScale = new Vector3(size, size, size);            
            button.transform.position = button.transform.position * size;
            Vector3 temp = button.transform.position;
            // Moving the first piece from originalY to 0 shifted the map by that amount, so each
            // button gets the same shift in scaled units.
            temp.y += (-originalY * size);
            button.transform.position = temp;
            buttonScrollPos.Add(temp);
            
            float offset = 0;

            if (i < gameData.openedLevel) {
                int star = 0;
                // A stored star count may be boxed as an int or a double, so both are unboxed
                // before comparing. A value outside 0 to 3 keeps the button's existing sprite.
                if (gameData.stars[i].GetType() == typeof(System.Int32)) {
                    star = (int)gameData.stars[i];
                }
                else {
                    star = (int) ((double)gameData.stars[i]);
                }
                
                if (star == 0) {
                    button.GetComponent<SpriteRenderer>().sprite = star0;                    
                }                
                else if (star == 1) {
                    button.GetComponent<SpriteRenderer>().sprite = star1;
                }
                else if (star == 2) {
                    button.GetComponent<SpriteRenderer>().sprite = star2;
                }
                else if (star == 3){
                    button.GetComponent<SpriteRenderer>().sprite = star3;
                }
                // Puts the number label on opened levels 0.3 units below the button's centre.
                offset = -0.3f;

                // Only the newest opened level pulses and is scrolled to, after a short delay.
                if (i == gameData.openedLevel -1) {
                    SetAnimation(button);
                    initialScroll = i;
                    Invoke("ScrollLater", 0.1f);                    
                }

                button.transform.SendMessage("Activate");
            }
            else {                
                button.GetComponent<SpriteRenderer>().sprite = closed;
            }

            // add level number text
            int level = int.Parse(button.name.Substring(6));
            GameObject obj = (GameObject)Instantiate(buttonTextPrefab);
            obj.GetComponent<BitmapFontRenderer>().text = level + "";
            obj.transform.localScale = obj.transform.localScale * size;
            obj.transform.parent = button.transform;
            obj.transform.localPosition = new Vector3(0, offset, 0);
        }
    }

    void ScrollLater() {
        // ScrollPage multiplies its argument by 30, so dividing first moves the map by exactly the
        // button's y, bringing that button toward y 0.
        ScrollPage(((Vector3)buttonScrollPos[initialScroll]).y / 30);
    }

    void ScrollPage(float distance) {
        // Converts a viewport-fraction drag into world units.
        distance *= 30;
        // Clamps from current positions so the first piece never ends above 0. If it sits at -2
        // and distance is -5, then -2 + 5 = 3 is above 0, so distance becomes -2 and the piece
        // lands on 0.
        if (bgPieces[0].transform.position.y - distance > 0) {
            distance = bgPieces[0].transform.position.y;
        }

        // Likewise the last piece can't end below 0, so the map's top edge never leaves the
        // screen.
        if (bgPieces[bgPieces.Length - 1].transform.position.y - distance < 0) {
            distance = bgPieces[bgPieces.Length - 1].transform.position.y;
        }


        for (int i = 0; i < bgPieces.Length; i++)
        {
            Vector3 pos = bgPieces[i].transform.position;
            pos.y -= distance;
            scrollPos[i] = pos; 
        }
        scroll = true;

        for (int i = 0; i < levelButtonList.Count; i++)
        {            
            Vector3 pos = ((GameObject)levelButtonList[i]).transform.position;
            pos.y -= distance;
            buttonScrollPos[i] = pos;
        }
    }

    void OnMouseDown() {
        position = Camera.main.ScreenToViewportPoint(Input.mousePosition);
    }

    void OnMouseDrag() {
        Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition);        
        float diff = position.y - pos.y;
        // The anchor moves only after a drag passes a tenth of the viewport height. A 0.15 drag
        // scrolls by 4.5 units.
        if (Mathf.Abs(diff) > 0.1f) {
            ScrollPage(diff);
            position = pos;
        }
    }

    void OnMouseUp() {
        // Taps are ignored while a scroll is still easing, so a drag doesn't also press a button.
        if (!scroll) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // The raycast reaches 50 units and hits only colliders on layer 8.
            if (Physics.Raycast(ray, out hit, 50, 1 << 8)) {
                hit.transform.SendMessage("OnMouseUp");
            }                    
        }        
    }

	void Update () {
        if (scroll) {            
            for (int i = 0; i < bgPieces.Length; i++) {                
                // Each frame covers 10% of the remaining gap, so movement slows as it nears the
                // target.
                bgPieces[i].transform.position = Vector3.Lerp(bgPieces[i].transform.position, scrollPos[i], 0.1f);
                // Any piece reaching its target clears the flag, though the rest of this frame's
                // updates still run.
                if (Vector3.Distance(bgPieces[i].transform.position, scrollPos[i]) < 0.0001f) {
                    scroll = false;
                }
            }

            for (int i = 0; i < levelButtonList.Count; i++)
            {
                ((GameObject)levelButtonList[i]).transform.position = Vector3.Lerp(((GameObject)levelButtonList[i]).transform.position, (Vector3)buttonScrollPos[i], 0.1f);
                if (i == levelButtonList.Count -1 && 
                        Vector3.Distance(((GameObject)levelButtonList[i]).transform.position, (Vector3)buttonScrollPos[i]) < 0.0001f) {
                    scroll = false;
                }
            }
        }

        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape)) {            
            Application.LoadLevel("entry");
        }
	}
}

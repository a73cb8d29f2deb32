/*
 * Each button loads a scene by its type. NEXT advances the level to open and returns to level
 * selection once past the level count.
 */
using UnityEngine;

public class BoardButtons : MonoBehaviour {

    public enum ButtonType { MENU, RELOAD, NEXT };
    public ButtonType type;

    void OnMouseUp() {        
        if (type == ButtonType.NEXT) {
            // The counter is advanced before loading, so the "level" scene opens the next level.
            GameSettings.levelWillBeOpened++;                               
            if (GameSettings.levelWillBeOpened > GameSettings.levelCount) {
                Application.LoadLevel("levelselection");
            }
            else {                            
                Application.LoadLevel("level");
            }
        }
        else if(type == ButtonType.MENU) {
            Application.LoadLevel("levelselection");                        
        }
        else if (type == ButtonType.RELOAD) {
            Application.LoadLevel("level");            
        }
    }
}

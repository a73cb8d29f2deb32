/*
 * Entry-screen button that, on mouse release over its collider, loads the level-selection or about
 * scene or opens an external page, depending on its type.
 */
using UnityEngine;

public class EntrySceneButtons : MonoBehaviour {

	public enum ButtonType{PLAY,ABOUT,MORE};

	public ButtonType type;

	private string url = "http://moregames.example";

	void OnMouseUp ()
	{
		if(type == ButtonType.PLAY){
			Application.LoadLevel("levelselection");
		}else if(type==ButtonType.ABOUT)
		{
			Application.LoadLevel("about");
		}else if(type==ButtonType.MORE)
		{
			Application.OpenURL(url);
		}
	}
}

using UnityEngine;

/// <summary>
/// A level-selection button, named "button" plus its level number. BackgroundScrolling sends
/// Activate to the opened ones; only those open their level on OnMouseUp.
/// </summary>
public class LevelButton : MonoBehaviour {

	private bool opened;

	void Activate(){
		opened = true;
	}

	void OnMouseUp(){
		if(!opened)
			return;
		GameSettings.levelWillBeOpened = int.Parse(name.Substring(6));
		Application.LoadLevel("level");
	}
}

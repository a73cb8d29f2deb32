using UnityEngine;

/// <summary>
/// Binds a key such that when the key is pressed, it will be like the button was clicked.
/// </summary>

[AddComponentMenu("Game/UI/Button Key Binding")]
public class UIButtonKeyBinding : MonoBehaviour
{
	public KeyCode keyCode;

	void Update()
	{
		// Keys are ignored while a text input has focus, so typing does not press the button.
		if (!UICamera.inputHasFocus)
		{
			if (keyCode == KeyCode.None) return;

			if (Input.GetKeyDown(keyCode))
			{
				SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			}

			if (Input.GetKeyUp(keyCode))
			{
				SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				// As with a mouse, the click follows the release; messages reach only components
				// on this object.
				SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

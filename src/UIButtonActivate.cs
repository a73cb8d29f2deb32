using UnityEngine;

/// <summary>
/// Simple script that forces the specified game object to be active or inactive depending on the 'State' field.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick ()
	{
		// Sets the target to state on every click rather than toggling; without a target nothing
		// happens.
		if (target != null) NGUITools.SetActive(target, state);
	}
}

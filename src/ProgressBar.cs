using UnityEngine;

/// <summary>
/// The fill beside "progressbg" grows from the left edge with the percent of the target score:
/// empty at start, full at 100 and above.
/// </summary>
public class ProgressBar : MonoBehaviour {

	public GameObject fill;

	private Vector3 fullScale;
	private Vector3 fullPosition;
	private float fullWidth;

	public void InitializeProgressBar(){
		fullScale = fill.transform.localScale;
		fullPosition = fill.transform.localPosition;
		// Width in this object's local units.
		fullWidth = fill.renderer.bounds.size.x / transform.lossyScale.x;
		SetProgressBar(0);
	}

	public void SetProgressBar(float percent){
		float part = Mathf.Clamp(percent, 0, 100) / 100;
		Vector3 scale = fullScale;
		scale.x *= part;
		fill.transform.localScale = scale;
		Vector3 position = fullPosition;
		position.x -= fullWidth * (1 - part) * 0.5f;
		fill.transform.localPosition = position;
	}
}

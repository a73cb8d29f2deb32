using UnityEngine;

/// <summary>
/// Button that tints its target like UIButtonColor and adds a disabled state based on whether its collider is enabled.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button")]
public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	protected override void OnEnable ()
	{
		if (isEnabled)
		{
			base.OnEnable();
		}
		else
		{
			// A disabled button shows disabledColor at once and skips the base enable.
			UpdateColor(false, true);
		}
	}

	public override void OnHover (bool isOver) { if (isEnabled) base.OnHover(isOver); }
	public override void OnPress (bool isPressed) { if (isEnabled) base.OnPress(isPressed); }

	/// <summary>
	/// Whether the button is currently interactable.
	/// </summary>

	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			// With no collider the button always counts as disabled, and hover and press are
			// ignored.
			return col && col.enabled;
		}
		set
		{
			Collider col = collider;
			if (!col) return;
			// The color only changes when the state actually flips.
			if (col.enabled != value)
			{
				col.enabled = value;
				UpdateColor(value, false);
			}
		}
	}

	/// <summary>
	/// Update the button's visible state based on whether it's enabled or not.
	/// </summary>

	public void UpdateColor (bool shouldBeEnabled, bool immediate)
	{
		if (tweenTarget)
		{
			if (!mStarted)
			{
				mStarted = true;
				Init();
			}

			// Change the color of the target
			Color c = shouldBeEnabled ? defaultColor : disabledColor;
			TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
			// Immediate mode jumps to the final color and stops the tween.
			if (immediate) { tc.color = c; tc.enabled = false; }
		}
	}
}

// Replacements for the NGUI members the scripts call, not NGUI itself: button colour tints,
// a colour tween, the popup list and the localization holder.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour {
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	[System.NonSerialized] public Color defaultColor;
	[System.NonSerialized] protected bool mStarted;

	void Start() {
		if (!mStarted) {
			mStarted = true;
			Init();
		}
	}

	// The target's colour at start is the one it returns to.
	protected void Init() { defaultColor = tweenTarget.GetComponent<SpriteRenderer>().color; }

	protected virtual void OnEnable() { if (mStarted) TweenColor.Begin(tweenTarget, 0.15f, defaultColor); }
	public virtual void OnHover(bool isOver) { Tint(isOver ? hover : defaultColor); }
	public virtual void OnPress(bool isPressed) { Tint(isPressed ? pressed : defaultColor); }

	void Tint(Color color) {
		if (!tweenTarget) return;
		Start();
		TweenColor.Begin(tweenTarget, 0.15f, color);
	}
}

// Tweens the colour of the object's SpriteRenderer.
public class TweenColor : MonoBehaviour {
	Color from, to;
	float duration, passed;

	public Color color {
		get { return GetComponent<SpriteRenderer>().color; }
		set { GetComponent<SpriteRenderer>().color = value; }
	}

	public static TweenColor Begin(GameObject go, float duration, Color color) {
		TweenColor tween = go.GetComponent<TweenColor>();
		if (tween == null) tween = go.AddComponent<TweenColor>();
		tween.from = tween.color;
		tween.to = color;
		tween.duration = duration;
		tween.passed = 0;
		tween.enabled = true;
		return tween;
	}

	void Update() {
		passed += Time.deltaTime;
		color = Color.Lerp(from, to, passed / duration);
		if (passed >= duration) enabled = false;
	}
}

public static class NGUITools {
	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
}

public class UICamera : MonoBehaviour {
	public static bool inputHasFocus;
}

// A new selection is sent as functionName to eventReceiver. A click on the popup picks the next
// item, standing in for its drop-down.
public class UIPopupList : MonoBehaviour {
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	string mSelection;

	public string selection {
		get { return mSelection; }
		set {
			if (mSelection == value) return;
			mSelection = value;
			if (eventReceiver != null) eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnMouseUp() {
		if (items.Count > 0) selection = items[(items.IndexOf(mSelection) + 1) % items.Count];
	}
}

public class Localization : MonoBehaviour {
	public static Localization instance;
	public TextAsset[] languages;
	public string currentLanguage;

	void Awake() { instance = this; }
}

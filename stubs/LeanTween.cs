// Replacement for the LeanTween tweening library: only the members the game's scripts call.
// Tweens advance every frame through a hidden updater object; tweens of destroyed objects are
// dropped. The "ease" option takes a LeanTweenType; "onComplete" names a method that is sent to the
// tweened object when the tween ends.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInBounce }

public class LeanTween : MonoBehaviour {
	enum Kind { Alpha, Move, MoveY, Scale }

	class Tween {
		public GameObject target;
		public Kind kind;
		public Vector3 from, to;
		public float time, passed;
		public LeanTweenType ease;
		public string onComplete;
	}

	static List<Tween> tweens = new List<Tween>();
	static LeanTween updater;

	public static void alpha(GameObject gameObject, float to, float time) {
		Add(gameObject, Kind.Alpha, new Vector3(to, 0, 0), time, null);
	}

	public static void moveLocal(GameObject gameObject, Vector3 to, float time) { moveLocal(gameObject, to, time, null); }
	public static void moveLocal(GameObject gameObject, Vector3 to, float time, Hashtable options) {
		Add(gameObject, Kind.Move, to, time, options);
	}

	public static void moveLocalY(GameObject gameObject, float to, float time, Hashtable options) {
		Add(gameObject, Kind.MoveY, new Vector3(0, to, 0), time, options);
	}

	public static void scale(GameObject gameObject, Vector3 to, float time) { scale(gameObject, to, time, null); }
	public static void scale(GameObject gameObject, Vector3 to, float time, Hashtable options) {
		Add(gameObject, Kind.Scale, to, time, options);
	}

	public static void cancel(GameObject gameObject) { tweens.RemoveAll(t => t.target == gameObject); }

	static void Add(GameObject gameObject, Kind kind, Vector3 to, float time, Hashtable options) {
		if (updater == null) updater = new GameObject("LeanTween").AddComponent<LeanTween>();
		Tween tween = new Tween { target = gameObject, kind = kind, to = to, time = time };
		// Only the ease and onComplete keys are read here; other option keys, such as delay, are
		// ignored, whereas LeanTween applies them.
		if (options != null && options["ease"] != null) tween.ease = (LeanTweenType)options["ease"];
		if (options != null) tween.onComplete = (string)options["onComplete"];
		Transform t = gameObject.transform;
		switch (kind) {
			case Kind.Alpha: tween.from = new Vector3(gameObject.GetComponent<SpriteRenderer>().color.a, 0, 0); break;
			case Kind.Move: tween.from = t.localPosition; break;
			case Kind.MoveY: tween.from = new Vector3(0, t.localPosition.y, 0); break;
			case Kind.Scale: tween.from = t.localScale; break;
		}
		tweens.Add(tween);
	}

	void Update() {
		foreach (Tween tween in tweens.ToArray()) {
			if (!tweens.Contains(tween)) continue;
			if (tween.target == null) {
				tweens.Remove(tween);
				continue;
			}
			tween.passed += Time.deltaTime;
			float f = tween.time > 0 ? Mathf.Clamp01(tween.passed / tween.time) : 1;
			float eased = tween.ease == LeanTweenType.easeInBounce ? 1 - BounceOut(1 - f) : f;
			Apply(tween, Vector3.Lerp(tween.from, tween.to, eased));
			if (f >= 1) {
				tweens.Remove(tween);
				if (tween.onComplete != null) tween.target.SendMessage(tween.onComplete, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	static void Apply(Tween tween, Vector3 value) {
		Transform t = tween.target.transform;
		switch (tween.kind) {
			case Kind.Alpha:
				SpriteRenderer sprite = tween.target.GetComponent<SpriteRenderer>();
				Color c = sprite.color;
				c.a = value.x;
				sprite.color = c;
				break;
			case Kind.Move: t.localPosition = value; break;
			case Kind.MoveY: t.localPosition = new Vector3(t.localPosition.x, value.y, t.localPosition.z); break;
			case Kind.Scale: t.localScale = value; break;
		}
	}

	// A ball dropped from 1 that bounces three times, ending at 1.
	static float BounceOut(float t) {
		if (t < 1 / 2.75f) return 7.5625f * t * t;
		if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}

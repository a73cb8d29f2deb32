// Stand-in for the Unity engine, not the engine: the frame loop and scene loading. The whole
// class is stand-in only, for the player and the tests; the scripts never call it.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Engine {
		internal class PendingInvoke {
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<PendingInvoke> invokes = new List<PendingInvoke>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static string levelToLoad;
		internal static bool loading;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static GameObject mouseTarget;
		static bool mouseWasDown;

		// stand-in only: the builder that makes the objects of a scene, as the scene file would.
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// stand-in only: destroys every object and clears time, input, invokes and prefs.
		public static void Reset() {
			DestroyAll();
			levelToLoad = null;
			mouseWasDown = false;
			Time.time = 0;
			Input.Reset();
			PlayerPrefs.Reset();
		}

		// stand-in only: runs frames for the given number of seconds.
		public static void Run(float seconds) {
			for (float t = 0; t < seconds; t += Time.deltaTime) RunFrame();
		}

		// stand-in only: one frame, in Unity's order.
		public static void RunFrame() {
			Time.time += Time.deltaTime;
			SendMouseMessages();
			foreach (MonoBehaviour mb in LiveBehaviours()) {
				if (!mb.started && IsLive(mb)) {
					mb.started = true;
					mb.Call("Start", null);
				}
			}
			foreach (MonoBehaviour mb in LiveBehaviours()) {
				if (mb.started && IsLive(mb)) mb.Call("Update", null);
			}
			RunInvokes();
			foreach (Object obj in destroyQueue.ToArray()) DestroyNow(obj);
			destroyQueue.Clear();
			if (levelToLoad != null) LoadNow();
			Input.EndFrame();
		}

		static bool IsLive(MonoBehaviour mb) { return mb.enabled && mb.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> LiveBehaviours() {
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					if (c is MonoBehaviour && ((MonoBehaviour)c).enabled) live.Add((MonoBehaviour)c);
				}
			}
			return live;
		}

		// OnMouseDown to the nearest collider under the pointer, OnMouseDrag to it while held,
		// OnMouseUp to it on release.
		static void SendMouseMessages() {
			bool down = Input.mouseHeld;
			if (down && !mouseWasDown) {
				mouseTarget = null;
				RaycastHit hit;
				Camera cam = Camera.main;
				if (cam && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, -1)) {
					mouseTarget = hit.transform.gameObject;
					mouseTarget.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
				}
			}
			if (down && mouseTarget) mouseTarget.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
			if (!down && mouseWasDown && mouseTarget) mouseTarget.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			mouseWasDown = down;
		}

		// Due invokes in time order; those of inactive or destroyed objects are dropped.
		static void RunInvokes() {
			while (true) {
				PendingInvoke next = null;
				foreach (PendingInvoke p in invokes) {
					if (p.time <= Time.time && (next == null || p.time < next.time)) next = p;
				}
				if (next == null) return;
				invokes.Remove(next);
				if (next.target && IsLive(next.target)) next.target.Call(next.method, null);
			}
		}

		static void DestroyNow(Object obj) {
			Component c = obj as Component;
			if (c != null) {
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			GameObject go = (GameObject)obj;
			if (go.destroyed) return;
			Transform parent = go.transform.parentTransform;
			if (parent != null) parent.children.Remove(go.transform);
			MarkDestroyed(go);
		}

		static void MarkDestroyed(GameObject go) {
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		static void DestroyAll() {
			foreach (GameObject go in objects.ToArray()) MarkDestroyed(go);
			invokes.Clear();
			destroyQueue.Clear();
			mouseTarget = null;
		}

		// Every scene object goes; the builder makes the new scene, which then wakes.
		static void LoadNow() {
			string name = levelToLoad;
			levelToLoad = null;
			DestroyAll();
			loading = true;
			try {
				scenes[name]();
			} finally {
				loading = false;
			}
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parentTransform == null && go.activeInHierarchy) go.Wake();
			}
		}
	}
}

// Stand-in for the Unity engine API, not the engine: the object model (Object, GameObject,
// Component, Behaviour, MonoBehaviour, Transform) with the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		[NonSerialized] string objectName;
		[NonSerialized] internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object counts as null, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Copies the whole tree, each component field by field; references into the copied tree
		/// point at the copies. The copy wakes at once when it is active.
		/// </summary>
		public static Object Instantiate(Object original) {
			// Only a GameObject can be copied here; any other Object throws an
			// InvalidCastException, unlike Unity, which also clones a single component or asset.
			GameObject source = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = source.CopyTree(null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			}
			if (copy.activeInHierarchy) copy.Wake();
			return copy;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType) {
				// Private fields are copied too unless marked NonSerialized, whereas Unity copies
				// only serialized fields, so here private state reaches the clone.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					object value = f.GetValue(from);
					Object mapped;
					if (value is Object && map.TryGetValue((Object)value, out mapped)) value = mapped;
					// A list or array field ends up shared with the original instead of copied,
					// unlike Unity, which serializes it into a new one.
					f.SetValue(to, value);
				}
			}
		}

		public static void Destroy(Object obj) { Engine.destroyQueue.Add(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static T[] FindObjectsOfType<T>() where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.objects) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) if (c is T) found.Add((T)c);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] bool active = true;
		public int layer;

		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className) {
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = a.GetType(className) ?? a.GetType("UnityEngine." + className);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return AddComponent(t);
			}
			return null;
		}

		Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !Engine.loading && activeInHierarchy) mb.AwakeAndEnable();
			return c;
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component c in components) if (c is T) return (T)c;
			return null;
		}

		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			// Turning an object off calls nothing here, unlike Unity, which sends OnDisable to its
			// enabled behaviours.
			active = value;
			if (!was && activeInHierarchy && !Engine.loading) Wake();
		}

		// Awake (first time) and OnEnable for every behaviour that has just become active.
		internal void Wake() {
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour) ((MonoBehaviour)c).AwakeAndEnable();
			}
			foreach (Transform child in transform.children.ToArray()) {
				if (child.gameObject.active) child.gameObject.Wake();
			}
		}

		internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(name);
			copy.layer = layer;
			copy.active = active;
			copy.transform.parentTransform = parent;
			if (parent != null) parent.children.Add(copy.transform);
			map[this] = copy;
			map[transform] = copy.transform;
			for (int i = 1; i < components.Count; i++) {
				Component c = (Component)Activator.CreateInstance(components[i].GetType(), true);
				c.owner = copy;
				copy.components.Add(c);
				map[components[i]] = c;
			}
			foreach (Transform child in transform.children) child.gameObject.CopyTree(copy.transform, map);
			return copy;
		}

		/// <summary>
		/// Calls the named method, private ones too, on every script of this object. Inactive
		/// objects get no messages.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour && ((MonoBehaviour)c).Call(methodName, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.objects) {
				// Names are compared whole, so a path with slashes finds nothing here, whereas
				// Unity's Find follows such a path down the hierarchy.
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			owner.SendMessage(methodName, value, options);
		}
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
	}

	public class Behaviour : Component {
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				bool was = isEnabled;
				isEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				// Disabling calls nothing here, unlike Unity, which sends OnDisable.
				if (!was && value && mb != null && mb.awoken && gameObject.activeInHierarchy) mb.Call("OnEnable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public void Invoke(string methodName, float time) {
			Engine.invokes.Add(new Engine.PendingInvoke { target = this, method = methodName, time = Time.time + time });
		}
		public void CancelInvoke(string methodName) {
			Engine.invokes.RemoveAll(p => p.target == this && p.method == methodName);
		}

		internal void AwakeAndEnable() {
			if (!awoken) {
				awoken = true;
				Call("Awake", null);
			}
			if (enabled) Call("OnEnable", null);
		}

		/// <summary>
		/// Calls the most derived method of that name, of any access; false when there is none.
		/// </summary>
		internal bool Call(string methodName, object value) {
			MethodInfo method = FindMethod(GetType(), methodName);
			if (method == null) return false;
			object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
			method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
			return true;
		}

		static MethodInfo FindMethod(Type type, string methodName) {
			string key = type.FullName + ":" + methodName;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == methodName && m.GetParameters().Length <= 1) { found = m; break; }
				}
			}
			methods[key] = found;
			return found;
		}
	}

	public class Transform : Component {
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		// Rotation is stored, not applied to positions or bounds.
		public Vector3 eulerAngles;

		/// <summary>
		/// Setting the parent keeps the world position.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set {
				if (parentTransform == null) {
					localPosition = value;
					return;
				}
				Vector3 scale = parentTransform.lossyScale;
				Vector3 offset = value - parentTransform.position;
				localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
			}
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform FindChild(string name) {
			foreach (Transform child in children) if (child.name == name) return child;
			return null;
		}

		public void Rotate(Vector3 eulers) { eulerAngles += eulers; }
	}
}

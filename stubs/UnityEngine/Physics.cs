// Stand-in for the Unity engine API, not the engine: an orthographic camera, box colliders and
// raycasts along the camera's view (+z), which is all the scripts cast.
using System;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;

		// A box of the renderer's local size (1x1x1 without a renderer) times the lossy scale.
		public Bounds bounds {
			get {
				Vector3 size = renderer != null ? renderer.localSize : Vector3.one;
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)));
			}
		}
	}

	public class BoxCollider : Collider {}

	public struct RaycastHit {
		public Transform transform;
		public float distance;
	}

	public static class Physics {
		/// <summary>
		/// The nearest active, enabled collider in the layer mask that the ray meets within the
		/// distance. Rays are taken to run along +z.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) {
			hit = new RaycastHit();
			bool found = false;
			foreach (GameObject go in Engine.objects) {
				Collider col = go.collider;
				if (!go.activeInHierarchy || col == null || !col.enabled || ((1 << go.layer) & layerMask) == 0) continue;
				Bounds b = col.bounds;
				if (Math.Abs(ray.origin.x - b.center.x) > b.extents.x || Math.Abs(ray.origin.y - b.center.y) > b.extents.y) continue;
				float d = b.min.z - ray.origin.z;
				if (d < 0 || d > distance || (found && d >= hit.distance)) continue;
				hit.transform = go.transform;
				hit.distance = d;
				found = true;
			}
			return found;
		}
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5;

		public static Camera main {
			get {
				foreach (GameObject go in Engine.objects) {
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled && go.activeInHierarchy) return cam;
				}
				return null;
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }

		public Ray ScreenPointToRay(Vector3 p) {
			Vector3 v = ScreenToViewportPoint(p);
			float height = orthographicSize * 2;
			float width = height * Screen.width / Screen.height;
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (v.x - 0.5f) * width, c.y + (v.y - 0.5f) * height, c.z), Vector3.forward);
		}
	}
}

// Stand-in for the Unity engine API, not the engine: drawing, sound and effect components that
// only hold what the scripts set and read. The placeholder art is blank.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
		public Material sharedMaterial;

		internal virtual Vector3 localSize { get { return Vector3.zero; } }

		// The local size times the lossy scale, around the position.
		public Bounds bounds {
			get {
				Vector3 scale = transform.lossyScale;
				Vector3 size = Vector3.Scale(localSize, new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)));
				return new Bounds(transform.position, size);
			}
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;

		internal override Vector3 localSize { get { return sprite == null ? Vector3.zero : new Vector3(sprite.size.x, sprite.size.y, 0); } }
	}

	public class MeshRenderer : Renderer {}

	public class MeshFilter : Component {
		Mesh current;
		public Mesh mesh {
			get { if (current == null) current = new Mesh(); return current; }
			set { current = value; }
		}
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Vector3[] normals = new Vector3[0];
		public Bounds bounds;

		public void Clear() {
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
			normals = new Vector3[0];
		}

		public void RecalculateBounds() {
			if (vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices) {
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public class Shader : Object {
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
	}

	public class Material : Object {
		public Shader shader;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; }
	}

	public class Texture : Object {
		public int width, height;
		// stand-in only: a blank placeholder of that size.
		public Texture(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object {
		public Vector2 size;
		// stand-in only: blank placeholder art, its size in world units.
		public Sprite(string name, float width, float height) { this.name = name; size = new Vector2(width, height); }
	}

	public class TextAsset : Object {
		public string text;
		// stand-in only: the asset Unity would import from a file.
		public TextAsset(string name, string text) { this.name = name; this.text = text; }
	}

	public class TextMesh : Component {
		public string text;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component {
		public Color startColor = Color.white;
		public float duration = 1;
		float playedAt = float.NegativeInfinity;

		public void Play() { playedAt = Time.time; }
		public bool IsAlive() { return Time.time < playedAt + duration; }
	}

	public class Animator : Behaviour {
		// The triggers set, in order.
		public List<string> triggers = new List<string>();
		public void SetTrigger(string name) { triggers.Add(name); }
	}

	public class AudioClip : Object {
		// stand-in only: a silent clip.
		public AudioClip(string name) { this.name = name; }
	}

	// Device stand-in: prints each clip it plays.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float pitch = 1;
		public bool isPlaying;

		public void Play() { isPlaying = true; Print(clip); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip sound) { Print(sound); }

		void Print(AudioClip sound) { Console.WriteLine("sound: " + sound.name + " pitch " + pitch + (loop ? " loop" : "")); }
	}
}

// Stand-in for the Unity engine (not the engine's code): renderers, colliders, text, camera and raycasts,
// with no window, no renderer and no sound. Textures, sounds and fonts are blank placeholders.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Material : Object {
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }

		internal Material() {
		}

		internal Material(Material source) {
			color = source.color;
			mainTexture = source.mainTexture;
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public void SetTexture(string propertyName, Texture texture) {
			textures[propertyName] = texture;
		}
	}

	public class Texture : Object {
	}

	public class AudioClip : Object {
	}

	public class Font : Object {
		public Material material { get; } = new Material();
	}

	public struct Bounds {
		public Vector3 extents;
	}

	public class Renderer : Component {
		Material given;
		[NonSerialized] Material own;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		// The first read makes this renderer's own copy of the material it was given (a new white one where none was).
		public Material material {
			get {
				if ((object)own == null)
					own = (object)given == null ? new Material() : new Material(given);
				return own;
			}
			set { given = value; own = null; }
		}

		// A box at the position, the size of localScale.
		public Bounds bounds { get { return new Bounds { extents = transform.localScale * 0.5f }; } }
	}

	public class MeshRenderer : Renderer {
	}

	public class SpriteRenderer : Renderer {
		public Color color { get; set; } = Color.white;
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
	}

	public class MeshCollider : Collider {
	}

	public enum TextAnchor { LowerCenter }

	public class TextMesh : Component {
		public string text { get; set; } = string.Empty;
		public Font font { get; set; }
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1;
		public TextAnchor anchor { get; set; }
	}

	public struct Ray {
		public Vector3 origin;
	}

	public struct RaycastHit {
		public Collider collider;
	}

	/// <summary>
	/// Orthographic, one screen unit a world unit, looking along +z.
	/// </summary>
	public class Camera : Behaviour {
		public static Camera main { get { return FindObjectOfType<Camera>(); } }

		public Ray ScreenPointToRay(Vector3 p) {
			return new Ray { origin = new Vector3(p.x, p.y, transform.position.z) };
		}
	}

	public static class Physics {
		// Hits the enabled collider whose box (position, localScale) holds the ray's x and y: the nearest to the
		// camera first, then the one whose centre is nearest the point.
		public static bool Raycast(Ray ray, out RaycastHit hit) {
			hit = new RaycastHit();
			float bestZ = 0, bestDistance = 0;
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
				Vector3 p = c.transform.position, half = c.transform.localScale * 0.5f;
				float dx = ray.origin.x - p.x, dy = ray.origin.y - p.y, distance = dx * dx + dy * dy;
				if (!c.enabled || Math.Abs(dx) > Math.Abs(half.x) || Math.Abs(dy) > Math.Abs(half.y))
					continue;
				if (hit.collider == null || p.z < bestZ || p.z == bestZ && distance < bestDistance) {
					hit.collider = c;
					bestZ = p.z;
					bestDistance = distance;
				}
			}
			return hit.collider != null;
		}
	}

	public static class AudioSource {
		// Plays nothing: there is no sound device.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
		}
	}
}

// Stand-in for the Unity engine (not rebuilt): renderers, materials, textures, sprites, meshes, particles,
// the immediate-mode GUI and gizmos. Nothing is drawn: each keeps the state it is given.
namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		// Local bounds in world units, around the pivot.
		public Bounds bounds
		{
			get
			{
				Vector2 size = new Vector2(rect.width, rect.height) / pixelsPerUnit;
				Vector2 center = (new Vector2(rect.width, rect.height) / 2 - pivot) / pixelsPerUnit;
				return new Bounds(center, size);
			}
		}

		// pivot is given as a fraction of the rect, as in the engine.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			sprite.pixelsPerUnit = pixelsPerUnit;
			return sprite;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";

		Material shared;
		bool instanced;

		// Reading gives this renderer its own copy of the shared material (made once), as the engine does.
		public Material material
		{
			get
			{
				if (!instanced)
				{
					shared = shared != null ? new Material(shared) : new Material();
					instanced = true;
				}
				return shared;
			}
		}

		// A unit quad through the transform; sprite renderers use their sprite's size.
		public virtual Bounds bounds { get { return Collider2D.BoundsOfRect(transform, Vector2.zero, Vector2.one); } }

		// Seen when enabled, active and overlapping the main camera's orthographic view.
		public bool isVisible
		{
			get
			{
				Camera cam = Camera.main;
				if (!enabled || !gameObject.activeInHierarchy || cam == null)
					return false;
				float halfH = cam.orthographicSize, halfW = halfH * Screen.width / Mathf.Max(1, Screen.height);
				Vector3 c = cam.transform.position;
				Bounds b = bounds;
				return b.max.x >= c.x - halfW && b.min.x <= c.x + halfW && b.max.y >= c.y - halfH && b.min.y <= c.y + halfH;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;

		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
					return new Bounds(transform.position, Vector3.zero);
				Bounds b = sprite.bounds;
				return Collider2D.BoundsOfRect(transform, b.center, b.size);
			}
		}
	}

	// Keeps its points so a test can read them back with GetPosition.
	public class LineRenderer : Renderer
	{
		Vector3[] points = { Vector3.zero, new Vector3(0, 0, 1) };

		public int positionCount
		{
			get { return points.Length; }
			set { System.Array.Resize(ref points, value); }
		}

		public void SetVertexCount(int count) { positionCount = count; }

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= points.Length)
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
			else
				points[index] = position;
		}

		public Vector3 GetPosition(int index) { return points[index]; }
	}

	public class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0];

		public Mesh() { }

		internal Mesh(Mesh source)
		{
			name = source.name;
			uv = (Vector2[])source.uv.Clone();
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		bool instanced;

		public Mesh sharedMesh
		{
			get { return shared; }
			set { shared = value; instanced = false; }
		}

		// Reading gives this filter its own copy of the shared mesh (made once).
		public Mesh mesh
		{
			get
			{
				if (!instanced)
				{
					shared = shared != null ? new Mesh(shared) : new Mesh();
					instanced = true;
				}
				return shared;
			}
		}
	}

	// Plays on awake, as the engine's default does, until stopped.
	public class ParticleSystem : Component
	{
		public float startLifetime = 5f;
		public float emissionRate = 10f;

		bool playing = true;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public class ParticleAnimator : Component
	{
		public Vector3 force;
	}

	public class GUIStyle
	{
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	// Immediate-mode GUI: calls draw nothing and buttons are never clicked; the colour is kept.
	public static class GUI
	{
		public static Color color = Color.white;

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		// Nothing is ever clicked.
		public static bool Button(Rect position, Texture image) { return false; }
	}

	public static class Gizmos
	{
		public static Color color { get { return Color.white; } set { } }

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}

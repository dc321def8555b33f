// Stand-in for the Unity engine's built-in components: Camera, 2D colliders and Rigidbody2D,
// the 3D BoxCollider NGUI buttons carry, renderers and materials, TextMesh, ParticleSystem and
// AudioSource. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float pixelWidth { get { return rect.width * Screen.width; } }
		public float pixelHeight { get { return rect.height * Screen.height; } }
		public float aspect { get { return pixelHeight > 0 ? pixelWidth / pixelHeight : 1f; } }

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Engine.All<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera" && c.gameObject.activeInHierarchy); }
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// Only an orthographic view looking along z is modelled here, and the camera's
			// rotation is ignored, unlike Unity, which maps the point through the camera's full
			// projection and rotation.
			float vx = (p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f;
			float vy = (p.y - c.y) / (2f * orthographicSize) + 0.5f;
			return new Vector3(rect.x * Screen.width + vx * pixelWidth, rect.y * Screen.height + vy * pixelHeight, p.z - c.z);
		}
	}

	public class Collider : Component
	{
		[SerializeField] bool m_enabled = true;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;
		internal Vector2 WorldCenter
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
			}
		}
		internal virtual Bounds WorldBox { get { return new Bounds(WorldCenter, Vector3.zero); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Bounds WorldBox
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(WorldCenter, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
		}
	}

	public class PolygonCollider2D : Collider2D { }

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);

		internal static void Step(float dt)
		{
			foreach (Rigidbody2D b in Engine.All<Rigidbody2D>().ToArray())
			{
				if (!b.gameObject.activeInHierarchy) continue;
				// Bodies here move only by force, gravity and drag, and no collider ever stops or
				// pushes them, unlike Unity, whose physics resolves collisions between bodies and
				// colliders.
				b.velocity += (b.m_force / b.mass + gravity * b.gravityScale) * dt;
				b.velocity *= 1f / (1f + b.drag * dt);
				b.m_force = Vector2.zero;
				b.transform.position += (Vector3)(b.velocity * dt);
			}
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1f;
		public float gravityScale = 1f;
		public float drag;
		internal Vector2 m_force;
		/// <summary>The force changes the velocity on the next physics step.</summary>
		public void AddForce(Vector2 force) { m_force += force; }
	}

	public class Material : Object
	{
		[SerializeField] Dictionary<int, float> m_floats = new Dictionary<int, float>();
		public Color color = Color.white;
		/// <summary>Stand-in: a material that has the named float properties.</summary>
		public Material(params string[] properties)
		{
			foreach (string p in properties) m_floats[Shader.PropertyToID(p)] = 0f;
		}
		public Material(Material source)
		{
			m_floats = new Dictionary<int, float>(source.m_floats);
			color = source.color;
			name = source.name;
		}
		public bool HasProperty(string n) { return m_floats.ContainsKey(Shader.PropertyToID(n)); }
		public void SetFloat(int id, float v) { m_floats[id] = v; }
		public float GetFloat(int id) { float v; return m_floats.TryGetValue(id, out v) ? v : 0f; }
	}

	public static class Shader
	{
		static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
		public static int PropertyToID(string name)
		{
			int id;
			if (!s_ids.TryGetValue(name, out id)) s_ids[name] = id = s_ids.Count + 1;
			return id;
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_enabled = true;
		public Material sharedMaterial = new Material();
		[System.NonSerialized] Material m_instance;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		/// <summary>The renderer's own copy of its material, made on first use as in Unity.</summary>
		public Material material
		{
			get { if (m_instance == null) m_instance = sharedMaterial = new Material(sharedMaterial); return m_instance; }
			set { m_instance = sharedMaterial = value; }
		}
		public Material[] materials { get { return new[] { material }; } }
		/// <summary>A blank 1x1 sprite, scaled by the transform.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public int maxParticles = 1000;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Here isPlaying stays true once Play is called, and nothing is heard, unlike Unity, where
		/// it turns false when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
	}
}

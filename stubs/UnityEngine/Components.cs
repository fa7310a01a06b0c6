// Stand-in for the Unity engine: physics, rendering, audio and animation parts. Nothing is simulated; each holds the
// values set on it and gives them back. Physics.Raycast finds nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Impulse = 1, Acceleration = 5 }
	public enum RigidbodyInterpolation { None, Interpolate }

	[System.Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2, FreezePositionZ = 8,
		FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezeRotation = 112
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
		public Vector3 position { get { return transform.position; } }
		/// <summary>
		/// The force methods have empty bodies, so velocity never changes; Unity applies the force
		/// in its physics step.
		/// </summary>
		public void AddForce(Vector3 force) { }
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { }
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = default(RaycastHit);
			return false;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MeshCollider : Collider { }

	public class WheelCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float suspensionDistance { get; set; } = 0.3f;
		public WheelFrictionCurve forwardFriction { get; set; }
		/// <summary>No physics: a wheel rests on the ground unless set otherwise.</summary>
		public bool isGrounded { get; set; } = true;
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip { get; set; }
		public float extremumValue { get; set; }
		public float asymptoteSlip { get; set; }
		public float asymptoteValue { get; set; }
		public float stiffness { get; set; }
	}

	public class PhysicMaterial : Object { }

	public class Joint : Component { }
	public class ConfigurableJoint : Joint { }

	public struct ContactPoint
	{
		public ContactPoint(Vector3 point) { this.point = point; }
		public Vector3 point { get; }
	}

	/// <summary>What OnCollisionEnter receives; the host builds it for a contact it is told of.</summary>
	public class Collision
	{
		/// <summary>A contact with the other object; without points, one at the other's position.</summary>
		public Collision(GameObject other, Vector3 relativeVelocity, params Vector3[] points)
		{
			gameObject = other;
			this.relativeVelocity = relativeVelocity;
			if (points.Length == 0) points = new[] { other.transform.position };
			contacts = System.Array.ConvertAll(points, p => new ContactPoint(p));
		}

		public GameObject gameObject { get; }
		public Transform transform { get { return gameObject.transform; } }
		public Vector3 relativeVelocity { get; }
		public ContactPoint[] contacts { get; }
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		/// <summary>The first active, enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}
	}

	public enum LightShadows { None, Hard }

	public sealed class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float shadowStrength { get; set; } = 1f;
		public LightShadows shadows { get; set; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Texture mainTexture { get; set; }

		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : new Color(0, 0, 0, 0); }
		public void SetColor(string name, Color value) { colors[name] = value; }

		/// <summary>Blends the colours the two materials hold.</summary>
		public void Lerp(Material start, Material end, float t)
		{
			HashSet<string> keys = new HashSet<string>(start.colors.Keys);
			keys.UnionWith(end.colors.Keys);
			foreach (string key in keys)
				colors[key] = Color.Lerp(start.GetColor(key), end.GetColor(key), t);
		}
	}

	public class Renderer : Component
	{
		/// <summary>
		/// Unity's material starts as a copy of the shared material, but here the first read gives
		/// a new empty Material.
		/// </summary>
		Material own;
		public bool enabled { get; set; } = true;
		/// <summary>The renderer's own material, made on first use.</summary>
		public Material material { get { return own ?? (own = new Material()); } set { own = value; } }
	}

	public class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class LineRenderer : Renderer
	{
		/// <summary>
		/// Empty body, like Animator.SetInteger and the Play methods of ParticleSystem and
		/// AudioSource; Unity uses the position or starts playback.
		/// </summary>
		public void SetPosition(int index, Vector3 position) { }
	}

	public sealed class ParticleSystem : Component
	{
		bool emissionEnabled = true;
		public void Play() { }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		/// <summary>Reads and writes through to its particle system, as in Unity.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
		}
	}

	public sealed class Animator : Behaviour
	{
		public void SetInteger(string name, int value) { }
	}

	public sealed class AudioClip : Object { }

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	/// <summary>A blank placeholder of the given size.</summary>
	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// The format and mip-chain arguments are ignored.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
	}

	/// <summary>A blank placeholder.</summary>
	public sealed class Sprite : Object
	{
		/// <summary>
		/// The texture, rect and pivot are ignored; a Unity sprite keeps them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
	}
}

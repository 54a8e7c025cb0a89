// Stand-in for Unity's engine (its built-in components: Animator, Rigidbody, colliders, camera, audio, renderers),
// not Unity's code. Nothing is simulated, drawn or heard: each holds only the values that are read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Each built-in component keeps only the fields that scripts set and read back, and the host
	/// stands in for the physics and animation that Unity would run.
	/// </summary>
	public class Animator : Behaviour
	{
		int m_State;

		// The host plays the animation system's part: a state played is the current one.
		public void Play(string stateName)
		{
			m_State = StringToHash("Base Layer." + stateName);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(m_State);
		}

		public static int StringToHash(string name)
		{
			int hash = unchecked((int)2166136261);
			foreach (char c in name)
				hash = unchecked((hash ^ c) * 16777619);
			return hash;
		}
	}

	public struct AnimatorStateInfo
	{
		public readonly int fullPathHash;

		internal AnimatorStateInfo(int hash)
		{
			fullPathHash = hash;
		}
	}

	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
	}

	/// <summary>What OnCollisionEnter receives: the other object.</summary>
	public class Collision
	{
		readonly GameObject m_Other;

		public Collision(GameObject other)
		{
			m_Other = other;
		}

		public Transform transform { get { return m_Other.transform; } }
	}

	public class Camera : Behaviour
	{
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	/// <summary>Plays nothing: it holds the clip and its playing state.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool mute;
		public bool isPlaying;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class Material : Object
	{
		public void SetTexture(string propertyName, Texture texture)
		{
		}

		public void SetColor(string propertyName, Color value)
		{
		}
	}

	public class Renderer : Component
	{
		Material m_Material;

		public Material material
		{
			get { return m_Material ?? (m_Material = new Material()); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public struct Ray
	{
		/// <summary>
		/// Neither argument is kept, unlike Unity's Ray, which stores its origin and direction.
		/// </summary>
		public Ray(Vector3 origin, Vector3 direction)
		{
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Transform transform;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// No colliders in this world: a ray hits nothing.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public static class LayerMask
	{
		static readonly List<string> m_Layers = new List<string> { "Default" };

		public static int NameToLayer(string layerName)
		{
			// An unknown name is added as a new layer and its index is returned, unlike Unity,
			// which returns -1 for a layer that is not defined.
			if (!m_Layers.Contains(layerName))
				m_Layers.Add(layerName);
			return m_Layers.IndexOf(layerName);
		}
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal readonly Type m_Type;

		public RequireComponent(Type requiredComponent)
		{
			m_Type = requiredComponent;
		}
	}
}

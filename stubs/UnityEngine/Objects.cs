// Stand-in for the Unity engine: scene objects, components and assets.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>A destroyed object compares equal to null, as in the engine.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>Clones an object with its components and children; the clone joins the scene.</summary>
		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be cloned here; a component throws InvalidCastException, while
			// Unity clones its GameObject and returns the copied component.
			GameObject source = (GameObject)original;
			GameObject clone = source.Clone(null);
			clone.name = source.name + "(Clone)";
			return clone;
		}

		/// <summary>The object leaves the scene at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			// A component takes its whole GameObject with it here; Unity's Destroy on a component
			// removes only that component.
			if (obj != null)
				Engine.destroyQueue.Add(obj is Component ? ((Component)obj).gameObject : (GameObject)obj);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		GameObject() { }

		public Transform transform { get { return GetComponent<Transform>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			return components.Find(c => type.IsInstanceOfType(c));
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public static GameObject Find(string name)
		{
			return Engine.scene.Find(g => g.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// An undefined tag gives null here, unlike Unity, which throws.
			return Engine.scene.Find(g => g.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.scene.FindAll(g => g.tag == tag).ToArray();
		}

		public void SendMessage(string methodName) { Send(methodName, new object[0], true); }

		public void SendMessage(string methodName, object value) { Send(methodName, new object[] { value }, true); }

		/// <summary>Calls the method of that name, public or private, on each behaviour of the object.</summary>
		internal void Send(string methodName, object[] args, bool requireReceiver)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour behaviour = c as MonoBehaviour;
				if (behaviour != null && Engine.Call(behaviour, methodName, args))
					received = true;
			}
			if (!received && requireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver!");
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject clone = new GameObject { name = name, tag = tag };
			foreach (Component c in components)
				clone.components.Add(c.CloneFor(clone));
			Transform t = clone.transform;
			t.children = new List<Transform>();
			t.parentTransform = parent;
			if (parent != null) parent.children.Add(t);
			foreach (Transform child in transform.children)
				child.gameObject.Clone(t);
			Engine.scene.Add(clone);
			return clone;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		internal virtual Component CloneFor(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class Transform : Component
	{
		/// <summary>
		/// A plain field: moving a parent does not carry its children here, as it does in Unity.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal List<Transform> children = new List<Transform>();
		internal Transform parentTransform;

		public Transform parent
		{
			get { return parentTransform; }
			// Reparenting here does not leave the old parent's child list, and null throws; in
			// Unity the child moves and null detaches it.
			set { parentTransform = value; value.children.Add(this); }
		}

		public Transform GetChild(int index) { return children[index]; }

		public Vector3 TransformDirection(float x, float y, float z) { return rotation * new Vector3(x, y, z); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, at = Time.time + time });
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(p => p.owner == this && p.method == methodName);
		}

		/// <summary>Runs the routine up to its first yield now, the rest as its waits come due.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Step(new Engine.Pending { owner = this, routine = routine });
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Material
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		internal override Component CloneFor(GameObject owner)
		{
			Renderer r = (Renderer)base.CloneFor(owner);
			r.material = new Material { mainTexture = material.mainTexture };
			return r;
		}
	}

	public class Rigidbody : Component
	{
		Vector3 v;
		internal bool awake;

		/// <summary>A body rests where it was put until something sets its velocity.</summary>
		public Vector3 velocity { get { return v; } set { v = value; awake = true; } }

		internal void Step(float dt)
		{
			v = v + Physics.gravity * dt;
			transform.position = transform.position + v * dt;
		}
	}

	public enum PhysicMaterialCombine { Average, Maximum }

	public class PhysicMaterial
	{
		public float staticFriction, dynamicFriction;
		public PhysicMaterialCombine frictionCombine;
	}

	/// <summary>A trigger collider is the box of its transform (position, localScale).</summary>
	public class Collider : Component
	{
		public bool isTrigger;
		public PhysicMaterial material;

		internal bool Holds(Vector3 p)
		{
			Vector3 c = transform.position, s = transform.localScale;
			return Math.Abs(p.x - c.x) <= s.x / 2 && Math.Abs(p.y - c.y) <= s.y / 2 && Math.Abs(p.z - c.z) <= s.z / 2;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	}

	public class ParticleSystem : Component
	{
		public float startSpeed, playbackSpeed = 1;

		public void Play() { Debug.Log("ParticleSystem.Play " + name + " at " + transform.position); }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1;

		public void PlayOneShot(AudioClip clip) { Debug.Log("audio PlayOneShot " + clip.name + " volume " + volume); }
		public void Play() { Debug.Log("audio Play volume " + volume); }
		public void Stop() { Debug.Log("audio Stop"); }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { RGBA32 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>Takes the size from the PNG header; anything else is refused.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
				return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	/// <summary>Perspective camera: 60 degrees vertical, the screen's aspect, looking along its local z.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		float Tan() { return (float)Math.Tan(fieldOfView * Math.PI / 360); }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float aspect = (float)Screen.width / Screen.height, t = Tan() * local.z;
			return new Vector3(Screen.width / 2f * (1 + local.x / (t * aspect)), Screen.height / 2f * (1 + local.y / t), local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float aspect = (float)Screen.width / Screen.height, t = Tan() * s.z;
			Vector3 local = new Vector3((s.x / (Screen.width / 2f) - 1) * t * aspect, (s.y / (Screen.height / 2f) - 1) * t, s.z);
			return transform.position + transform.rotation * local;
		}
	}
}

// Stand-in for the Unity 4 engine (UnityEngine): objects, game objects, components and their
// shortcuts, transforms, Instantiate and Destroy, in Unity 4's form. Only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }
		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static void Destroy(Object obj, float delay = 0) => Engine.destroys.Add((obj, Time.time + delay));
		/// <summary>
		/// Casts to GameObject, so passing a component throws InvalidCastException here, where
		/// Unity keeps that component's GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
		public static Object[] FindObjectsOfType(Type type) => Engine.Live(false).Where(type.IsInstanceOfType).ToArray();
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

		/// <summary>
		/// Only a GameObject can be copied here; Unity also clones from a component and returns the
		/// copy's matching component.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>();
			GameObject copy = Clone((GameObject)original, null, map);
			copy.name += "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(c, Remap(f.GetValue(c), map));
			return copy;
		}

		static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
			Transform from = original.transform, to = copy.transform;
			to.parent = parent;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			map[original] = copy;
			map[from] = to;
			foreach (Component c in original.components.Where(c => !(c is Transform)))
			{
				Component n = (Component)c.MemberwiseClone();
				n.gameObject = copy;
				n.awoken = n.started = false;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in from.children.ToArray())
				Clone(child.gameObject, to, map);
			return copy;
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value is Array array)
			{
				array = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++)
					array.SetValue(Remap(array.GetValue(i), map), i);
				return array;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			return value != null && map.TryGetValue(value, out object mapped) ? mapped : value;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool kept, prefab;
		public bool activeSelf = true;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public GameObject gameObject => this;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public bool activeInHierarchy => activeSelf && (transform.parent ? transform.parent.gameObject.activeInHierarchy : !prefab);
		public void SetActive(bool value) => activeSelf = destroyed ? throw new InvalidOperationException("The GameObject " + name + " has been destroyed but you are still trying to access it.") : value;
		public bool CompareTag(string tag) => this.tag == tag;
		/// <summary>
		/// Matches the plain name only; Unity's Find also takes a path with slashes.
		/// </summary>
		public static GameObject Find(string name) => Engine.Live(false).Select(c => c.gameObject).FirstOrDefault(g => g.name == name);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(Type.GetType("UnityEngine." + className));
		Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!GetComponent(r.type))
					AddComponent(r.type);
			foreach (FieldInfo f in type.GetFields().Where(f => f.FieldType.IsGenericType && f.GetValue(c) == null))
				f.SetValue(c, Activator.CreateInstance(f.FieldType));
			return c;
		}
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();
		/// <summary>
		/// Includes components of inactive children, unlike Unity, which skips them by default.
		/// </summary>
		public Component[] GetComponentsInChildren(Type type) =>
			components.Where(type.IsInstanceOfType).Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren(type))).ToArray();
		public void SendMessage(string methodName, object value = null)
		{
			// A component without the method is passed over silently; Unity's default SendMessage
			// logs an error when no component receives it.
			foreach (Component c in components.ToArray())
				Engine.Call(c, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public bool enabled = true;
		internal bool awoken, started;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag => gameObject.tag;
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Collider collider => gameObject.collider;
		public Renderer renderer => gameObject.renderer;
		public AudioSource audio => gameObject.audio;
		public bool CompareTag(string tag) => gameObject.CompareTag(tag);
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine)
		{
			if (this)
				Engine.Run(this, routine);
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform up;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;
		public Transform parent
		{
			get => up;
			set { up?.children.Remove(this); up = value; value?.children.Add(this); }
		}
		public Quaternion rotation
		{
			get => up ? up.rotation * localRotation : localRotation;
			set => localRotation = up ? Quaternion.Inverse(up.rotation) * value : value;
		}
		public Vector3 position
		{
			get => up ? up.position + up.rotation * localPosition : localPosition;
			set => localPosition = up ? Quaternion.Inverse(up.rotation) * (value - up.position) : value;
		}
		public Vector3 right => rotation * Vector3.right;
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1;
		public bool isKinematic;
		internal Vector3 force;
		public void AddForce(Vector3 force) => this.force += force;
	}

	public class Collider : Component
	{
		public Vector3 size = Vector3.one;
		public bool isTrigger;
	}

	public class Renderer : Component
	{
		public Material material;
		/// <summary>
		/// Means enabled and active only, with no camera involved; Unity counts a renderer visible
		/// when some camera sees it.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy;
	}

	public class Material : Object
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public float GetFloat(string propertyName) => floats.GetValueOrDefault(propertyName);
		public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;
		public void Play() => isPlaying = true;
	}

	public class Animator : Component
	{
	}

	public class Camera : Component
	{
		/// <summary>
		/// Takes the first live camera whatever its tag; Unity returns the first enabled one tagged
		/// MainCamera.
		/// </summary>
		public static Camera main => (Camera)FindObjectOfType(typeof(Camera));
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float scale = Screen.height * 0.866f / p.z;
			return new Vector3(Screen.width / 2 + p.x * scale, Screen.height / 2 + p.y * scale, p.z);
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type requiredComponent) => type = requiredComponent;
	}
}

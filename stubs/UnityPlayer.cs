// Stand-in for the Unity 4 engine (UnityEngine): the player loop (Engine, the stand-in's own), coroutines,
// scenes, plain box physics, input, PlayerPrefs in memory, Application, Screen and WWW over HTTP.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour owner;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public int frame;
			public float until;
		}
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, float time)> destroys = new List<(Object, float)>();
		internal static int pendingLevel;
		public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static List<Routine> routines = new List<Routine>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int frame;

		public static void Prefab(GameObject original) => original.prefab = true;

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
				Kill(g);
			destroys.Clear();
			routines.Clear();
			Physics.touching.Clear();
			scenes.Clear();
			pendingLevel = 0;
			Time.time = 0;
			Input.keys.Clear();
			PlayerPrefs.DeleteAll();
			Screen.fullScreen = false;
			QualitySettings.SetQualityLevel(0);
			Application.openedURL = null;
			Everyplay.recording = Everyplay.sharing = false;
			Everyplay.metadata.Clear();
			GoogleMobileAds.Api.BannerView.shown = null;
			GoogleMobileAds.Api.InterstitialAd.shown = null;
			GooglePlayConnection.Disconnect();
		}

		internal static IEnumerable<Component> Live(bool enabledOnly) =>
			objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.ToArray()).Where(c => !c.destroyed && (c.enabled || !enabledOnly));

		internal static object Call(Component target, string method, object value = null)
		{
			(Type, string) key = (target.GetType(), method);
			if (!methods.TryGetValue(key, out MethodInfo m))
				methods[key] = m = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
		}

		static void Each(string method)
		{
			foreach (MonoBehaviour b in Live(true).OfType<MonoBehaviour>().ToArray())
				if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed)
					Call(b, method);
		}

		public static void Frame()
		{
			MonoBehaviour[] fresh;
			while ((fresh = Live(false).OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray()).Length > 0)
				foreach (MonoBehaviour b in fresh)
				{
					b.awoken = true;
					Call(b, "Awake");
				}
			foreach (MonoBehaviour b in Live(true).OfType<MonoBehaviour>().Where(b => !b.started).ToArray())
			{
				b.started = true;
				if (Call(b, "Start") is IEnumerator routine)
					b.StartCoroutine(routine);
			}
			// FixedUpdate and the physics step run once per frame, whatever the times; Unity runs
			// them as many times as fixed steps fit into the elapsed time.
			Each("FixedUpdate");
			Physics.Step();
			Each("Update");
			foreach (Routine r in routines.ToArray())
				if (!r.owner || frame > r.frame && Time.time >= r.until && !Resume(r))
					routines.Remove(r);
			Each("LateUpdate");
			foreach (var d in destroys.Where(d => d.time <= Time.time).ToArray())
			{
				destroys.Remove(d);
				Kill(d.obj);
			}
			Time.time += Time.deltaTime;
			frame++;
			if (pendingLevel > 0)
			{
				Application.loadedLevel = pendingLevel;
				pendingLevel = 0;
				foreach (GameObject g in objects.ToArray())
					if (!g.transform.parent && !g.kept)
						Kill(g);
				scenes[Application.loadedLevel]();
			}
		}

		internal static void Run(MonoBehaviour owner, IEnumerator e)
		{
			Routine r = new Routine { owner = owner };
			r.stack.Push(e);
			if (Resume(r))
				routines.Add(r);
		}

		static bool Resume(Routine r)
		{
			while (r.stack.Count > 0)
			{
				IEnumerator e = r.stack.Peek();
				// A yielded WWW resumes in this same pass, its request having finished in the
				// constructor, whereas Unity waits for the download.
				if (!e.MoveNext())
					r.stack.Pop();
				else if (e.Current is IEnumerator nested)
					r.stack.Push(nested);
				else if (!(e.Current is WWW))
				{
					r.frame = frame;
					// Anything else, WaitForEndOfFrame too, resumes on a later frame after Update;
					// Unity resumes WaitForEndOfFrame at the end of the same frame.
					r.until = e.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
					return true;
				}
			}
			return false;
		}

		static void Kill(Object obj)
		{
			if (obj.destroyed)
				return;
			obj.destroyed = true;
			if (!(obj is GameObject g))
				return;
			foreach (Transform child in g.transform.children.ToArray())
				Kill(child.gameObject);
			foreach (Component c in g.components)
			{
				if (c.awoken)
					Call(c, "OnDestroy");
				c.destroyed = true;
			}
			g.transform.parent = null;
			objects.Remove(g);
		}
	}

	public static class Physics
	{
		static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Step()
		{
			Collider[] boxes = Engine.Live(true).OfType<Collider>().ToArray();
			var now = new HashSet<(Collider, Collider)>();
			foreach (Rigidbody body in Engine.Live(false).OfType<Rigidbody>().Where(b => !b.isKinematic).ToArray())
			{
				Transform t = body.transform;
				body.velocity += (gravity + body.force / body.mass) * Time.fixedDeltaTime;
				body.force = Vector3.zero;
				t.position += body.velocity * Time.fixedDeltaTime;
				Collider me = body.collider;
				if (!me || !me.enabled)
					continue;
				foreach (Collider other in boxes.Where(o => o.gameObject != body.gameObject && Overlap(me, o)))
				{
					bool entered = !touching.Contains((me, other));
					now.Add((me, other));
					if (me.isTrigger || other.isTrigger)
					{
						if (entered)
						{
							// Only OnTriggerEnter is sent; there is no OnTriggerStay or
							// OnTriggerExit as in Unity.
							other.gameObject.SendMessage("OnTriggerEnter", me);
							body.gameObject.SendMessage("OnTriggerEnter", other);
						}
						continue;
					}
					Vector3 v = body.velocity, p = t.position;
					// Every solid overlap is settled by setting the body on top of the other box,
					// whichever side it came from, unlike Unity's contact solving.
					t.position = new Vector3(p.x, other.transform.position.y + (other.size.y + me.size.y) / 2, p.z);
					if (v.y < 0)
						body.velocity = new Vector3(v.x, 0, v.z);
					ContactPoint[] contacts = { new ContactPoint { point = t.position - Vector3.up * me.size.y / 2 } };
					string message = entered ? "OnCollisionEnter" : "OnCollisionStay";
					other.gameObject.SendMessage(message, new Collision { relativeVelocity = v, collider = me, contacts = contacts });
					body.gameObject.SendMessage(message, new Collision { relativeVelocity = v, collider = other, contacts = contacts });
				}
			}
			touching = now;
		}

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 d = a.transform.position - b.transform.position;
			for (int i = 0; i < 3; i++)
				if (Math.Abs(d[i]) >= (a.size[i] + b.size[i]) / 2)
					return false;
			return true;
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Engine.Live(true).OfType<Collider>())
			{
				float near = 0, far = float.MaxValue;
				for (int i = 0; i < 3; i++)
				{
					float o = ray.origin[i], d = ray.direction[i], lo = c.transform.position[i] - c.size[i] / 2, hi = lo + c.size[i];
					if (Math.Abs(d) < 1e-6f)
					{
						if (o <= lo || o >= hi)
							far = -1;
						continue;
					}
					near = Math.Max(near, Math.Min((lo - o) / d, (hi - o) / d));
					far = Math.Min(far, Math.Max((lo - o) / d, (hi - o) / d));
				}
				if (near > 0 && near <= far)
					hits.Add(new RaycastHit { collider = c, point = ray.origin + ray.direction * near });
			}
			return hits.ToArray();
		}
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
		public Collider collider;
		public ContactPoint[] contacts;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public static class Time
	{
		public static float time, deltaTime = 0.02f, fixedDeltaTime = 0.02f;
	}

	public enum KeyCode { A, D, LeftArrow, RightArrow, LeftShift, RightShift }

	public static class Input
	{
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		/// <summary>
		/// True on every frame the key is held, not only on the frame it goes down as in Unity.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs = new Dictionary<string, string>();
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static string GetString(string key) => prefs.GetValueOrDefault(key, "");
		public static void SetString(string key, string value) => prefs[key] = value;
		public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key), out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => prefs[key] = value.ToString();
		public static void DeleteAll() => prefs.Clear();
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static bool isEditor;
		public static int loadedLevel;
		public static string openedURL;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// Since Frame loads only when pendingLevel is above 0, LoadLevel(0) loads nothing here,
		/// while Unity would load scene 0.
		/// </summary>
		public static void LoadLevel(int index) => Engine.pendingLevel = index;
		public static void OpenURL(string url)
		{
			openedURL = url;
			Console.WriteLine("open " + url);
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool fullScreen;
		/// <summary>
		/// Fixed at 1920 by 1080, whatever the display.
		/// </summary>
		public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings
	{
		static int level;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) => level = index;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class WaitForEndOfFrame
	{
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}

	public class WWW
	{
		static HttpClient client = new HttpClient();
		public string text = "", error;
		public WWW(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}
	}
}

/*
 * Stand-in for the Unity engine (UnityEngine, UnityEngine.Rendering, UnityEngine.SceneManagement): objects,
 * components and their messages, the frame loop, coroutines, scenes, Resources, PlayerPrefs and the few
 * services the scripts call. Written from the scripts' calls and Unity's documented behaviour; the renderer
 * is not rebuilt, so a camera draws nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
	/// <summary>
	/// Objects, components and the frame loop are modelled in plain C#. Engine keeps the root
	/// objects, the behaviours, the coroutines and a destroy queue, and its Frame method sends
	/// Start, Update and the other messages by reflection. A destroyed Object compares equal to
	/// null, as it does in Unity. Instantiate differs from Unity: it ignores worldPositionStays and
	/// keeps the copy's local position under parent, which Unity does only when that argument is
	/// false.
	/// </summary>
	public class Object
	{
		string m_Name;
		internal bool destroyed;

		public virtual string name { get => m_Name; set => m_Name = value; }

		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override string ToString() => name;

		public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);

		public static void DontDestroyOnLoad(Object target) => Engine.kept.Add(target is Component c ? c.gameObject : (GameObject)target);

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			var src = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = Engine.Clone(src, parent, map);
			foreach (var pair in map)
			{
				if (pair.Key is Component from)
				{
					Engine.CopyFields(from, (Component)pair.Value, map);
				}
			}
			copy.name = src.name + "(Clone)";
			if (!Engine.building)
			{
				Engine.Refresh(new[] { copy });
			}
			return (T)map[original];
		}
	}

	/// <summary>The host's side of the engine: scenes, frames and the lists that Unity keeps.</summary>
	public static class Engine
	{
		public static readonly List<GameObject> Roots = new List<GameObject>();
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(int frame, Action action)> later = new List<(int, Action)>();
		internal static readonly Dictionary<(string, Type), Object> assets = new Dictionary<(string, Type), Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static bool building;
		static string pendingScene;

		/// <summary>A fresh engine, as at a new start of the program.</summary>
		public static void Reset()
		{
			Roots.Clear(); Scenes.Clear(); behaviours.Clear(); destroyQueue.Clear(); kept.Clear();
			coroutines.Clear(); later.Clear(); assets.Clear();
			pendingScene = null;
			Time.frameCount = 0;
			Input.downFrame = -1;
			UI.GraphicRaycaster.Hit = null;
			PlayerPrefs.values = null;
			GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
			EasyTouch.Reset();
		}

		internal static void Later(Action action) => later.Add((Time.frameCount, action));

		public static void LoadScene(string scene)
		{
			foreach (var root in Roots.ToList())
			{
				if (!kept.Contains(root))
				{
					Object.Destroy(root);
				}
			}
			FlushDestroys();
			var before = Roots.ToList();
			building = true;
			try
			{
				Scenes[scene]();
			}
			finally
			{
				building = false;
			}
			Refresh(Roots.Except(before).ToList());
		}

		/// <summary>One frame: Start for newcomers, the host's input, Update, coroutines, the end of the frame, Destroys and a pending scene load.</summary>
		public static void Frame(Action input = null)
		{
			Time.frameCount++;
			foreach (var b in behaviours.ToList())
			{
				if (b.live && !b.started && !b.destroyed)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			input?.Invoke();
			foreach (var b in behaviours.ToList())
			{
				if (b.live && b.started && !b.destroyed)
				{
					Send(b, "Update");
				}
			}
			foreach (var l in later.Where(l => l.frame < Time.frameCount).ToList())
			{
				later.Remove(l);
				l.action();
			}
			foreach (var co in coroutines.ToList())
			{
				if (co.wait is WaitForSeconds ? Time.time >= co.until : !(co.wait is WaitForEndOfFrame) && co.frame < Time.frameCount)
				{
					co.Step();
				}
			}
			foreach (var co in coroutines.Where(c => c.wait is WaitForEndOfFrame).ToList())
			{
				co.Step();
			}
			FlushDestroys();
			if (pendingScene != null)
			{
				var scene = pendingScene;
				pendingScene = null;
				LoadScene(scene);
			}
		}

		internal static void RequestScene(string scene) => pendingScene = scene;

		static void FlushDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				var obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (!obj)
				{
					continue;
				}
				if (obj is GameObject go)
				{
					var all = go.transform.Subtree().Select(t => t.gameObject).ToList();
					go.transform.SetParent(null, false);
					Roots.Remove(go);
					go.dying = true;
					foreach (var c in all.SelectMany(g => g.components).ToList())
					{
						Sync(c);
					}
					foreach (var c in all.SelectMany(g => g.components).ToList())
					{
						Kill(c);
					}
					all.ForEach(g => g.destroyed = true);
				}
				else if (obj is Component comp)
				{
					comp.gameObject.components.Remove(comp);
					comp.removed = true;
					Sync(comp);
					Kill(comp);
				}
				else
				{
					obj.destroyed = true;
				}
			}
		}

		static void Kill(Component c)
		{
			if (c.awoken)
			{
				Send(c, "OnDestroy");
			}
			c.destroyed = true;
			if (c is MonoBehaviour b)
			{
				behaviours.Remove(b);
				coroutines.RemoveAll(co => co.owner == b);
			}
		}

		/// <summary>Awake for the components of active objects under the roots, then OnEnable or OnDisable where that changed.</summary>
		internal static void Refresh(IEnumerable<GameObject> roots)
		{
			var comps = roots.SelectMany(r => r.transform.Subtree()).SelectMany(t => t.gameObject.components).ToList();
			foreach (var c in comps)
			{
				Awake(c);
			}
			foreach (var c in comps)
			{
				Sync(c);
			}
		}

		static void Awake(Component c)
		{
			if (!c.awoken && !building && c.gameObject.activeInHierarchy)
			{
				c.awoken = true;
				Send(c, "Awake");
			}
		}

		internal static void Sync(Component c)
		{
			Awake(c);
			if (c is Behaviour b && b.awoken)
			{
				bool live = b.enabled && !b.removed && b.gameObject.activeInHierarchy;
				if (live != b.live)
				{
					b.live = live;
					Send(b, live ? "OnEnable" : "OnDisable");
				}
			}
		}

		internal static GameObject Clone(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : null);
			go.active = src.active;
			go.transform.SetParent(parent, false);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components.Skip(1))
			{
				map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			}
			foreach (Transform child in src.transform.children)
			{
				Clone(child.gameObject, go.transform, map);
			}
			return go;
		}

		/// <summary>Copies the fields Unity serializes, pointing references into the copied hierarchy at the copy.</summary>
		internal static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = f.IsPublic ? !f.IsNotSerialized : f.IsDefined(typeof(SerializeField));
					if (serialized && !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && Copy(f.GetValue(from), map, out var v))
					{
						f.SetValue(to, v);
					}
				}
			}
		}

		static bool Copy(object value, Dictionary<object, object> map, out object copy)
		{
			copy = value;
			switch (value)
			{
				case null: case string _: case ValueType _:
					return true;
				case Object o:
					copy = map.TryGetValue(o, out var mapped) ? mapped : o;
					return true;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++)
					{
						Copy(a.GetValue(i), map, out var e);
						arr.SetValue(e, i);
					}
					copy = arr;
					return true;
				case IList l when value.GetType().IsGenericType:
					var list = (IList)Activator.CreateInstance(value.GetType());
					foreach (var item in l)
					{
						Copy(item, map, out var e);
						list.Add(e);
					}
					copy = list;
					return true;
			}
			return false;
		}

		/// <summary>Calls a message method, private ones too, looked up on the object's own class first.</summary>
		public static bool Send(object target, string message, params object[] args)
		{
			var key = (target.GetType(), message, args.Length);
			if (!methods.TryGetValue(key, out var m))
			{
				for (var t = target.GetType(); m == null && t != null; t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
				}
				methods[key] = m;
			}
			m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			return m != null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool dying;

		public Transform transform { get; }

		public GameObject(string name) : this(name, null)
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = (Transform)Attach(components != null && components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			Engine.Roots.Add(this);
			foreach (var t in components ?? Type.EmptyTypes)
			{
				if (t != typeof(RectTransform))
				{
					AddComponent(t);
				}
			}
		}

		internal Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b)
			{
				Engine.behaviours.Add(b);
			}
			return c;
		}

		public bool activeSelf => active;

		public bool activeInHierarchy => active && !dying && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active != value)
			{
				active = value;
				Engine.Refresh(new[] { this });
			}
		}

		public Component AddComponent(Type type)
		{
			var c = Attach((Component)Activator.CreateInstance(type, true));
			Engine.Sync(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public void SendMessageUpwards(string methodName, object value)
		{
			for (var t = transform; t != null; t = t.parent)
			{
				foreach (var c in t.gameObject.components.ToList())
				{
					Engine.Send(c, methodName, value);
				}
			}
		}

		/// <summary>An active object by name, or by a path from a root.</summary>
		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			foreach (var root in Engine.Roots.Where(r => r.activeInHierarchy))
			{
				var found = parts.Length > 1
					? (root.name == parts[0] ? root.transform.Find(string.Join("/", parts.Skip(1))) : null)
					: root.transform.Subtree().FirstOrDefault(t => t.name == name && t.gameObject.activeInHierarchy);
				if (found != null && found.gameObject.activeInHierarchy)
				{
					return found.gameObject;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		internal bool removed;

		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T[] GetComponentsInChildren<T>()
		{
			return transform.Subtree(t => t.gameObject.activeSelf).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
		}

		public void SendMessageUpwards(string methodName, object value) => gameObject.SendMessageUpwards(methodName, value);
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform m_Parent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent { get => m_Parent; set => SetParent(value); }

		/// <summary>
		/// World position here is only the sum of the local positions up the parents, unlike Unity,
		/// which also applies each parent's rotation and scale.
		/// </summary>
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public int childCount => children.Count;

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			var pos = position;
			if (m_Parent != null) m_Parent.children.Remove(this); else Engine.Roots.Remove(gameObject);
			m_Parent = p;
			if (p != null) p.children.Add(this); else Engine.Roots.Add(gameObject);
			if (worldPositionStays)
			{
				position = pos;
			}
		}

		public Transform GetChild(int index) => children[index];

		public int GetSiblingIndex() => parent == null ? Engine.Roots.IndexOf(gameObject) : parent.children.IndexOf(this);

		/// <summary>A child by name, or a path of names, active or not.</summary>
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				t = t?.children.FirstOrDefault(c => c.name == part);
			}
			return t;
		}

		public void Rotate(Vector3 eulers) => localEulerAngles += eulers;

		public IEnumerable<Transform> Subtree(Func<Transform, bool> enter = null)
		{
			if (enter != null && !enter(this))
			{
				yield break;
			}
			yield return this;
			foreach (var c in children.ToList())
			{
				foreach (var d in c.Subtree(enter))
				{
					yield return d;
				}
			}
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		internal bool live;

		public bool enabled
		{
			get => m_Enabled;
			set { m_Enabled = value; Engine.Sync(this); }
		}

		public bool isActiveAndEnabled => live;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(co);
			co.Step();
			return co;
		}

		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal float until;

		internal void Step()
		{
			if (!owner.gameObject.activeInHierarchy || !routine.MoveNext())
			{
				Engine.coroutines.Remove(this);
				return;
			}
			wait = routine.Current;
			frame = Time.frameCount;
			until = Time.time + (wait is WaitForSeconds w ? w.seconds : 0);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Sprite : Object
	{
		public Texture2D texture;

		/// <summary>
		/// Rect, pivot and pixelsPerUnit are ignored here, unlike Unity, which uses them to cut the
		/// sprite out of the texture and place it.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, name = "" };
	}

	public static class Resources
	{
		static Resources()
		{
			JsonMapper.RegisterImporter<string, Sprite>(Load<Sprite>);
			JsonMapper.RegisterImporter<string, Color32>(hex =>
			{
				var v = Convert.ToUInt32(hex.TrimStart('#'), 16);
				return new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			});
		}

		/// <summary>An asset from the Resources folder beside the program: a TextAsset or ScriptableObject from path.json, a Sprite from path.png; null when missing.</summary>
		public static T Load<T>(string path) where T : Object
		{
			if (path == null)
			{
				return null;
			}
			if (Engine.assets.TryGetValue((path, typeof(T)), out var cached))
			{
				return (T)cached;
			}
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path) + (typeof(T) == typeof(Sprite) ? ".png" : ".json");
			if (!File.Exists(file))
			{
				return null;
			}
			Object asset;
			if (typeof(T) == typeof(Sprite))
			{
				// A Sprite loaded by this stub has no texture, and no pixels are read from the
				// PNG; Unity's loaded sprite carries its texture.
				asset = new Sprite();
			}
			else if (typeof(T) == typeof(TextAsset))
			{
				asset = new TextAsset { text = File.ReadAllText(file) };
			}
			else
			{
				asset = (Object)JsonMapper.ToObject(File.ReadAllText(file), typeof(T));
			}
			asset.name = Path.GetFileNameWithoutExtension(file);
			Engine.assets[(path, typeof(T))] = asset;
			return (T)asset;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Time
	{
		public static int frameCount;

		/// <summary>
		/// Each frame lasts a fixed sixtieth of a second and time only counts frames, unlike Unity,
		/// which measures elapsed real time.
		/// </summary>
		public static float deltaTime => 1f / 60;

		public static float time => frameCount / 60f;
	}

	public static class Screen
	{
		/// <summary>
		/// These sizes are fixed here; Unity reports the size of the real screen or window.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
	}

	public static class Input
	{
		/// <summary>Set by the host: where the finger is, and the frame it went down in.</summary>
		public static Vector3 mousePosition;
		public static int downFrame = -1;

		/// <summary>
		/// Only the left button counts here, and only on the frame the host stored in downFrame.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && downFrame == Time.frameCount;

		/// <summary>
		/// The index is ignored, and the phase is only Began or Stationary, never Moved or Ended as
		/// Unity's touches can be.
		/// </summary>
		public static Touch GetTouch(int index) => new Touch { phase = downFrame == Time.frameCount ? TouchPhase.Began : TouchPhase.Stationary };
	}

	public enum RuntimePlatform { Android }

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				// Unity chooses this folder itself, while this stub takes it from an environment
				// variable and otherwise falls back to local application data.
				var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DressUp");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/');

		/// <summary>
		/// These always report Android and never the editor, whatever machine runs the stub.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;

		public static bool isEditor => false;
	}

	/// <summary>Integer preferences, kept in PlayerPrefs.txt in the persistent folder.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> values;

		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, int> Values => values ??= System.IO.File.Exists(File)
			? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? v : defaultValue;

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);

		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0, 0);

		public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => $"({x:0.##}, {y:0.##})";
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white => new Color(1, 1, 1, 1);

		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

		public override string ToString() => ((Color32)this).ToString();
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color32(Color c) => new Color32((byte)Math.Round(c.r * 255), (byte)Math.Round(c.g * 255), (byte)Math.Round(c.b * 255), (byte)Math.Round(c.a * 255));

		public override string ToString() => $"#{r:X2}{g:X2}{b:X2}{a:X2}";
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	public sealed class CreateAssetMenuAttribute : Attribute
	{
	}

	public class Renderer : Component
	{
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
	}

	public class AudioClip : Object
	{
		public float length;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>Plays nothing: it prints the clip's name, and is playing for the clip's length in game time.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float end;

		public bool isPlaying => Time.time < end;

		public void Play()
		{
			Debug.Log("sound: " + clip.name);
			end = Time.time + clip.length;
		}
	}

	public enum TextureFormat { RGB24, RGBA32 }

	public class Texture2D : Object
	{
		public readonly int width, height;
		internal Color32[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			pixels = new Color32[width * height];
		}

		/// <summary>Copies from the active RenderTexture.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			var from = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					pixels[(y + destY) * width + x + destX] = from.pixels[(y + (int)source.y) * from.width + x + (int)source.x];
				}
			}
		}

		/// <summary>
		/// The body is empty because EncodeToPNG reads the pixel array directly; Unity's Apply
		/// uploads the pixels to the GPU.
		/// </summary>
		public void Apply()
		{
		}

		/// <summary>A PNG of the pixels, rows from the top, as 8-bit RGBA.</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				for (int y = height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < width; x++)
					{
						var p = pixels[y * width + x];
						z.Write(new[] { p.r, p.g, p.b, p.a });
					}
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new byte[13];
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, width);
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			var n = new byte[4];
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(n, data.Length);
			s.Write(n);
			s.Write(body);
			uint crc = 0xFFFFFFFF;
			foreach (var b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(n, ~crc);
			s.Write(n);
		}
	}

	public class RenderTexture : Texture2D
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth) : base(width, height, TextureFormat.RGBA32, false)
		{
		}
	}

	/// <summary>An orthographic camera that draws nothing.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public RenderTexture targetTexture;

		/// <summary>
		/// This returns the first active and enabled camera under the roots, unlike Unity, which
		/// picks a camera tagged MainCamera.
		/// </summary>
		public static Camera main => Engine.Roots.SelectMany(r => r.transform.Subtree()).Select(t => t.GetComponent<Camera>())
			.FirstOrDefault(c => c != null && c.isActiveAndEnabled);

		public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);

		public void Render()
		{
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = 2 * orthographicSize / Screen.height;
			return transform.position + new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
		}
	}
}

namespace UnityEngine.Rendering
{
	public class SortingGroup : Behaviour
	{
		public int sortingOrder;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads the scene at the end of the frame.</summary>
		public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
	}
}

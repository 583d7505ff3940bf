// Stand-in for the Unity engine: not Unity, only the part of it that the game's scripts call, so
// that they build and run here. Objects, components, messages, the scene and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// Instantiate copies the prefab with its children and components; references inside the
		// copy point into the copy. The copy is live.
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CopyTree(original, map);
			foreach (object o in map.Values)
				if (o is Component c)
					for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							f.SetValue(c, Remap(f.GetValue(c), map));
			copy.transform.position = position;
			StandIn.Load(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject original, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(original.name) { activeSelf = original.activeSelf };
			copy.transform.position = original.transform.position;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.components)
				if (c != original.transform)
				{
					Component cc = c.Copy();
					if (cc is MonoBehaviour mb)
						mb.awoken = mb.started = false;
					map[c] = cc;
					copy.components.Add(cc);
				}
			foreach (Transform child in original.transform.children)
				CopyTree(child.gameObject, map).transform.parent = copy.transform;
			return copy;
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value != null && map.TryGetValue(value, out object mapped))
				return mapped;
			if (value is IList list && !(value is Array))
			{
				IList newList = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					newList.Add(Remap(item, map));
				return newList;
			}
			return value;
		}

		// Active live objects only; a prefab is never found.
		public static T FindObjectOfType<T>() where T : Component
		{
			foreach (GameObject go in StandIn.live)
				if (go.activeInHierarchy)
				{
					T found = go.GetComponent<T>();
					if (found != null)
						return found;
				}
			return null;
		}
	}

	public class GameObject : Object
	{
		public bool activeSelf = true;
		internal bool isLive;
		internal List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			activeSelf = value;
			if (value && isLive)
				StandIn.Awake(this);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return null;
		}

		// Builds a scene or a prefab; it sends no message, as Unity's loaded scenes don't either
		// until StandIn.Load.
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		internal Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Transform : Component
	{
		private Vector3 worldPosition;
		private Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		// Children move with their parent.
		public Vector3 position
		{
			get => worldPosition;
			set
			{
				Vector3 delta = value - worldPosition;
				worldPosition = value;
				foreach (Transform child in children)
					child.position = child.position + delta;
			}
		}

		// Rotation is always Quaternion.identity here.
		public Vector3 right => new Vector3(1, 0, 0);

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time)
		{
			StandIn.invokes.Add((this, methodName, Time.time + time));
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public static class Time
	{
		public static float time { get; internal set; }
	}

	public static class Input
	{
		internal static int buttonDown = -1;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown(int button) => button == buttonDown;
	}

	public class Camera
	{
		public static Camera main { get; } = new Camera();
		// The screen point is the world point.
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
	}

	// The engine's own loop, and what a player or test uses to drive it: begin a new scene, load
	// objects into it, run frames, press a mouse button at a point.
	public static class StandIn
	{
		public const float FrameTime = 0.02f;
		internal static List<GameObject> live = new List<GameObject>();
		internal static List<(MonoBehaviour behaviour, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public static void NewScene()
		{
			live.Clear();
			invokes.Clear();
			Time.time = 0;
		}

		// Makes the objects and their children live; each active one is awoken.
		public static void Load(params GameObject[] roots)
		{
			foreach (GameObject root in roots)
				AddLive(root);
			foreach (GameObject root in roots)
				if (root.activeInHierarchy)
					Awake(root);
		}

		static void AddLive(GameObject go)
		{
			go.isLive = true;
			live.Add(go);
			foreach (Transform child in go.transform.children)
				AddLive(child.gameObject);
		}

		internal static void Awake(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.awoken)
				{
					mb.awoken = true;
					Send(mb, "Awake");
				}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Awake(child.gameObject);
		}

		static void Send(MonoBehaviour mb, string message)
		{
			if (!messages.TryGetValue((mb.GetType(), message), out MethodInfo method))
				messages[(mb.GetType(), message)] = method = mb.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			try
			{
				method?.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				// As Unity does, the error is logged and the game goes on.
				Console.Error.WriteLine($"{e.InnerException.GetType().Name} in {mb.GetType().Name}.{message}: {e.InnerException.Message}");
			}
		}

		static List<T> Active<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in live.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t && (!(c is Behaviour b) || b.enabled))
							found.Add(t);
			return found;
		}

		// One frame: Start where due, FixedUpdate, the physics step, Update, the invokes that have
		// come due; then time moves on.
		public static void Frame()
		{
			List<MonoBehaviour> behaviours = Active<MonoBehaviour>();
			foreach (MonoBehaviour mb in behaviours)
				if (!mb.started)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			foreach (MonoBehaviour mb in behaviours)
				Send(mb, "FixedUpdate");
			Rigidbody2D.Step(Active<Rigidbody2D>(), Active<DistanceJoint2D>(), FrameTime);
			foreach (MonoBehaviour mb in Active<MonoBehaviour>())
				Send(mb, "Update");
			foreach (var invoke in invokes.ToArray())
				if (invoke.due <= Time.time + FrameTime / 2)
				{
					invokes.Remove(invoke);
					Send(invoke.behaviour, invoke.method);
				}
			Time.time += FrameTime;
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
				Frame();
		}

		// The button is down for one frame, at that point.
		public static void Click(int button, Vector3 point)
		{
			Input.buttonDown = button;
			Input.mousePosition = point;
			Frame();
			Input.buttonDown = -1;
		}
	}
}

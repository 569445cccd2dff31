// Stand-in for the Unity engine's object model: objects, components, the frame loop, coroutines and messages.
// It keeps the object tree and its state, runs frames when the host asks, and draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name = string.Empty;
		internal bool destroyed;

		public static implicit operator bool(Object obj)
		{
			return obj != null && !obj.destroyed;
		}

		public static void Destroy(Object obj)
		{
			if (obj) Engine.pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			// Only a GameObject is torn down in this stub; a component passed alone stays
			// attached, unlike Unity, which removes it.
			GameObject gameObject = obj as GameObject;
			if (gameObject == null || !gameObject) return;
			gameObject.transform.SetParent(null, false);
			foreach (GameObject each in gameObject.Subtree())
			{
				// No OnDisable or OnDestroy is sent here, unlike Unity, which sends them before
				// the object goes.
				each.destroyed = true;
				foreach (Component component in each.components) component.destroyed = true;
				Engine.objects.Remove(each);
			}
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;
		public readonly Transform transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform in this stub, whereas Unity gives a plain
			// Transform unless a UI component calls for a RectTransform.
			transform = new RectTransform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			// No OnEnable or OnDisable is sent here, unlike Unity; activating only wakes scripts
			// that have not yet had Awake.
			active = value;
			if (activeInHierarchy)
				foreach (GameObject each in Subtree())
					foreach (Component component in each.components.ToArray()) Engine.Awake(component as MonoBehaviour);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			if (typeof(Transform).IsAssignableFrom(typeof(T))) return (T)(Component)transform;
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Engine.Awake(component as MonoBehaviour);
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
				if (component is T) return (T)(object)component;
			return default(T);
		}

		public void SendMessage(string methodName, object value = null)
		{
			// A name that no component answers is passed over silently in this stub, while Unity
			// by default logs an error for a message with no receiver.
			foreach (Component component in components.ToArray())
				Engine.Call(component as MonoBehaviour, methodName, value);
		}

		public static GameObject Find(string name)
		{
			// The name must match exactly, so a path with slashes finds nothing here, unlike
			// Unity, which follows the path.
			foreach (GameObject each in Engine.objects)
				if (each.name == name && each.activeInHierarchy) return each;
			return null;
		}

		internal List<GameObject> Subtree()
		{
			List<GameObject> list = new List<GameObject> { this };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform child in list[i].transform.children) list.Add(child.gameObject);
			return list;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public void SendMessageUpwards(string methodName, object value = null)
		{
			for (Transform each = transform; each != null; each = each.parent)
				each.gameObject.SendMessage(methodName, value);
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// Only the local position is kept, as every caller asks with worldPositionStays false.
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (this.parent != null) this.parent.children.Remove(this);
			this.parent = parent;
			if (parent != null) parent.children.Add(this);
		}

		public void SetAsLastSibling()
		{
			if (parent == null) return;
			parent.children.Remove(this);
			parent.children.Add(this);
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray()) child.SetParent(null, false);
		}
	}

	// Anchors and pivot stay at the centre, so the offsets give the size and the local position the place.
	public class RectTransform : Transform
	{
		public Vector2 offsetMin = new Vector2(-50f, -50f);
		public Vector2 offsetMax = new Vector2(50f, 50f);

		public Rect rect
		{
			get { return new Rect(offsetMin.x, offsetMin.y, offsetMax.x - offsetMin.x, offsetMax.y - offsetMin.y); }
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Step(new Engine.Routine { owner = this, body = routine });
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	// What the host calls in Unity's place.
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public object wait;
			public float until;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		private static readonly List<Routine> routines = new List<Routine>();

		// One frame of the given length: Start where due, Update, the coroutines, then the destroys.
		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject each in objects.ToArray())
				foreach (Component component in each.components.ToArray())
					if (component is MonoBehaviour && ((MonoBehaviour)component).isActiveAndEnabled) behaviours.Add((MonoBehaviour)component);
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour.started || !behaviour) continue;
				behaviour.started = true;
				Call(behaviour, "Start", null);
			}
			foreach (MonoBehaviour behaviour in behaviours)
				if (behaviour && behaviour.isActiveAndEnabled) Call(behaviour, "Update", null);
			foreach (Routine routine in routines.ToArray())
			{
				routines.Remove(routine);
				if (!routine.owner) continue;
				bool ready = routine.wait is WaitForSeconds ? Time.time >= routine.until
					: routine.wait is WWW ? ((WWW)routine.wait).isDone : true;
				if (ready) Step(routine);
				else routines.Add(routine);
			}
			foreach (Object obj in pendingDestroy.ToArray()) Object.DestroyImmediate(obj);
			pendingDestroy.Clear();
		}

		// OnApplicationPause, sent to every active script.
		public static void ApplicationPause(bool paused)
		{
			foreach (GameObject each in objects.ToArray())
				if (each.activeInHierarchy) each.SendMessage("OnApplicationPause", paused);
		}

		// Empties the scene, as a new start of the game would find it.
		public static void Clear()
		{
			foreach (GameObject each in objects.ToArray()) Object.DestroyImmediate(each);
			routines.Clear();
			pendingDestroy.Clear();
			PlayerPrefs.values = null;
		}

		internal static void Awake(MonoBehaviour behaviour)
		{
			if (behaviour == null || behaviour.awoken || !behaviour.gameObject.activeInHierarchy) return;
			behaviour.awoken = true;
			Call(behaviour, "Awake", null);
		}

		internal static void Call(MonoBehaviour behaviour, string methodName, object value)
		{
			if (behaviour == null || !behaviour) return;
			MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) return;
			try
			{
				method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void Step(Routine routine)
		{
			if (!routine.body.MoveNext()) return;
			routine.wait = routine.body.Current;
			if (routine.wait is WaitForSeconds) routine.until = Time.time + ((WaitForSeconds)routine.wait).seconds;
			routines.Add(routine);
		}
	}
}

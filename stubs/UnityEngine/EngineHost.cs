// Stand-in for the Unity engine's player loop (plain, not the engine): the life cycle of behaviours, the frame
// loop, coroutines and end-of-frame destroys. Not Unity API: the host and tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		public static Action<string> Report;
		public static bool QuitRequested;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool inFrame, inEndOfFrame, inLoop;
		const int WaitFrame = 0, WaitScaled = 1, WaitRealtime = 2, WaitEndOfFrame = 3, WaitCoroutine = 4;

		public static void Say(string line) => Report?.Invoke(line);

		public static void Frame()
		{
			Time.BeginFrame(1f / 60f);
			Input.BeginFrame();
			inFrame = true;
			RunStarts();
			while (Time.NextFixedStep())
			{
				Each("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			RunStarts();
			Each("Update");
			Resume(false);
			Each("LateUpdate");
			Render();
			inEndOfFrame = true;
			Resume(true);
			inEndOfFrame = false;
			// Queued destroys run here, after LateUpdate, rendering and the end-of-frame
			// coroutines. Unity carries out a Destroy after the current update loop but before
			// rendering.
			for (int i = 0; i < destroyQueue.Count; i++)
				DestroyNow(destroyQueue[i]);
			destroyQueue.Clear();
			inFrame = false;
		}

		public static void Reset()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.enableCalled)
					continue;
				b.enableCalled = false;
				try { Method(b.GetType(), "OnDisable")?.Invoke(b, null); } catch (Exception) { }
			}
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			startQueue.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			Time.Reset();
			Input.Reset();
			Physics.ResetState();
			PlayerPrefs.Unload();
			QuitRequested = false;
		}

		// The engine writes PlayerPrefs to disk when the application quits.
		public static void Quit()
		{
			// Only OnApplicationQuit is sent here. When Unity quits, it also tears the scene down,
			// so OnDisable and OnDestroy follow.
			Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		// An application message (quit, pause, focus) to every active script.
		public static void Broadcast(string name, object arg = null)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.isActiveAndEnabled)
					Call(b, name, arg);
		}

		public static IEnumerable<T> Active<T>() where T : Component
		{
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is T t && !c.destroyed)
							yield return t;
		}

		internal static void Send(GameObject go, string name, object arg)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && b.enabledFlag && !b.destroyed && go.activeInHierarchy)
					Call(b, name, arg);
		}

		internal static void SendMessage(GameObject go, string name, object arg)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && b.enabledFlag && !b.destroyed)
					Call(b, name, arg);
		}

		// Messages are found by name whatever their visibility; scripts without one are skipped.
		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m))
				return m;
			for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (c.Name == name && !c.IsGenericMethodDefinition)
					{
						m = c;
						break;
					}
			return methods[(type, name)] = m;
		}

		// As in the engine, an exception in a script is logged and the loop goes on. The argument goes first;
		// further parameters get null (OnRenderImage's textures).
		static object Call(MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null)
				return null;
			object[] args = new object[m.GetParameters().Length];
			if (args.Length > 0)
				args[0] = arg;
			try
			{
				return m.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static void Each(string message)
		{
			inLoop = true;
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && b.enabledFlag && !b.destroyed && b.go.activeInHierarchy && b.enabledInLoop != Time.frameCount)
					Call(b, message);
			inLoop = false;
		}

		// The cameras render: image effects on a camera's object get OnRenderImage (no pixels here).
		static void Render()
		{
			// A camera whose own enabled flag is off still renders here. Unity renders only
			// enabled cameras, so their image effects get no OnRenderImage.
			foreach (Camera cam in Active<Camera>())
				foreach (Component c in cam.go.components.ToArray())
					if (c is MonoBehaviour b && b.started && b.enabledFlag)
						Call(b, "OnRenderImage");
		}

		static void RunStarts()
		{
			MonoBehaviour[] due = startQueue.ToArray();
			startQueue.Clear();
			foreach (MonoBehaviour b in due)
			{
				// One disabled or inactive meanwhile is queued again by its next OnEnable.
				if (b.started || b.destroyed || !b.enabledFlag || !b.go.activeInHierarchy)
					continue;
				b.started = true;
				if (Call(b, "Start") is IEnumerator e)
					StartCoroutine(b, e);
			}
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour b)
			{
				behaviours.Add(b);
				if (go.activeInHierarchy)
					Wake(b);
			}
			return c;
		}

		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.enabledFlag && !b.enableCalled && !b.destroyed && b.go.activeInHierarchy)
				Enable(b);
		}

		static void Enable(MonoBehaviour b)
		{
			b.enableCalled = true;
			b.enabledInLoop = inLoop ? Time.frameCount : -1;
			if (!b.started && !startQueue.Contains(b))
				startQueue.Add(b);
			Call(b, "OnEnable");
		}

		static void Disable(MonoBehaviour b)
		{
			if (!b.enableCalled)
				return;
			b.enableCalled = false;
			Call(b, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour be)
		{
			if (!(be is MonoBehaviour b) || !b.awoken || b.destroyed)
				return;
			if (b.enabledFlag && !b.enableCalled && b.go.activeInHierarchy)
				Enable(b);
			else if (!b.enabledFlag)
				Disable(b);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.activeFlag == value || go.destroyed)
				return;
			bool was = go.activeInHierarchy;
			go.activeFlag = value;
			HierarchyChanged(go, was);
		}

		internal static void HierarchyChanged(GameObject go, bool wasActive)
		{
			if (wasActive == go.activeInHierarchy)
				return;
			if (wasActive)
				Deactivate(go);
			else
				Activate(go);
		}

		// Parent first, then children; Awake and OnEnable per component, in the order added.
		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy)
					return;
				if (c is MonoBehaviour b && !b.destroyed)
					Wake(b);
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.go.activeFlag && go.activeInHierarchy)
					Activate(t.go);
		}

		// Runs after the flags changed: walks the part of the tree that was active.
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b)
				{
					StopCoroutines(b, r => true);
					Disable(b);
				}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.go.activeFlag)
					Deactivate(t.go);
		}

		internal static void Destroy(Object o)
		{
			if ((object)o == null || o.destroyed || o.doomed)
				return;
			o.doomed = true;
			destroyQueue.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy)
					Deactivate(go);
				DestroyTree(go);
				go.transform.parentT?.children.Remove(go.transform);
			}
			else if (o is Component c)
			{
				// A Transform is kept silently here. Unity refuses to destroy a Transform
				// component and logs an error.
				if (c is Transform)
					return;
				if (c is MonoBehaviour b)
				{
					StopCoroutines(b, r => true);
					Disable(b);
					if (b.awoken)
						Call(b, "OnDestroy");
					behaviours.Remove(b);
				}
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else
				o.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed)
				{
					if (b.awoken)
						Call(b, "OnDestroy");
					behaviours.Remove(b);
				}
			foreach (Transform t in go.transform.children.ToArray())
				DestroyTree(t.go);
			objects.Remove(go);
			foreach (Component c in go.components)
				c.destroyed = true;
			go.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
		{
			if (!b.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = b };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour b, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == (object)b && match(c))
				{
					c.done = true;
					coroutines.Remove(c);
				}
		}

		// Runs the coroutine to its next yield; a nested IEnumerator runs inside it.
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done = true;
					coroutines.Remove(c);
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count > 0)
						continue;
					c.done = true;
					coroutines.Remove(c);
					if (c.waiters != null)
						foreach (Coroutine w in c.waiters)
							if (!w.done)
								Step(w);
					return;
				}
				c.frame = Time.frameCount + 1;
				switch (top.Current)
				{
					case IEnumerator inner:
						c.stack.Push(inner);
						continue;
					case Coroutine other when !other.done:
						c.wait = WaitCoroutine;
						(other.waiters ??= new List<Coroutine>()).Add(c);
						break;
					case WaitForSeconds s:
						c.wait = WaitScaled;
						c.until = Time.now + s.seconds;
						break;
					case WaitForSecondsRealtime r:
						c.wait = WaitRealtime;
						c.until = Time.unscaledNow + r.waitTime;
						break;
					case WaitForEndOfFrame _:
						c.wait = WaitEndOfFrame;
						if (inFrame && !inEndOfFrame)
							c.frame = Time.frameCount;
						break;
					default:
						c.wait = WaitFrame;
						break;
				}
				return;
			}
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.frame > Time.frameCount)
					continue;
				if (endOfFrame ? c.wait == WaitEndOfFrame
					: c.wait == WaitFrame || (c.wait == WaitScaled && Time.now >= c.until) || (c.wait == WaitRealtime && Time.unscaledNow >= c.until))
					Step(c);
			}
		}
	}
}

// Stand-in for the Unity engine's player loop: messages, coroutines, destruction, copies and scene loading,
// run one fixed frame at a time by the host (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal int yieldFrame;
		internal bool yieldInEnd, done;
		internal float waitUntil;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int scene;
		public bool allowSceneActivation { get; set; } = true;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}

	internal static class Loop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, float time)> toDestroy = new List<(Object, float)>();
		internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static int currentScene = -1, pendingScene = -1;
		internal static bool building, inEndOfFrame;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static bool Live(Behaviour b) => !b.destroyed && !b.pendingDestroy && !b.gameObject.isPrefab && b.enabled && b.gameObject.activeInHierarchy;

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
			return methods[(type, name)] = found;
		}

		/// <summary>Calls a message by name; false when the behaviour has no such method.</summary>
		internal static bool Send(Behaviour b, string name, object arg = null)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e, name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		internal static void Added(Component c)
		{
			components.Add(c);
			if (c is Behaviour b && !building && !c.gameObject.isPrefab && c.gameObject.activeInHierarchy) Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
			if (b.enabled && !b.enabledState && !b.destroyed && b.gameObject.activeInHierarchy) SetEnabledState(b, true);
		}

		internal static void SetEnabledState(Behaviour b, bool on)
		{
			if (b.enabledState == on) return;
			b.enabledState = on;
			Send(b, on ? "OnEnable" : "OnDisable");
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (building || go.isPrefab) return;
			foreach (Transform t in go.transform.Walk().ToList())
			{
				if (t.gameObject.activeInHierarchy != nowActive) continue;
				foreach (var b in t.gameObject.components.OfType<Behaviour>().ToList())
				{
					if (nowActive) Wake(b);
					else
					{
						if (b.enabledState) SetEnabledState(b, false);
						StopCoroutines(c => c.owner == b);
					}
				}
			}
		}

		// ---- destruction ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t <= 0) foreach (var o in Affected(obj)) o.pendingDestroy = true;
			toDestroy.Add((obj, Time.time + t));
		}

		static IEnumerable<Object> Affected(Object obj) => obj is GameObject go
			? go.transform.Walk().SelectMany(t => new Object[] { t.gameObject }.Concat(t.gameObject.components))
			: new[] { obj };

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			var all = Affected(obj).ToList();
			foreach (var b in all.OfType<Behaviour>().Where(b => !b.destroyed))
			{
				if (b.enabledState) SetEnabledState(b, false);
				if (b.awoken) Send(b, "OnDestroy");
			}
			foreach (var o in all)
			{
				o.destroyed = true;
				if (o is GameObject g) objects.Remove(g);
				if (o is Component c) { components.Remove(c); if (!(c is Transform)) c.gameObject.components.Remove(c); }
			}
			coroutines.RemoveAll(c => c.owner.destroyed);
			if (obj is GameObject go) go.transform.parent?.children.Remove(go.transform);
		}

		// ---- copies ----
		internal static Object Copy(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			bool wasBuilding = building;
			building = true;
			GameObject root = CopyTree(src, null, map);
			// Every field declared below MonoBehaviour is copied, private ones too, and lists or
			// other non-Object references stay shared with the original, unlike Unity's
			// Instantiate, which copies only serialized fields and gives the copy its own lists.
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				for (Type t = pair.Key.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			building = wasBuilding;
			if (!building && root.activeInHierarchy) ActivationChanged(root, true);
			return original is GameObject ? root : map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(parent == null ? src.name + "(Clone)" : src.name) { tag = src.tag };
			map[src] = go;
			RectTransform from = (RectTransform)src.transform, to = (RectTransform)go.transform;
			map[from] = to;
			to.SetParent(parent, false);
			to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
			to.sizeDelta = from.sizeDelta; to.pivot = from.pivot;
			foreach (var c in src.components.Skip(1)) map[c] = go.AddComponent(c.GetType());
			foreach (var b in src.components.OfType<Behaviour>()) ((Behaviour)map[b]).enabled = b.enabled;
			go.SetActive(src.activeSelf);
			foreach (Transform child in src.transform.children.ToList()) CopyTree(child.gameObject, to, map);
			return go;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			return value;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, name = name, routine = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.Where(which).ToList()) { c.done = true; coroutines.Remove(c); }
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); moved = false; c.stack.Clear(); }
				if (c.done) return;
				if (!moved)
				{
					if (c.stack.Count > 0) c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitingOn = y;
				c.yieldFrame = Time.frameCount;
				c.yieldInEnd = inEndOfFrame;
				if (y is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.waitingOn is WaitForEndOfFrame) return endOfFrame && (c.yieldFrame < Time.frameCount || !c.yieldInEnd);
			if (endOfFrame) return false;
			switch (c.waitingOn)
			{
				case WaitForSeconds _: return Time.time >= c.waitUntil - 1e-5f && c.yieldFrame < Time.frameCount;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				default: return c.yieldFrame < Time.frameCount;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			inEndOfFrame = endOfFrame;
			foreach (var c in coroutines.ToList())
				if (!c.done && Ready(c, endOfFrame)) Step(c);
			inEndOfFrame = false;
		}

		// ---- the frame ----
		internal static void Frame()
		{
			Time.Advance();
			Input.NextFrame();
			List<Behaviour> starting;
			// Each frame sends only Start, Update and OnGUI, once each per behaviour; Unity also
			// sends FixedUpdate and LateUpdate and may call OnGUI several times per frame.
			while ((starting = components.OfType<Behaviour>().Where(b => Live(b) && b.awoken && !b.started).ToList()).Count > 0)
				foreach (var b in starting)
					if (Live(b) && !b.started) { b.started = true; Send(b, "Start"); }
			foreach (var b in components.OfType<Behaviour>().ToList())
				if (Live(b) && b.started) Send(b, "Update");
			RunCoroutines(false);
			UI.Graphic.RunFades();
			foreach (var op in loading.ToList())
			{
				// Progress grows by a fixed 0.015 per frame, reaching 0.9 after 60 frames, unlike
				// Unity, where it follows the real load.
				op.progress = Mathf.Min(0.9f, op.progress + 0.9f / 60);
				if (op.progress >= 0.9f && op.allowSceneActivation && pendingScene < 0) { pendingScene = op.scene; loading.Remove(op); pendingOp = op; }
			}
			GUI.drawn.Clear();
			foreach (var b in components.OfType<Behaviour>().ToList())
				if (Live(b) && b.started) Send(b, "OnGUI");
			RunCoroutines(true);
			foreach (var d in toDestroy.Where(d => d.time <= Time.time + 1e-5f).ToList())
			{
				toDestroy.Remove(d);
				DestroyNow(d.obj);
			}
			if (pendingScene >= 0)
			{
				int s = pendingScene;
				pendingScene = -1;
				LoadNow(s);
				if (pendingOp != null) { pendingOp.isDone = true; pendingOp.progress = 1; pendingOp = null; }
			}
		}
		static AsyncOperation pendingOp;

		internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

		internal static void LoadNow(int index)
		{
			foreach (var go in objects.Where(g => g.transform.parent == null && !g.transform.root.gameObject.kept).ToList())
				DestroyNow(go);
			loading.Clear();
			currentScene = index;
			int first = components.Count;
			building = true;
			try { scenes[index].build(); }
			finally { building = false; }
			foreach (var b in components.Skip(first).OfType<Behaviour>().ToList())
				if (!b.destroyed && !b.gameObject.isPrefab && b.gameObject.activeInHierarchy) Wake(b);
			foreach (var b in components.OfType<Behaviour>().ToList())
				if (Live(b)) Send(b, "OnLevelWasLoaded", index);
		}

		internal static void RequestLoad(int index)
		{
			if (index < 0 || index >= scenes.Count) { Debug.LogError("Scene " + index + " couldn't be loaded because it has not been added to the build settings."); return; }
			pendingScene = index;
		}

		internal static AsyncOperation RequestLoadAsync(int index)
		{
			var op = new AsyncOperation { scene = index };
			if (index < 0 || index >= scenes.Count) Debug.LogError("Scene " + index + " couldn't be loaded because it has not been added to the build settings.");
			else loading.Add(op);
			return op;
		}

		internal static void Reset()
		{
			foreach (var go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
			objects.Clear(); components.Clear(); coroutines.Clear(); toDestroy.Clear(); loading.Clear(); scenes.Clear();
			currentScene = pendingScene = -1;
			pendingOp = null;
			building = inEndOfFrame = false;
		}
	}
}

// Stand-in for the Unity engine's object model: objects, game objects, components, behaviours and the
// transform hierarchy. Renders nothing; the frame loop that sends the messages is in Loop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed, pendingDestroy;
		string objName;
		public virtual string name { get => objName; set => objName = value; }

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) { if (obj) Loop.ScheduleDestroy(obj, t); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go) go.transform.root.gameObject.kept = true;
		}
		public static T Instantiate<T>(T original) where T : Object => (T)Loop.Copy(original);
		public static Object Instantiate(Object original) => Loop.Copy(original);
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object =>
			Loop.objects.Where(g => g.activeInHierarchy && !g.pendingDestroy && !g.isPrefab).SelectMany(g => g.components).OfType<T>().ToArray();
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept, isPrefab;
		bool active = true;
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			// Every game object here gets a RectTransform as its first component, unlike Unity,
			// where a new GameObject gets a plain Transform and only UI objects get a
			// RectTransform.
			this.name = name;
			var t = new RectTransform(); t.gameObject = this; components.Add(t);
			Loop.objects.Add(this);
			foreach (Type type in types) AddComponent(type);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Loop.ActivationChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			Loop.Added(c);
			return c;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
			transform.Walk().Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();

		public void SendMessage(string methodName) => SendMessage(methodName, null);
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (var b in components.OfType<MonoBehaviour>().ToArray())
				any |= Loop.Send(b, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) =>
			Loop.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && !g.isPrefab && !g.destroyed);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			Loop.objects.Where(g => g.tag == tag && g.activeInHierarchy && !g.isPrefab && !g.destroyed).ToArray();
	}

	public class Component : Object
	{
		GameObject owner;
		public GameObject gameObject { get => owner; internal set => owner = value; }
		public Transform transform => owner.transform;
		public string tag { get => owner.tag; set => owner.tag = value; }
		public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }
		public T GetComponent<T>() => owner.GetComponent<T>();
		public Component GetComponent(Type type) => owner.GetComponent(type);
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null) => owner.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		internal bool awoken, started, enabledState;
		bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && gameObject.activeInHierarchy) Loop.SetEnabledState(this, value);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Loop.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = Loop.FindMethod(GetType(), methodName);
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Loop.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) => Loop.StopCoroutines(c => c.owner == this && c.name == methodName);
		public void StopCoroutine(IEnumerator routine) => Loop.StopCoroutines(c => c.owner == this && c.routine == routine);
		public void StopCoroutine(Coroutine routine) => Loop.StopCoroutines(c => c == routine);
		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get => parentTransform; set => SetParent(value); }
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		internal IEnumerable<Transform> Walk() => new[] { this }.Concat(children.ToList().SelectMany(c => c.Walk()));

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTransform) return;
			Vector3 world = position; Quaternion worldRot = rotation;
			bool was = gameObject.activeInHierarchy;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			if (worldPositionStays) { position = world; rotation = worldRot; }
			if (p != null && p.gameObject.isPrefab) foreach (var t in Walk()) t.gameObject.isPrefab = true;
			if (was != gameObject.activeInHierarchy) Loop.ActivationChanged(gameObject, !was);
		}
		public void SetSiblingIndex(int index)
		{
			if (parentTransform == null) return;
			var list = parentTransform.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}
		public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		/// <summary>
		/// Only direct children are matched, and by exact name, unlike Unity's Transform.Find,
		/// which also takes a path such as "a/b" to reach deeper descendants.
		/// </summary>
		public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

		public Vector3 position
		{
			// World position is just the sum of local positions up the chain, ignoring each
			// parent's rotation and scale, unlike Unity, where a rotated or scaled parent turns
			// and stretches the child's offset.
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}
		public Quaternion rotation
		{
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			// The local rotation is taken by subtracting Euler angles, unlike Unity, which
			// multiplies by the inverse of the parent's rotation; the two agree only for simple
			// cases such as turns about a single axis.
			set => localRotation = parentTransform == null ? value : Quaternion.Euler(value.eulerAngles - parentTransform.rotation.eulerAngles);
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);
		/// <summary>
		/// The axis scaled by the angle is used as Euler angles, so this matches Unity's turn about
		/// an axis only when the axis is a single unit axis such as (0, 1, 0).
		/// </summary>
		public void Rotate(Vector3 axis, float angle) => Rotate(axis * angle);
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
	}
}

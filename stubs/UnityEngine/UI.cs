// Stand-in for the Unity engine's UI: canvases, graphics with their fades, buttons and events, scroll views
// and the event system, which turns a finger into drags, and its scroll hooks. It keeps the components' state and draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class CanvasRenderer : Component
	{
		Color color = Color.white;
		public Color GetColor() => color;
		public void SetColor(Color c) => color = c;
		public float GetAlpha() => color.a;
		public void SetAlpha(float a) => color.a = a;
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor { get; set; } = 1;
	}

	public class CanvasGroup : Component
	{
		float a = 1;
		public float alpha { get => a; set => a = Mathf.Clamp01(value); }
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke() { foreach (var l in listeners.ToList()) l(); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke(T0 arg) { foreach (var l in listeners.ToList()) l(arg); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		class Fade { internal CanvasRenderer target; internal Color from, to; internal float duration, elapsed; internal bool unscaled, useAlpha, useRgb; }
		static readonly List<Fade> fades = new List<Fade>();

		public Color color { get; set; } = Color.white;
		public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color to = canvasRenderer.GetColor(); to.a = alpha;
			StartFade(to, duration, ignoreTimeScale, true, false);
		}
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) =>
			StartFade(targetColor, duration, ignoreTimeScale, useAlpha, true);

		void StartFade(Color to, float duration, bool unscaled, bool useAlpha, bool useRgb)
		{
			CanvasRenderer r = canvasRenderer;
			fades.RemoveAll(f => f.target == r);
			var fade = new Fade { target = r, from = r.GetColor(), to = to, duration = duration, unscaled = unscaled, useAlpha = useAlpha, useRgb = useRgb };
			if (duration <= 0 || !gameObject.activeInHierarchy) Apply(fade, 1);
			else fades.Add(fade);
		}

		static void Apply(Fade f, float t)
		{
			Color now = Color.Lerp(f.from, f.to, t), c = f.target.GetColor();
			f.target.SetColor(new Color(f.useRgb ? now.r : c.r, f.useRgb ? now.g : c.g, f.useRgb ? now.b : c.b, f.useAlpha ? now.a : c.a));
		}

		internal static void RunFades()
		{
			foreach (var f in fades.ToList())
			{
				if (f.target.destroyed || !f.target.gameObject.activeInHierarchy) { fades.Remove(f); continue; }
				f.elapsed += f.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
				Apply(f, f.elapsed / f.duration);
				if (f.elapsed >= f.duration) fades.Remove(f);
			}
		}
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1;
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Shadow : MonoBehaviour
	{
		public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
	}

	/// <summary>A scroll view; the horizontal position moves the content one viewport width per child, and a
	/// horizontal drag moves the content with the finger while enabled.</summary>
	public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		Vector3 dragStart;
		public void OnBeginDrag(PointerEventData e) => dragStart = content.localPosition;
		public void OnDrag(PointerEventData e) { if (horizontal) content.localPosition = dragStart + new Vector3(e.position.x - e.pressPosition.x, 0, 0); }
		public void OnEndDrag(PointerEventData e) { }
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		/// <summary>
		/// The normalized position counts one viewport width (or the scroll view's own width) per
		/// child after the first, unlike Unity, which derives it from the content's and viewport's
		/// bounds; with 3 children and a 100-wide viewport, a value of 1 puts the content at x =
		/// -200.
		/// </summary>
		float Span => Mathf.Max(1, content.childCount - 1) * ((RectTransform)(viewport ?? transform)).sizeDelta.x;
		public float horizontalNormalizedPosition
		{
			get => -content.localPosition.x / Span;
			set => content.localPosition = new Vector3(-value * Span, content.localPosition.y, content.localPosition.z);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class EventSystem : MonoBehaviour
	{
		public int pixelDragThreshold { get; set; } = 10;
		public static EventSystem current => FindObjectOfType<EventSystem>();
		PointerEventData drag;
		bool dragging;

		/// <summary>The last finger down drags every live drag handler once it has moved past the threshold.</summary>
		void Update()
		{
			if (Input.touchCount == 0) return;
			Touch t = Input.GetTouch(Input.touchCount - 1);
			if (t.phase == TouchPhase.Began) { drag = new PointerEventData(this) { position = t.position, pressPosition = t.position }; dragging = false; }
			if (drag == null) return;
			drag.delta = t.position - drag.position;
			drag.position = t.position;
			// Every enabled behaviour that implements a drag handler gets the drag, wherever the
			// finger is, unlike Unity, which sends drag events only to the object hit under the
			// press.
			var live = FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();
			if (!dragging && (t.position - drag.pressPosition).magnitude >= pixelDragThreshold)
			{
				dragging = true;
				foreach (var h in live.OfType<IBeginDragHandler>()) h.OnBeginDrag(drag);
			}
			if (dragging) foreach (var h in live.OfType<IDragHandler>()) h.OnDrag(drag);
			if (t.phase != TouchPhase.Ended) return;
			if (dragging) foreach (var h in live.OfType<IEndDragHandler>()) h.OnEndDrag(drag);
			drag = null;
		}
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 delta { get; set; }
	}

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll }

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
		public List<Entry> triggers { get; set; } = new List<Entry>();
		public void OnScroll(PointerEventData eventData)
		{
			foreach (var e in triggers.Where(e => e.eventID == EventTriggerType.Scroll).ToList()) e.callback.Invoke(eventData);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>The scripts name this namespace; the scene calls they make are Application's.</summary>
	public static class SceneManager
	{
	}
}

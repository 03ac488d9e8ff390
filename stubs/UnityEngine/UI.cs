// Stand-in of the engine, written for this program: the UI (Canvas, RectTransform, Text, Image, Button),
// UnityEvent, the pointer events (EventTrigger, ExecuteEvents) that the host sends for "click" and
// "hover", Screen (1920x1080) and Cursor. Nothing is drawn: each keeps what is set on it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Fixed at 1920 here, and height at 1080, whatever the window; Unity reports the current
		/// screen or window size in pixels.
		/// </summary>
		public static int width { get { return 1920; } }

		public static int height { get { return 1080; } }
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }

		public static bool visible { get; set; } = true;
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	[RequireComponent (typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
		public float planeDistance = 100f;
	}

	/// <summary>A transform with a rectangle: its size follows the parent's rectangle through the anchors.</summary>
	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2 (0.5f, 0.5f), anchorMax = new Vector2 (0.5f, 0.5f), pivot = new Vector2 (0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2 (100f, 100f);

		Rect ParentRect { get { var p = m_Parent as RectTransform; return p != null ? p.rect : new Rect (0f, 0f, 0f, 0f); } }

		public Rect rect {
			get {
				Rect p = ParentRect;
				var size = new Vector2 (p.width * (anchorMax.x - anchorMin.x) + sizeDelta.x, p.height * (anchorMax.y - anchorMin.y) + sizeDelta.y);
				return new Rect (-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public delegate void UnityAction<T0> (T0 arg0);

	/// <summary>The listeners added at run time, called in the order they were added.</summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		List<Delegate> m_Calls = new List<Delegate> ();

		internal void Add (Delegate call) { m_Calls.Add (call); }

		internal void Remove (Delegate call) { m_Calls.RemoveAll (d => d.Equals (call)); }

		internal Delegate[] Calls { get { return m_Calls.ToArray (); } }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener (UnityAction call) { Add (call); }

		public void RemoveListener (UnityAction call) { Remove (call); }

		public void Invoke ()
		{
			foreach (UnityAction a in Calls)
				a ();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener (UnityAction<T0> call) { Add (call); }

		public void RemoveListener (UnityAction<T0> call) { Remove (call); }

		public void Invoke (T0 arg0)
		{
			foreach (UnityAction<T0> a in Calls)
				a (arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive () { return isActiveAndEnabled; }
	}

	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }

		public InputButton button;
		public Vector2 position;
	}

	public interface IEventSystemHandler { }

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter (PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit (PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick (PointerEventData eventData);
	}

	public delegate void EventFunction<T1> (T1 handler, BaseEventData eventData);

	/// <summary>Sends a pointer event to the handlers on an object, as the event system does.</summary>
	public static class ExecuteEvents
	{
		public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, d) => h.OnPointerEnter ((PointerEventData)d);
		public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit ((PointerEventData)d);
		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick ((PointerEventData)d);

		static IEnumerable<T> Handlers<T> (GameObject target)
		{
			if (target == null || !target.activeInHierarchy)
				return new T[0];
			return target.GetComponents<T> ().Where (h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled);
		}

		/// <summary>Calls every active handler of that kind on the target; false when there is none.</summary>
		public static bool Execute<T> (GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			var handlers = Handlers<T> (target).ToList ();
			foreach (var h in handlers)
				functor (h, eventData);
			return handlers.Count > 0;
		}

		/// <summary>The target or its nearest parent that has an active handler of that kind.</summary>
		public static GameObject GetEventHandler<T> (GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
				if (Handlers<T> (t.gameObject).Any ())
					return t.gameObject;
			return null;
		}
	}

	/// <summary>
	/// Only enter, exit and click reach an EventTrigger in this stub, so PointerDown and PointerUp
	/// entries are kept but never called; Unity's EventTrigger also handles down, up, drag, scroll
	/// and other events.
	/// </summary>
	public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4 }

	/// <summary>Calls the callbacks registered for each pointer event it receives.</summary>
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent ();
		}

		public List<Entry> triggers = new List<Entry> ();

		void Execute (EventTriggerType id, BaseEventData eventData)
		{
			foreach (var e in triggers.ToList ())
				if (e.eventID == id && e.callback != null)
					e.callback.Invoke (eventData);
		}

		public virtual void OnPointerEnter (PointerEventData eventData) { Execute (EventTriggerType.PointerEnter, eventData); }

		public virtual void OnPointerExit (PointerEventData eventData) { Execute (EventTriggerType.PointerExit, eventData); }

		public virtual void OnPointerClick (PointerEventData eventData) { Execute (EventTriggerType.PointerClick, eventData); }
	}
}

namespace UnityEngine.UI
{
	[RequireComponent (typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		static Material s_DefaultMaterial;

		[SerializeField]
		protected Material m_Material;
		public Color color = Color.white;

		public static Material defaultGraphicMaterial {
			get { return s_DefaultMaterial ?? (s_DefaultMaterial = new Material (Shader.Find ("UI/Default")) { name = "Default UI Material" }); }
		}

		/// <summary>The material set on it (shared, not copied), or the default UI material.</summary>
		public virtual Material material { get { return m_Material ?? defaultGraphicMaterial; } set { m_Material = value; } }

		public RectTransform rectTransform { get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform> (); } }

		public virtual void SetNativeSize () { }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		public Sprite sprite;
		public Type type;
		float m_FillAmount = 1f;

		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01 (value); } }

		/// <summary>Sizes the rectangle to the sprite's pixels (at the canvas' 100 pixels per unit).</summary>
		public override void SetNativeSize ()
		{
			if (sprite == null)
				return;
			float ppu = sprite.pixelsPerUnit / 100f;
			// Unity's Image.SetNativeSize also sets anchorMax to anchorMin before sizing; here the
			// anchors stay, so with stretched anchors rect adds the parent's share on top of these
			// pixels, e.g. anchors 0 to 1 on a 200-wide parent add 200.
			rectTransform.sizeDelta = new Vector2 (sprite.rect.width / ppu, sprite.rect.height / ppu);
		}
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField]
		bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		/// <summary>
		/// Unity's IsInteractable also returns false when an enclosing CanvasGroup blocks
		/// interaction; here only the interactable flag counts.
		/// </summary>
		public virtual bool IsInteractable () { return m_Interactable; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField]
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent ();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		/// <summary>A left click on an active, interactable button calls onClick.</summary>
		public virtual void OnPointerClick (PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive () || !IsInteractable ())
				return;
			m_OnClick.Invoke ();
		}
	}
}

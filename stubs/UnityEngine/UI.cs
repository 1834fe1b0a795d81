// Stand-in for the game engine's UI, event system and events, written for this project. A click
// is delivered as the engine's event system does: the clicked object becomes the selected object,
// then pointer enter, down, up, click and exit reach the nearest object up its hierarchy that
// handles each (EventTrigger entries, handler components, Button.onClick when interactable).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		List<UnityAction> m_calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_calls.Add(call); }
		public void RemoveListener(UnityAction call) { m_calls.Remove(call); }
		public void RemoveAllListeners() { m_calls.Clear(); }
		public void Invoke() { foreach (UnityAction a in m_calls.ToArray()) a(); }
	}

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_calls.Remove(call); }
		public void RemoveAllListeners() { m_calls.Clear(); }
		public void Invoke(T0 arg) { foreach (UnityAction<T0> a in m_calls.ToArray()) a(arg); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }

	public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Select = 9 }

	public class BaseEventData
	{
		public GameObject selectedObject { get { return EventSystem.s_selected; } }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData() { }
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position;
		public Vector2 pressPosition;
	}

	public class UIBehaviour : MonoBehaviour { }

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class EventSystem : UIBehaviour
	{
		internal static GameObject s_selected;

		// One click on a UI object, from the start or a test, with the pointer at its position.
		public static void click(GameObject target) { Engine.run(() => up(target, down(target))); }
		// The pointer pressed on a UI object for n frames, then let go.
		public static void hold(GameObject target, int frames)
		{
			PointerEventData data = null;
			Engine.run(() => data = down(target));
			Engine.frames(frames);
			Engine.run(() => up(target, data));
		}
		static PointerEventData down(GameObject target)
		{
			PointerEventData data = new PointerEventData();
			data.position = target.transform.position;
			data.pressPosition = data.position;
			GameObject old = s_selected;
			s_selected = target;
			deliver(target, EventTriggerType.PointerEnter, data);
			if (old != target) deliver(target, EventTriggerType.Select, data);
			deliver(target, EventTriggerType.PointerDown, data);
			return data;
		}
		static void up(GameObject target, PointerEventData data)
		{
			deliver(target, EventTriggerType.PointerUp, data);
			deliver(target, EventTriggerType.PointerClick, data);
			deliver(target, EventTriggerType.PointerExit, data);
		}

		static bool handles(Component c, EventTriggerType type)
		{
			if (c is EventTrigger) return true;
			switch (type)
			{
				case EventTriggerType.PointerEnter: return c is IPointerEnterHandler;
				case EventTriggerType.PointerExit: return c is IPointerExitHandler;
				case EventTriggerType.PointerDown: return c is IPointerDownHandler;
				case EventTriggerType.PointerUp: return c is IPointerUpHandler;
				case EventTriggerType.PointerClick: return c is IPointerClickHandler;
				default: return c is ISelectHandler;
			}
		}

		static void deliver(GameObject target, EventTriggerType type, PointerEventData data)
		{
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) return;
				List<Component> handlers = new List<Component>();
				foreach (Component c in t.gameObject.m_components)
					if (c is Behaviour && ((Behaviour)c).enabled && !c.m_destroyed && handles(c, type)) handlers.Add(c);
				if (handlers.Count == 0) continue;
				foreach (Component c in handlers)
				{
					try { invoke(c, type, data); }
					catch (System.Exception e) { Engine.logException(e); }
				}
				return;
			}
		}

		static void invoke(Component c, EventTriggerType type, PointerEventData data)
		{
			if (c is EventTrigger) { ((EventTrigger)c).run(type, data); return; }
			switch (type)
			{
				case EventTriggerType.PointerEnter: ((IPointerEnterHandler)c).OnPointerEnter(data); break;
				case EventTriggerType.PointerExit: ((IPointerExitHandler)c).OnPointerExit(data); break;
				case EventTriggerType.PointerDown: ((IPointerDownHandler)c).OnPointerDown(data); break;
				case EventTriggerType.PointerUp: ((IPointerUpHandler)c).OnPointerUp(data); break;
				case EventTriggerType.PointerClick: ((IPointerClickHandler)c).OnPointerClick(data); break;
				default: ((ISelectHandler)c).OnSelect(data); break;
			}
		}
	}

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
		public List<Entry> triggers = new List<Entry>();

		internal void run(EventTriggerType type, BaseEventData data)
		{
			foreach (Entry e in triggers.ToArray())
				if (e.eventID == type && e.callback != null) e.callback.Invoke(data);
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public void SetNativeSize()
		{
			if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable && isActiveAndEnabled) onClick.Invoke();
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class Canvas : Behaviour { }
	public class GraphicRaycaster : Behaviour
	{
		// The graphics under this object whose screen rectangle holds the pointer; a UI object's
		// world position is in screen pixels, as on an overlay canvas.
		public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			foreach (Graphic g in GetComponentsInChildren<Graphic>())
			{
				RectTransform rt = g.rectTransform;
				Vector3 p = rt.position, s = rt.lossyScale;
				float w = rt.sizeDelta.x * s.x, h = rt.sizeDelta.y * s.y;
				float x0 = p.x - rt.pivot.x * w, y0 = p.y - rt.pivot.y * h;
				if (eventData.position.x >= x0 && eventData.position.x <= x0 + w && eventData.position.y >= y0 && eventData.position.y <= y0 + h)
				{
					RaycastResult r = new RaycastResult();
					r.gameObject = g.gameObject;
					resultAppendList.Add(r);
				}
			}
		}
	}
}

// The files name these namespaces and use nothing in them; a namespace needs a type to exist.
namespace UnityEngine.SceneManagement { class Namespace { } }
namespace UnityEngine.Rendering { class Namespace { } }
namespace UnityEngine.Playables { class Namespace { } }
namespace UnityEngine.UIElements { class Namespace { } }

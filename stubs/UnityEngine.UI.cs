/*
 * Stand-in for Unity's UI (UnityEngine.UI), its event system (UnityEngine.EventSystems) and UnityEvents
 * (UnityEngine.Events): the members the scripts call. Layout is not computed; the host hands pointer
 * events to the handler interfaces of the object under the finger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> listeners = new List<Delegate>();
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => listeners.Add(call);

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToList())
			{
				call();
			}
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToList())
			{
				call(arg0);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
	}

	public class PointerEventData
	{
		public int pointerId;
		public Vector2 position;
		public Vector2 delta;
		public Vector2 pressPosition;

		/// <summary>
		/// The event system passed in is dropped here, while Unity's constructor stores it in the
		/// event.
		/// </summary>
		public PointerEventData(EventSystem eventSystem)
		{
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	/// <summary>While enabled, 2D objects with a Collider2D get pointer events.</summary>
	public class Physics2DRaycaster : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public struct SpriteState
	{
		public Sprite pressedSprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : Events.UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable && isActiveAndEnabled)
			{
				onClick.Invoke();
			}
		}
	}

	/// <summary>Turning one on turns the group's others off first; in a group that can't be switched off, the last one on stays on.</summary>
	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : Events.UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;

		public ToggleGroup group
		{
			get => m_Group;
			set { Leave(); m_Group = value; OnEnable(); }
		}

		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value)
				{
					return;
				}
				var g = isActiveAndEnabled ? m_Group : null;
				if (!value && g != null && !g.allowSwitchOff && g.ActiveToggles().All(t => t == this))
				{
					return;
				}
				m_IsOn = value;
				if (value && g != null)
				{
					foreach (var other in g.toggles.Where(t => t != this && t.isOn).ToList())
					{
						other.isOn = false;
					}
				}
				onValueChanged.Invoke(value);
			}
		}

		void OnEnable()
		{
			if (m_Group != null && isActiveAndEnabled && !m_Group.toggles.Contains(this))
			{
				m_Group.toggles.Add(this);
			}
		}

		void OnDisable() => Leave();

		void Leave() => m_Group?.toggles.Remove(this);

		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable && isActiveAndEnabled)
			{
				isOn = !isOn;
			}
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		public bool allowSwitchOff;
		internal readonly List<Toggle> toggles = new List<Toggle>();

		public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn).ToList();

		public bool AnyTogglesOn() => toggles.Any(t => t.isOn);

		public void SetAllTogglesOff()
		{
			var old = allowSwitchOff;
			allowSwitchOff = true;
			foreach (var t in toggles.ToList())
			{
				t.isOn = false;
			}
			allowSwitchOff = old;
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public class ScrollRectEvent : Events.UnityEvent<Vector2> { }

		public RectTransform content;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
	}

	/// <summary>
	/// Empty here, so children are not arranged, whereas Unity's GridLayoutGroup places them in a
	/// grid of cells.
	/// </summary>
	public class GridLayoutGroup : MonoBehaviour
	{
	}

	/// <summary>Lists the UI object under the finger, which the host sets, and its ancestors on this canvas.</summary>
	public class GraphicRaycaster : MonoBehaviour
	{
		public static GameObject Hit;

		/// <summary>
		/// Unity's GraphicRaycaster casts at eventData.position and lists the graphics there,
		/// sorted by depth; this one ignores eventData and lists Hit and its ancestors below this
		/// canvas, nearest first, and nothing when Hit lies outside the canvas.
		/// </summary>
		public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			var found = new List<RaycastResult>();
			for (var t = Hit ? Hit.transform : null; t != null; t = t.parent)
			{
				if (t == transform)
				{
					resultAppendList.AddRange(found);
					return;
				}
				found.Add(new RaycastResult { gameObject = t.gameObject });
			}
		}
	}
}

// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, EventSystem (tracks the selected object), event data, handler interfaces, ExecuteEvents; no pointer input.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public enum MoveDirection { Left, Up, Right, Down, None }

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

	public abstract class AbstractEventData
	{
		protected bool m_Used;
		public virtual void Reset() { m_Used = false; }
		public virtual void Use() { m_Used = true; }
		public virtual bool used { get { return m_Used; } }
	}

	public class BaseEventData : AbstractEventData
	{
		readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
		public GameObject selectedObject
		{
			get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
			set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
		}
	}

	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 moveVector { get; set; }
		public MoveDirection moveDir { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public InputButton button { get; set; }
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected UIBehaviour() { }
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
		public bool IsDestroyed() { return this == null; }
	}

	/// <summary>
	/// There is no Update loop. Unlike Unity's EventSystem, this one never runs an input module, so
	/// selection changes only through SetSelectedGameObject or through firstSelectedGameObject in
	/// Start.
	/// </summary>
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();
		[System.NonSerialized] GameObject m_Selected;
		[System.NonSerialized] BaseEventData m_DummyData;

		public static EventSystem current
		{
			get { s_Systems.RemoveAll(s => s == null); return s_Systems.Count > 0 ? s_Systems[0] : null; }
			set { int i = s_Systems.IndexOf(value); if (i >= 0) { s_Systems.RemoveAt(i); s_Systems.Insert(0, value); } }
		}

		public GameObject firstSelectedGameObject { get; set; }
		public GameObject currentSelectedGameObject { get { return m_Selected; } }
		public bool sendNavigationEvents { get; set; } = true;
		public bool alreadySelecting { get; private set; }
		/// <summary>
		/// This returns any BaseInputModule on the same object, whether or not it was ever
		/// activated. Unity reports the module the EventSystem has activated.
		/// </summary>
		public BaseInputModule currentInputModule { get { return GetComponent<BaseInputModule>(); } }

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, m_DummyData ?? (m_DummyData = new BaseEventData(this))); }
		// Like Unity: OnDeselect on the old object's handlers, then OnSelect on the new one's.
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (alreadySelecting) { Debug.LogError("Attempting to select " + selected + "while already selecting an object."); return; }
			alreadySelecting = true;
			try
			{
				if (selected != m_Selected)
				{
					ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.deselectHandler);
					m_Selected = selected;
					ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.selectHandler);
				}
			}
			finally { alreadySelecting = false; }
		}

		/// <summary>
		/// Both overloads always return false, since this stub casts no pointer rays. Unity checks
		/// whether the pointer is over an object hit by a raycaster.
		/// </summary>
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }

		protected override void OnEnable() { base.OnEnable(); s_Systems.Add(this); }
		protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }
		protected override void Start() { base.Start(); if (firstSelectedGameObject != null && m_Selected == null) SetSelectedGameObject(firstSelectedGameObject); }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return (h, d) => h.OnPointerEnter((PointerEventData)d); } }
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return (h, d) => h.OnPointerExit((PointerEventData)d); } }
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown((PointerEventData)d); } }
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp((PointerEventData)d); } }
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick((PointerEventData)d); } }
		public static EventFunction<ISelectHandler> selectHandler { get { return (h, d) => h.OnSelect(d); } }
		public static EventFunction<IDeselectHandler> deselectHandler { get { return (h, d) => h.OnDeselect(d); } }
		public static EventFunction<IMoveHandler> moveHandler { get { return (h, d) => h.OnMove((AxisEventData)d); } }
		public static EventFunction<ISubmitHandler> submitHandler { get { return (h, d) => h.OnSubmit(d); } }
		public static EventFunction<ICancelHandler> cancelHandler { get { return (h, d) => h.OnCancel(d); } }

		// Calls the handler on every enabled component of the object that implements T.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null) return false;
			bool any = false;
			foreach (Component c in target.GetComponents<Component>())
			{
				if (!(c is T) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
				try { functor((T)(object)c, eventData); } catch (System.Exception e) { Debug.LogException(e); }
				any = true;
			}
			return any;
		}
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
				if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
			return null;
		}
	}

	public abstract class BaseInputModule : UIBehaviour { }
	/// <summary>
	/// Only the axis and button names are kept. Unity's module reads them each frame to send move,
	/// submit and cancel events, but nothing here processes input.
	/// </summary>
	public class StandaloneInputModule : BaseInputModule
	{
		public string horizontalAxis { get; set; } = "Horizontal";
		public string verticalAxis { get; set; } = "Vertical";
		public string submitButton { get; set; } = "Submit";
		public string cancelButton { get; set; } = "Cancel";
	}

	/// <summary>
	/// These raycasters do no raycasting, unlike Unity's, which find the physics objects under the
	/// pointer.
	/// </summary>
	public abstract class BaseRaycaster : UIBehaviour { }
	public class PhysicsRaycaster : BaseRaycaster { }
}

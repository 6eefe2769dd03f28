// Stand-in for Unity's UI and EventSystems packages: written for this project, not Unity's code.
// Nothing is drawn; the EventSystem keeps the selection and the input module records the mouse.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    /// <summary>
    /// Keeps the selection and the mouse pointer state for the UI scripts. Selection changes call
    /// the deselect and select handlers on the objects' components, and the input module ray-casts
    /// the 3D colliders from the main camera each Update.
    /// </summary>
    public class Graphic : MonoBehaviour { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public Transition transition = Transition.ColorTint;
        public Graphic targetGraphic;

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable { }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }

        public GameObject selectedObject
        {
            get { return eventSystem.currentSelectedGameObject; }
            set { eventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public GameObject pointerEnter;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; internal set; }

        public GameObject currentSelectedGameObject { get; private set; }
        public BaseInputModule currentInputModule { get { return GetComponent<BaseInputModule>(); } }

        /// <summary>
        /// current is set in Awake, while Unity sets it when the EventSystem is enabled.
        /// </summary>
        void Awake() { current = this; }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selected == currentSelectedGameObject) return;
            GameObject old = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            if (old != null)
                foreach (IDeselectHandler handler in old.GetComponents<IDeselectHandler>()) handler.OnDeselect(pointer);
            if (selected != null)
                foreach (ISelectHandler handler in selected.GetComponents<ISelectHandler>()) handler.OnSelect(pointer);
        }
    }

    public abstract class BaseInputModule : MonoBehaviour { }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        public const int kMouseRightId = -2;
        public const int kFakeTouchesId = -4;

        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();
    }

    public class StandaloneInputModule : PointerInputModule
    {
        // Records the mouse each frame: position, motion, and the object under it
        void Update()
        {
            if (!m_PointerData.TryGetValue(kMouseLeftId, out PointerEventData data))
                m_PointerData[kMouseLeftId] = data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
            data.delta = (Vector2)Input.mousePosition - data.position;
            data.position = Input.mousePosition;
            Camera camera = Camera.main;
            data.pointerEnter = null;
            if (camera != null)
            {
                Ray ray = camera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray.origin, ray.direction, out RaycastHit hit)) data.pointerEnter = hit.collider.gameObject;
            }
        }
    }
}

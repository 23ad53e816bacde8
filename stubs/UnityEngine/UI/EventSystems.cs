// Unity stand-in: UnityEngine.EventSystems (EventSystem, event data, handler interfaces). Nothing is
// drawn, so a raycast hits only what a test tapped.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;

        // The scene's EventSystem: made on first use (and again after the scene is cleared).
        public static EventSystem current
        {
            get
            {
                if (_current == null)
                    _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return _current;
            }
        }

        readonly List<GameObject> _underPointer = new List<GameObject>();

        public GameObject currentSelectedGameObject { get; private set; }

        // The stand-in's (not Unity API): a tap on target as the input module gives it: the Button or Toggle it sits in
        // is selected, a raycast finds target and its parents, and the mouse taps at its position.
        public void Tap(GameObject target)
        {
            _underPointer.Clear();
            for (Transform t = target.transform; t != null; t = t.parent)
                _underPointer.Add(t.gameObject);
            SetSelectedGameObject(_underPointer.Find(go => go.GetComponent<Selectable>() != null));
            Input.Tap(target.transform.position);
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject)
                return;
            currentSelectedGameObject = selected;
            if (selected == null)
                return;
            ISelectHandler handler = selected.GetComponent<ISelectHandler>();
            if (handler != null)
                handler.OnSelect(new BaseEventData(this));
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject go in _underPointer)
                raycastResults.Add(new RaycastResult { gameObject = go });
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }
}

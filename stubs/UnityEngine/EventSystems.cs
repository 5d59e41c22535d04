// Stand-in for UnityEngine.EventSystems: taps and drags from the host go, as touches do in Unity,
// to the topmost object under the point that takes them, and up its parents to a handler.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system passed in is ignored here, where Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
        public GameObject pointerPress;
        public GameObject pointerDrag;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector2 screenPosition;
    }

    public enum EventTriggerType
    {
        PointerDown, PointerUp, PointerClick, Drag, EndDrag,
    }

    /// <summary>Entries set in the prefab file: an event type and the calls it makes.</summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField]
        private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get { return m_Delegates; }
            set { m_Delegates = value; }
        }

        private void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in m_Delegates.ToArray())
            {
                if (e.eventID == id) e.callback.Invoke(data);
            }
        }

        public void OnPointerClick(PointerEventData d) { Execute(EventTriggerType.PointerClick, d); }
        public void OnPointerDown(PointerEventData d) { Execute(EventTriggerType.PointerDown, d); }
        public void OnPointerUp(PointerEventData d) { Execute(EventTriggerType.PointerUp, d); }
        public void OnDrag(PointerEventData d) { Execute(EventTriggerType.Drag, d); }
        public void OnEndDrag(PointerEventData d) { Execute(EventTriggerType.EndDrag, d); }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        private static readonly Queue<Action> s_Pointer = new Queue<Action>();
        private static PointerEventData s_Press;
        private static bool s_Hooked;

        /// <summary>The objects under a screen point, topmost first (only under one raycaster's canvas if given).</summary>
        public static List<GameObject> RaycastAll(Vector2 point, GraphicRaycaster raycaster)
        {
            // Unity's RaycastAll is an instance method that fills a list of RaycastResult from
            // every raycaster; this one only tests screen rectangles, ordering hits by the
            // outermost canvas's sorting order and then by hierarchy order.
            var hits = new List<KeyValuePair<long, GameObject>>();
            int index = 0;
            foreach (var go in Engine.AllSceneObjects())
            {
                index++;
                if (!go.activeInHierarchy || !TakesTaps(go)) continue;
                if (raycaster != null && !go.transform.IsChildOf(raycaster.transform)) continue;
                var rt = (RectTransform)go.transform;
                var r = rt.ScreenRect();
                if (r.width <= 0 || r.height <= 0 || !r.Contains(point)) continue;
                if (go.GetComponents<ICanvasRaycastFilter>().Any(f => !f.IsRaycastLocationValid(point, null))) continue;
                var canvas = go.GetComponentsInParent<Canvas>().LastOrDefault();
                long order = (long)(canvas != null ? canvas.sortingOrder : 0) * 1000000 + index;
                hits.Add(new KeyValuePair<long, GameObject>(order, go));
            }
            return hits.OrderByDescending(h => h.Key).Select(h => h.Value).ToList();
        }

        private static bool TakesTaps(GameObject go)
        {
            foreach (var g in go.GetComponentsInParent<CanvasGroup>())
            {
                if (!g.blocksRaycasts) return false;
            }
            foreach (var c in go.m_Components)
            {
                var graphic = c as Graphic;
                if (graphic != null && graphic.enabled && graphic.raycastTarget) return true;
                var b = c as Behaviour;
                // An enabled handler component alone makes an object take taps here; Unity's
                // graphic raycaster hits only Graphics with raycastTarget set.
                if (c is IEventSystemHandler && (b == null || b.enabled)) return true;
            }
            return false;
        }

        /// <summary>The nearest object, from go up its parents, with a handler of type T.</summary>
        public static GameObject GetEventHandler<T>(GameObject go) where T : IEventSystemHandler
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponents<T>().Any(h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled)) return t.gameObject;
            }
            return null;
        }

        private static void Execute<T>(GameObject go, Action<T> call) where T : IEventSystemHandler
        {
            if (go == null) return;
            foreach (var h in go.GetComponents<T>()) call(h);
        }

        private static GameObject Top(Vector2 point)
        {
            return RaycastAll(point, null).FirstOrDefault();
        }

        private static void Hook()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            Engine.BeforeUpdate += () =>
            {
                if (s_Pointer.Count > 0) s_Pointer.Dequeue()();
            };
        }

        /// <summary>A press at the point on the next frame; the touch is taken by the topmost object there.</summary>
        public static void PointerDown(Vector2 point)
        {
            Hook();
            s_Pointer.Enqueue(() =>
            {
                Input.mousePosition = point;
                var hit = Top(point);
                s_Press = new PointerEventData(current) { position = point, pressPosition = point };
                s_Press.pointerPress = GetEventHandler<IPointerClickHandler>(hit);
                s_Press.pointerDrag = GetEventHandler<IDragHandler>(hit);
                Execute<IPointerDownHandler>(GetEventHandler<IPointerDownHandler>(hit), h => h.OnPointerDown(s_Press));
            });
        }

        /// <summary>The pressed pointer moves to the point on the next frame (a drag).</summary>
        public static void PointerMove(Vector2 point)
        {
            Hook();
            s_Pointer.Enqueue(() =>
            {
                Input.mousePosition = point;
                if (s_Press == null) return;
                s_Press.position = point;
                Execute<IDragHandler>(s_Press.pointerDrag, h => h.OnDrag(s_Press));
            });
        }

        /// <summary>The pointer is released at the point on the next frame: end of the drag, then up and click.</summary>
        public static void PointerUp(Vector2 point)
        {
            Hook();
            s_Pointer.Enqueue(() =>
            {
                Input.mousePosition = point;
                if (s_Press == null) return;
                var press = s_Press;
                s_Press = null;
                press.position = point;
                var hit = Top(point);
                // Unity starts a drag only past the event system's pixel drag threshold and sends
                // OnBeginDrag first; here OnDrag follows any move, and OnEndDrag follows any
                // release away from the press point.
                if (press.pointerDrag != null && Vector2.Distance(point, press.pressPosition) > 0)
                {
                    Execute<IEndDragHandler>(press.pointerDrag, h => h.OnEndDrag(press));
                }
                Execute<IPointerUpHandler>(GetEventHandler<IPointerUpHandler>(press.pointerPress ?? hit), h => h.OnPointerUp(press));
                if (press.pointerPress != null && GetEventHandler<IPointerClickHandler>(hit) == press.pointerPress)
                {
                    Execute<IPointerClickHandler>(press.pointerPress, h => h.OnPointerClick(press));
                }
            });
        }

        /// <summary>Forgets pending pointer actions (a new start of the game).</summary>
        public static void ResetPointer()
        {
            s_Pointer.Clear();
            s_Press = null;
        }
    }
}

namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

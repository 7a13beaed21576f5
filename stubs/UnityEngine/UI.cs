// Stand-in for the game engine's UI, event system, events and scene manager: not the engine.
// Buttons keep their listeners, the event system reports what the host says is under the pointer,
// and scenes are built by the host's registered builders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        /// <summary>Kept between 0 and 1, as the engine keeps it.</summary>
        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp(value, 0, 1); }
        }

        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored, the screen point is taken as a world point, and the result is
            // always true. Unity projects the point through the camera and returns false when the
            // ray misses the rectangle's plane.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public Sprite sprite;
        public Type type;
    }

    public class Text : Graphic
    {
        public string text = "";

        public Text()
        {
            color = new Color(0.2f, 0.2f, 0.2f, 1f);
        }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CloneWith(Dictionary<Object, Object> map);
    }

    /// <summary>
    /// Runtime listeners added by code, and persistent ones that stand for the inspector's wiring:
    /// a method of a target object, called with fixed arguments. A copy made by Instantiate keeps
    /// the persistent ones, pointed at the copies of their targets.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();
        private readonly List<Tuple<Object, string, object[]>> _persistent = new List<Tuple<Object, string, object[]>>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            _listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        /// <summary>The host's side: what the inspector would wire.</summary>
        public void AddPersistentListener(Object target, string methodName, params object[] arguments)
        {
            _persistent.Add(Tuple.Create(target, methodName, arguments));
        }

        public int GetPersistentEventCount()
        {
            return _persistent.Count;
        }

        public void Invoke()
        {
            foreach (var call in _persistent.ToList())
            {
                if (call.Item1 == null)
                {
                    continue;
                }
                var method = call.Item1.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
                    .First(m => m.Name == call.Item2 && m.GetParameters().Length >= call.Item3.Length);
                var arguments = method.GetParameters().Select((p, i) => i < call.Item3.Length ? call.Item3[i] : p.DefaultValue).ToArray();
                method.Invoke(method.IsStatic ? null : call.Item1, arguments);
            }
            foreach (var listener in _listeners.ToList())
            {
                listener();
            }
        }

        internal override UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (var call in _persistent)
            {
                copy._persistent.Add(Tuple.Create((Object)Engine.Remap(call.Item1, map), call.Item2,
                    call.Item3.Select(a => Engine.Remap(a, map)).ToArray()));
            }
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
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
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            // Only the object is stored. Unity also sends deselect and select events to the old
            // and new selection.
            currentSelectedGameObject = selected;
        }

        public bool IsPointerOverGameObject()
        {
            return Engine.PointerOverUI;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            // pointerId is ignored, so every pointer gets the same answer. Unity checks the given
            // pointer.
            return Engine.PointerOverUI;
        }

        private void OnEnable()
        {
            current = this;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
        PointerDown,
        PointerUp,
        PointerClick,
        Drag,
        Drop,
        Scroll,
        UpdateSelected,
        Select,
        Deselect,
        Move,
        InitializePotentialDrag,
        BeginDrag,
        EndDrag
    }

    /// <summary>Calls its entries' events for the pointer events that the host delivers to its object.</summary>
    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers = new List<Entry>();

        public class Entry
        {
            public EventTriggerType eventID;
            public UnityEvent callback = new UnityEvent();
        }

        public void Raise(EventTriggerType type)
        {
            foreach (var entry in triggers.Where(e => e.eventID == type).ToList())
            {
                entry.callback.Invoke();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Empty here, with no isDone, progress or allowSceneActivation as Unity's has.
    /// </summary>
    public class AsyncOperation
    {
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex);
        }

        /// <summary>Takes effect one frame later than LoadScene, as a load in the background would.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex, 1);
            return new AsyncOperation();
        }
    }
}

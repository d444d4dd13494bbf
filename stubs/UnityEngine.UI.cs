// Stand-in for Unity's UI (UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems and
// TextMeshPro's TMPro) and its scene loading (UnityEngine.SceneManagement), with only the members
// that the scripts and the example host call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    /// <summary>A control whose onValueChanged fires when its value changes.</summary>
    public class ValueControl<T> : Behaviour
    {
        T current;
        public UnityEvent<T> onValueChanged = new UnityEvent<T>();

        protected T Value
        {
            get => current;
            set
            {
                if (EqualityComparer<T>.Default.Equals(current, value))
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : ValueControl<float>
    {
        /// <summary>
        /// Unity's Slider clamps a new value to its minValue and maxValue before comparing it, so
        /// 1.5 becomes 1 with the default range, but this stub keeps any float as given.
        /// </summary>
        public float value { get => Value; set => Value = value; }
    }

    public class Toggle : ValueControl<bool>
    {
        public bool isOn { get => Value; set => Value = value; }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition = 1;
    }

    public class GraphicRaycaster : Behaviour
    {
        /// <summary>
        /// One result for each enabled Image below this object whose rectangle, sizeDelta centred on
        /// its position in screen pixels, holds the point.
        /// </summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            // Results follow the order of Engine.live, unlike Unity, which sorts them front to
            // back by depth and skips Images whose raycastTarget is off.
            foreach (Component c in Engine.live)
                if (c is Image image && image.enabled && image.transform is RectTransform r && Below(r)
                    && Math.Abs(eventData.position.x - r.position.x) * 2 <= r.sizeDelta.x
                    && Math.Abs(eventData.position.y - r.position.y) * 2 <= r.sizeDelta.y)
                    resultAppendList.Add(new RaycastResult { gameObject = image.gameObject });
        }

        bool Below(Transform t) => t != null && (t == transform || Below(t.parent));
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
    }

    public class PointerEventData
    {
        public Vector2 position;

        /// <summary>
        /// This stub ignores the argument, while Unity's PointerEventData keeps it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Material fontSharedMaterial;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.scenes.Count;

        /// <summary>Takes effect at the start of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pending = sceneName;
        }
    }
}

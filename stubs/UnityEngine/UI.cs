// Stand-in for the Unity engine's UI (not Unity's code): texts, images, buttons and scroll views.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        /// <summary>A listener's exception is logged and the others still run.</summary>
        public void Invoke()
        {
            foreach (var listener in listeners.ToList())
            {
                try { listener(); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
        }

        internal T CopyTo<T>(T copy) where T : UnityEvent
        {
            copy.listeners.AddRange(listeners);
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        float fadeFrom = 1, fadeTo = 1, fadeStart, fadeDuration;

        public Color color { get; set; } = Color.white;

        /// <summary>The alpha a fade has reached by now.</summary>
        public float alpha => fadeDuration <= 0 || Time.time >= fadeStart + fadeDuration ? fadeTo
            : Mathf.Lerp(fadeFrom, fadeTo, (Time.time - fadeStart) / fadeDuration);

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = this.alpha;
            fadeTo = alpha;
            fadeStart = Time.time;
            fadeDuration = duration;
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

        /// <summary>A click does nothing on an inactive or non-interactable button.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // The event data is never read, so any pointer button clicks, while Unity acts only on
            // the left button.
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }

        internal override void OnCloned() => onClick = onClick.CopyTo(new ButtonClickedEvent());
    }

    public class ScrollRect : Behaviour
    {
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }
}

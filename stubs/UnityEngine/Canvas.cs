// Stand-in for Unity's canvas pieces: RectTransform, CanvasGroup and CanvasRenderer, whose fades land exactly on
// their target once their time has passed.
namespace UnityEngine
{
    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4
    }

    public sealed class RectTransform : Transform
    {
        public RectTransform()
        {
            anchorMin = anchorMax = pivot = new Vector2(0.5f, 0.5f);
            sizeDelta = new Vector2(100f, 100f);
        }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }

        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }

    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        public CanvasGroup()
        {
            alpha = 1f;
            interactable = true;
            blocksRaycasts = true;
        }

        public float alpha { get; set; }
        public bool interactable { get; set; }
        public bool blocksRaycasts { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        struct Fade
        {
            public Color From;
            public Color To;
            public float Start;
            public float Duration;
            public bool Unscaled;

            public Color Now
            {
                get
                {
                    float now = Unscaled ? Time.unscaledTime : Time.time;
                    if (Duration <= 0f || now - Start >= Duration) return To;
                    return Color.Lerp(From, To, (now - Start) / Duration);
                }
            }
        }

        Fade _fade = new Fade { From = Color.white, To = Color.white };

        public void SetColor(Color color) { _fade = new Fade { From = color, To = color }; }
        public Color GetColor() { return _fade.Now; }
        public void SetAlpha(float alpha) { Color c = GetColor(); c.a = alpha; SetColor(c); }
        public float GetAlpha() { return GetColor().a; }

        internal void FadeTo(Color target, float duration, bool ignoreTimeScale)
        {
            _fade = new Fade { From = GetColor(), To = target, Start = ignoreTimeScale ? Time.unscaledTime : Time.time, Duration = duration, Unscaled = ignoreTimeScale };
        }
    }
}

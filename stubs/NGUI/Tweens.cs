// Stand-in for NGUI's tweens: UITweener with TweenAlpha, TweenPosition and TweenScale. They run
// on unscaled time while enabled and send callWhenFinished to eventReceiver when a play ends.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;

    private float m_factor;
    private float m_direction = 1f;
    private float m_started = -1f;

    public void Play(bool forward)
    {
        // As NGUI's: the factor goes on from where it is, only the direction changes.
        m_direction = forward ? 1f : -1f;
        enabled = true;
    }

    public void Reset()
    {
        m_started = -1f;
        m_factor = m_direction < 0 ? 1f : 0f;
        Sample(m_factor);
    }

    /// <summary>
    /// Unlike NGUI's UITweener, this stub has no ignoreTimeScale switch: it always reads unscaled
    /// time, while NGUI can follow Time.timeScale.
    /// </summary>
    private void Update()
    {
        float dt = Time.unscaledDeltaTime;
        if (m_started < 0) { m_started = Time.realtimeSinceStartup; return; }
        if (Time.realtimeSinceStartup - m_started < delay) return;
        m_factor += (duration > 0 ? dt / duration : 1f) * m_direction;
        bool done = false;
        if (style == Style.Loop) { if (m_factor > 1f) m_factor -= 1f; }
        else if (style == Style.PingPong)
        {
            if (m_factor > 1f) { m_factor = 2f - m_factor; m_direction = -1; }
            else if (m_factor < 0f) { m_factor = -m_factor; m_direction = 1; }
        }
        else if (m_factor >= 1f || m_factor <= 0f) { m_factor = Mathf.Clamp01(m_factor); done = true; }
        Sample(m_factor);
        if (done)
        {
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Sample(float factor)
    {
        float v = factor;
        if (method == Method.EaseIn) v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - v));
        else if (method == Method.EaseOut) v = Mathf.Sin(0.5f * Mathf.PI * v);
        else if (method == Method.EaseInOut) v = v - Mathf.Sin(v * 2f * Mathf.PI) / (2f * Mathf.PI);
        OnUpdate(v);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.alpha = from + (to - from) * factor;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor) { transform.localPosition = from + (to - from) * factor; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor) { transform.localScale = from + (to - from) * factor; }
}

// Stand-in for NGUI's tweens: position, scale and alpha driven by a 0..1 factor while enabled.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

    private float _factor;
    private bool _forward = true;

    public void ResetToBeginning()
    {
        _factor = _forward ? 0f : 1f;
        Sample();
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Toggle()
    {
        Play(!_forward);
    }

    private void Play(bool forward)
    {
        _forward = forward;
        enabled = true;
    }

    private void Update()
    {
        // Scaled Time.deltaTime drives the step, so the tween halts while Time.timeScale is 0;
        // NGUI tweens ignore time scale by default.
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        _factor = Mathf.Clamp(_factor + (_forward ? step : -step), 0f, 1f);
        Sample();
        if (_factor == (_forward ? 1f : 0f))
        {
            // Stops after one pass; NGUI's loop and ping-pong styles and finished callbacks are
            // absent.
            enabled = false;
        }
    }

    private void Sample()
    {
        OnUpdate(animationCurve.Evaluate(_factor));
    }

    /// <summary>Applies the curve's value: 0 is from, 1 is to.</summary>
    protected abstract void OnUpdate(float t);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float t)
    {
        transform.localPosition = from + (to - from) * t;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float t)
    {
        transform.localScale = from + (to - from) * t;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    /// <summary>The alpha of the UIWidget on this object, else of its UIPanel.</summary>
    public float value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.alpha : GetComponent<UIPanel>().alpha;
        }
        set
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.alpha = value;
            }
            else
            {
                GetComponent<UIPanel>().alpha = value;
            }
        }
    }

    protected override void OnUpdate(float t)
    {
        value = from + (to - from) * t;
    }
}

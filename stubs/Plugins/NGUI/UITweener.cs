// Replaces NGUI's UITweener and its TweenPosition, TweenScale, TweenRotation and TweenAlpha.
using System.Collections.Generic;
using UnityEngine;

// Plays while enabled, moving its factor by the frame's time; at the end it stops and runs onFinished.
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float _factor;

    public void PlayForward()
    {
        enabled = true;
    }

    public void ResetToBeginning()
    {
        _factor = 0f;
        OnUpdate(_factor);
    }

    private void Update()
    {
        _factor = duration > 0 ? Mathf.Min(1f, _factor + Time.deltaTime / duration) : 1f;
        OnUpdate(_factor);
        if (_factor >= 1f)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = from + (to - from) * factor;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = from + (to - from) * factor;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localEulerAngles = from + (to - from) * factor;
    }
}

// Sets the alpha of the widgets on its object.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        foreach (UIWidget widget in GetComponents<UIWidget>())
        {
            Color c = widget.color;
            c.a = from + (to - from) * factor;
            widget.color = c;
        }
    }
}

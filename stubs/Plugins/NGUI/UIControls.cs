// Replaces NGUI's UISlider, UIToggle, UIScrollView and UICenterOnChild.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    private float _value;

    public float value
    {
        get { return _value; }
        set { _value = Mathf.Clamp01(value); }
    }
}

public class UIToggle : MonoBehaviour
{
    public bool value { get; private set; }

    public void Set(bool state)
    {
        value = state;
    }
}

// Content bounds are not known, so the scroll position is kept as the relative drag amount.
public class UIScrollView : MonoBehaviour
{
    public Vector2 dragAmount { get; private set; }

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        dragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
    }

    public void ResetPosition()
    {
        SetDragAmount(0, 0, false);
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject { get; private set; }

    // As NGUI's: on enable, centres on the active child nearest the panel's (the parent's) centre.
    void OnEnable()
    {
        Vector3 centre = (transform.parent != null ? transform.parent : transform).position;
        Transform nearest = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf && (nearest == null || (child.position - centre).magnitude < (nearest.position - centre).magnitude))
            {
                nearest = child;
            }
        }
        if (nearest != null)
        {
            CenterOn(nearest);
        }
    }

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
    }
}

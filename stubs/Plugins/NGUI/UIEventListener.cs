// Replaces NGUI's UIEventListener: onClick, run by the OnClick message the host sends to the object.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    private void OnClick()
    {
        // In NGUI a disabled button's collider takes no touches.
        foreach (UIButton button in GetComponents<UIButton>())
        {
            if (!button.isEnabled)
            {
                return;
            }
        }
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}

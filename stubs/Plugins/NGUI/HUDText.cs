// Replaces the HUD Text add-on's HUDText: each Add shows a label under it for stayDuration seconds.
using UnityEngine;

public class HUDText : MonoBehaviour
{
    public void Add(object obj, Color c, float stayDuration)
    {
        GameObject go = new GameObject("HudText");
        go.transform.parent = transform;
        UILabel label = go.AddComponent<UILabel>();
        label.text = obj.ToString();
        label.color = c;
        Destroy(go, stayDuration);
    }
}

// Replaces the HUD Text add-on's HUDText: each Add shows a label under it for stayDuration seconds.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    private readonly List<GameObject> _entries = new List<GameObject>();
    private readonly List<float> _ends = new List<float>();

    public void Add(object obj, Color c, float stayDuration)
    {
        GameObject go = new GameObject("HudText");
        go.transform.parent = transform;
        UILabel label = go.AddComponent<UILabel>();
        label.text = obj.ToString();
        label.color = c;
        _entries.Add(go);
        _ends.Add(Time.time + stayDuration);
    }

    private void Update()
    {
        for (int i = _entries.Count - 1; i >= 0; i--)
        {
            if (Time.time >= _ends[i])
            {
                Destroy(_entries[i]);
                _entries.RemoveAt(i);
                _ends.RemoveAt(i);
            }
        }
    }
}

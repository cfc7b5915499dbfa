// Replaces NGUI's widgets: UIWidget (colour), UILabel (text sized to its length), UISprite, UI2DSprite.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    // Size of one character cell; the label resizes freely to its text.
    private const int CharSize = 20;

    private string _text = "";

    public string text
    {
        get { return _text; }
        set { _text = value ?? ""; }
    }

    public int width
    {
        get
        {
            int longest = 0;
            foreach (string line in _text.Split('\n'))
            {
                longest = Mathf.Max(longest, line.Length);
            }
            return longest * CharSize;
        }
    }

    public int height
    {
        get { return _text.Split('\n').Length * CharSize; }
    }
}

public class UISprite : UIWidget
{
    private float _fillAmount = 1f;

    public string spriteName { get; set; }

    public float fillAmount
    {
        get { return _fillAmount; }
        set { _fillAmount = Mathf.Clamp01(value); }
    }
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D { get; set; }
}

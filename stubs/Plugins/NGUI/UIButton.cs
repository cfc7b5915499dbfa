// Replaces NGUI's UIButton: enabled state and the sprite names it shows on its UISprite.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    private string _normalSprite;
    private bool _isEnabled = true;

    // A disabled button takes no clicks (UIEventListener checks it) and shows disabledSprite when set.
    public bool isEnabled
    {
        get { return _isEnabled && enabled; }
        set
        {
            _isEnabled = value;
            UpdateSprite();
        }
    }

    public string normalSprite
    {
        get { return _normalSprite; }
        set
        {
            _normalSprite = value;
            UpdateSprite();
        }
    }

    private void UpdateSprite()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite == null)
        {
            return;
        }
        if (_normalSprite == null)
        {
            _normalSprite = sprite.spriteName;
        }
        sprite.spriteName = !_isEnabled && !string.IsNullOrEmpty(disabledSprite) ? disabledSprite : _normalSprite;
    }
}

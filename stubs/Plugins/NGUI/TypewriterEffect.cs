// Replaces NGUI's TypewriterEffect: reveals its UILabel's text a few characters a second.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
    private const int CharsPerSecond = 20;

    private string _fullText;
    private float _shown;

    public void ResetToBeginning()
    {
        UILabel label = GetComponent<UILabel>();
        _fullText = label.text;
        _shown = 0f;
        label.text = "";
    }

    private void Update()
    {
        // Unlike NGUI, which starts typing when enabled, nothing is revealed until
        // ResetToBeginning is called.
        if (_fullText == null)
        {
            return;
        }
        _shown += CharsPerSecond * Time.deltaTime;
        int count = Mathf.Min(_fullText.Length, (int)_shown);
        GetComponent<UILabel>().text = _fullText.Substring(0, count);
        if (count == _fullText.Length)
        {
            _fullText = null;
        }
    }
}

/*
 * Animates a UISlider as an experience bar. Every 0.05 seconds the value rises by 0.01. It wraps
 * to 0 after each full pass, stops at overflow on the last pass, and is then set to exactly
 * overflow.
 */
using UnityEngine;

public class ExpProgress : MonoBehaviour {

    /// <summary>
    /// Passes left. For example, Play(3, 0.4) fills to 1 twice, wrapping each time, then rises to
    /// 0.4; a full pass from 0 takes 100 ticks, or 5 seconds.
    /// </summary>
    public int playNums;
    public float overflow;
    UISlider mUIslider;

    public void Play(int nums, float overflow)
    {
        playNums = nums;
        this.overflow = overflow;
        mUIslider = gameObject.GetComponent<UISlider>();

        // A play still running is cancelled first, so the bar keeps one speed.
        CancelInvoke("OnSecondFunction");
        InvokeRepeating("OnSecondFunction", 0, 0.05f);
    }

    /// <summary>
    /// May run before Play, so it fetches the slider itself when needed.
    /// </summary>
    public void OverPlay()
    {
        if (mUIslider == null)
        {
            mUIslider = gameObject.GetComponent<UISlider>();
        }
        mUIslider.value = overflow;
    }

    void OnSecondFunction()
    {
        if (playNums > 0)
        {
            if (playNums == 1)
            {
                // The value can pass overflow by less than 0.01; OverPlay later sets it exactly.
                if (mUIslider.value < overflow)
                {
                    mUIslider.value = mUIslider.value + 0.01f;
                }
                else
                {
                    playNums--;
                }
            }
            else if (mUIslider.value < 1)
            {
                mUIslider.value = mUIslider.value + 0.01f;
            }
            else
            {
                playNums--;
                mUIslider.value = 0;
            }
        }
        else
        {
            CancelInvoke("OnSecondFunction");
            OverPlay();
        }
        
       
    }


}

using UnityEngine;
using System.Collections;
using Assets.Script.Manager;

/// <summary>
/// Label that rolls the prize pool shown toward its latest value in steps every 0.02 seconds.
/// </summary>
public class WinningsEventNotify : MonoBehaviour
{
    UILabel winningsCount;
    int count;
    int temp;
    int distance;
    void Awake()
    {
        winningsCount = gameObject.GetComponent<UILabel>();
    }

    void Start()
    {
        winningsCount.text = PlayerManager.GetInstance().GetPlayUser().PrizePool.ToString();
        count = (int)PlayerManager.GetInstance().GetPlayUser().PrizePool;
        NotificationCenter.DefaultCenter().AddObserver(this, "OnWinningsChange");
        temp = (int)PlayerManager.GetInstance().GetPlayUser().PrizePool;

        StartCoroutine(adjustWinnings());
    }

    void OnWinningsChange(Notification NotifyParams)
    {
        count = (int)PlayerManager.GetInstance().GetPlayUser().PrizePool;
        // Division binds first, so this is count minus temp/100, e.g. count 5000 and temp 4000
        // give step 4960.
        distance =  count - temp / 100;
    }
   
    IEnumerator adjustWinnings()
    {
        while (true)
        {
            // Steps by distance while temp is more than one step from count, then snaps to count.
            if (temp > count + distance || temp < count - distance)
            {
                temp = temp + distance;
                winningsCount.text = temp.ToString();
            }
            else if (temp != count)
            {
                temp = count;
                winningsCount.text = temp.ToString();
            }
            yield return new WaitForSeconds(0.02f);
        }
        
    }

}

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
    int shownCount;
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
        shownCount = (int)PlayerManager.GetInstance().GetPlayUser().PrizePool;

        StartCoroutine(adjustWinnings());
    }

    void OnWinningsChange(Notification NotifyParams)
    {
        count = (int)PlayerManager.GetInstance().GetPlayUser().PrizePool;
        // A hundredth of the gap to the shown value, e.g. count 5000 and shownCount 4000 give step 10;
        // negative when the pool drops.
        distance =  (count - shownCount) / 100;
    }
   
    IEnumerator adjustWinnings()
    {
        while (true)
        {
            // Steps by distance while shownCount is more than one step from count, then snaps to count;
            // a gap under 100 gives step 0 and snaps at once.
            if (distance != 0 && Mathf.Abs(count - shownCount) > Mathf.Abs(distance))
            {
                shownCount = shownCount + distance;
                winningsCount.text = shownCount.ToString();
            }
            else if (shownCount != count)
            {
                shownCount = count;
                winningsCount.text = shownCount.ToString();
            }
            yield return new WaitForSeconds(0.02f);
        }
        
    }

}

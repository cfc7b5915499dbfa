/*
 * Shows the lucky-draw energy as a bar of 20 sprites and starts a draw when the bar is full. Awake
 * finds the bar objects, builds both sprites and syncs the count from MapManager. A coroutine
 * polls every 0.1 s; once the count reaches maxParValue while LuckyDrawManager is idle, it sets
 * LuckyDrawRoll, flashes the bar and asks the server to start a rotation. The result comes back
 * through LuckyDrawManager's packet handler, which runs the reels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Manager;
using Assets.Script.Network;

public class LuckyProgress : MonoBehaviour
{
    private static LuckyProgress _instance;

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(UpdateStar());
    }

    /// <summary>
    /// Guarded by _progressList, so repeated calls do nothing; the bar objects are looked up by the
    /// names Dynamic/progress/0 to 19.
    /// </summary>
    public void OnPreloadingResources()
    {
        if (_progressList != null)
        {
            return;
        }
        _starCount = 0;
        _progressList = new List<GameObject>();
        _progressStatus = new List<int>();
        for (int i = 0; i < defaultCount;i ++ )//20
        {
            string name = "Dynamic/progress/" + i;
            _progressList.Add(GameObject.Find(name));
            _progressStatus.Add(0);
        }

        Texture2D texture2D1 = ResManager.GetInstance().Load<Texture2D>("Texture2D/sprite1", false);
        Texture2D texture2D2 = ResManager.GetInstance().Load<Texture2D>("Texture2D/sprite2", false);

        // Each sprite takes a 19 by 23 pixel rect from the texture's origin, with a centred pivot.
        sprite1 = Sprite.Create(texture2D1, new Rect(Vector2.zero, new Vector2(19, 23)), new Vector2(0.5f, 0.5f));
        sprite2 = Sprite.Create(texture2D2, new Rect(Vector2.zero, new Vector2(19, 23)), new Vector2(0.5f, 0.5f));
        SyncEnergyBar();
    }

    void Awake()
    {
        _instance = this;
        OnPreloadingResources();
    }
    public static LuckyProgress GetInstance()
    {
        return _instance;
    }

    public Sprite sprite1;
    public Sprite sprite2;

    public void StartLuckyDraw()
    {
        StartCoroutine(PlayLuckyDrawAni());
    }
    private IEnumerator UpdateStar()
    {

        while (true)
        {
            // _aniStatus stops the poll from starting a second flash before PlayLuckyDrawAni
            // resets the count.
            if (_starCount >= maxParValue && LuckyDrawManager.GetInstance().CheckLuckyDrawStatus() && !_aniStatus)
            {
                _aniStatus = true;
                LuckyDrawManager.GetInstance().SetLuckyDrawStatus(LuckyDrawManager.LuckyDrawState.LuckyDrawRoll);
                StartLuckyDraw();
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    //闪烁3次
    private IEnumerator PlayLuckyDrawAni()
    {
        // Three rounds of sprite1 then sprite2, 0.1 s apart, then all sprite1, the empty look
        // RefreshStar uses; about 0.9 s passes before the request.
        for (int j = 0; j < 3; j++)
        {
            yield return new WaitForSeconds(0.1f);
            for (int i = 0; i < _progressList.Count; i++)
            {
                GameObject go = _progressList[i];

                go.GetComponent<SpriteRenderer>().sprite = sprite1;
            }
            yield return new WaitForSeconds(0.1f);
            for (int i = 0; i < _progressList.Count; i++)
            {
                GameObject go = _progressList[i];

                go.GetComponent<SpriteRenderer>().sprite = sprite2;
            }
        }
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < _progressList.Count; i++)
        {
            GameObject go = _progressList[i];

            go.GetComponent<SpriteRenderer>().sprite = sprite1;
        }
        yield return new WaitForSeconds(0.2f);

        // The second argument is 19 while the Wizard3 guide step is current, and 0 otherwise.
        if(WizardManager.GetInstance().CurrentWizardType == WizardManager.WizardType.Wizard3)
        {
            NetworkMgr.PSend.SEND_CG_REQ_ROTATE_START(1, 19);
        }
        else
        {
            NetworkMgr.PSend.SEND_CG_REQ_ROTATE_START(1, 0);
        }
        
        // The count is zeroed only after the request is sent; the sprites already show an empty
        // bar.
        _starCount = 0;
        _aniStatus = false;
    }

    public void SyncEnergyBar()
    {
        // Also runs at startup from OnPreloadingResources, before the polling coroutine starts.
        _starCount = MapManager.GetInstance().GetLuckyDrawEnergy();

        WizardManager.GetInstance().StepWizard3();
        WizardManager.GetInstance().CheckWizardPanel(WizardManager.WizardType.Wizard3);
        WizardManager.GetInstance().CheckWizardPanel(WizardManager.WizardType.Wizard6);
        RefreshStar();
    }

    public void RefreshStar()
    {
        // Segment i shows sprite2 when i * (maxParValue / 20) is below the count. With both at 20
        // the step is 1, so a count of 5 fills segments 0 to 4.
        float distance = (float)maxParValue / defaultCount;
        for (int i = 0; i < _progressList.Count; i++)
        {
            GameObject go = _progressList[i];
            if (i * distance < _starCount)
            {
                go.GetComponent<SpriteRenderer>().sprite = sprite2;
            }
            else
            {
                go.GetComponent<SpriteRenderer>().sprite = sprite1;
            }
        }
    }

    private bool _aniStatus = false;
    private uint _starCount = 0;
    private List<GameObject> _progressList;
    private List<int> _progressStatus;

    /// <summary>
    /// Count at which a draw starts; it also scales how much energy each segment stands for.
    /// </summary>
    private int maxParValue = 20;

    private readonly int defaultCount = 20;
    

}

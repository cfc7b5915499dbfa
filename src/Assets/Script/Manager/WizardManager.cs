/*
 * Runs a step-by-step new-player guide as a GDGeek finite state machine whose states and events
 * are named by WizardType strings. Begin is the hub: it has one event for each step, each step
 * state shows its preloaded panel on start and hides it on exit, and each step leads back only to
 * Begin. WizardDictionary holds the steps already done and is rebuilt by OnWizardChange from the
 * player's Guides count. CheckWizardPanel starts a step only if that step is not done yet and the
 * step before it is done. FinishWizard returns the machine to Begin and reports the step to the
 * server. OnPreloadingResources must run before any step state starts, because the state callbacks
 * use the panel fields directly.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Manager;
using Assets.Script.Network;
using Assets.Script.View.Wizard;
using GDGeek;

namespace Assets.Script.Manager
{
public class WizardManager : MonoBehaviour
{
    /// <summary>
    /// Keys are completed steps; every entry added in this class has the value true, so only the
    /// presence of a key is checked.
    /// </summary>
    public Dictionary<WizardType, bool> WizardDictionary = new Dictionary<WizardType, bool>();

    /// <summary>
    /// States are registered in Start under enum names and the machine starts in Begin.
    /// </summary>
    FSM _fsm = new FSM();
    private static WizardManager _instance;

    /// <summary>
    /// Creates a hidden object on first use that survives scene loads, so the guide panels parented
    /// under it survive too.
    /// </summary>
    public static WizardManager GetInstance()
    {
        if (!_instance)
        {
            GameObject gameObject = new GameObject("WizardManagerObject");
            _instance = gameObject.AddComponent<WizardManager>();
            DontDestroyOnLoad(gameObject);
            gameObject.hideFlags = HideFlags.HideAndDontSave;
        }
        return _instance;
    }
 
   

    /// <summary>
    /// 检测Wizard面板
    /// </summary>
    /// <param name="wizardType"></param>
    public void CheckWizardPanel(WizardType wizardType)
    {
        // A completed step is never shown again.
        if (WizardDictionary.ContainsKey(wizardType))
        {
            return;
        }
        // Enum subtraction gives the previous step; for Wizard1 this is Begin, which is never a
        // key, so Wizard1 is exempted. For example, Wizard4 opens only once Wizard3 is recorded.
        WizardType previousWizardType = wizardType - 1;
        if (!WizardDictionary.ContainsKey(previousWizardType) && wizardType != WizardType.Wizard1)
        {
            return;
        }
        // Only Begin maps the step names as events, so a step can start only from Begin.
        FsmPost(wizardType.ToString());
    }


    /// <summary>
    /// 完成Wizard
    /// </summary>
    /// <param name="wizardType"></param>
    public void FinishWizard(WizardType wizardType)
    {
        if (WizardDictionary.ContainsKey(wizardType))
        {
            return;
        }

        // Only the step currently on screen can be finished; CurrentWizardType is set by each
        // step's onStart and by OnWizardChange.
        if (wizardType != CurrentWizardType)
        {
            return;
        }
        //内部自动转换状态
        FsmPost(WizardType.Begin.ToString());
        //将完成步骤的信息发给服务器
        NetworkMgr.PSend.SEND_CG_REQ_FINISH_GUIDE((uint)wizardType);
    }

    
    /// <summary>
    /// 初始化Wizard数据
    /// </summary>
    public void OnWizardChange()
    {
        // Guides is read as the number of completed steps. For example, Guides = 3 marks Wizard1
        // to Wizard3 as done and sets the current type to Wizard3; Guides = 0 leaves the
        // dictionary empty and the current type at Begin.
        int guide=PlayerManager.GetInstance().GetPlayUser().Guides;
        // Clearing first lets the method run again without Add throwing on keys that already
        // exist.
        WizardDictionary.Clear(); 
        for (int i = 1; i <= guide; i++)
        {
            this.WizardDictionary.Add((WizardManager.WizardType)i, true);
        }
        // The cast has no range check, so a Guides value above 10 gives a value outside the named
        // members.
        CurrentWizardType=(WizardManager.WizardType)guide;
    }
   

    public void StepWizard3()
    {
        // PlayStep runs only while panel 3 exists and is active, that is, while step 3 is on
        // screen.
        if (_wizard1Panel3== null)
        {
            return;
        }
        if (!_wizard1Panel3.activeSelf)
        {
            return;
        }
        _wizard1Panel3.GetComponent<WizardPanel3>().PlayStep();
    }

    /// <summary>
    /// Same guard as StepWizard3, for panel 8.
    /// </summary>
    public void StepWizard8()
    {
        if (_wizard1Panel8 == null)
        {
            return;
        }

        if (!_wizard1Panel8.activeSelf)
        {
            return;
        }
        _wizard1Panel8.GetComponent<WizardPanel8>().PlayStep();
    }

    /// <summary>
    /// 当场景切换的时候
    /// </summary>
    public void OnExitGameSence()
    {
        // Posting Begin leaves whatever step is active, which runs that step's onOver and hides
        // its panel.
        FsmPost(WizardManager.WizardType.Begin.ToString());
    }
    public WizardType GetCurrentType()
    {
        return CurrentWizardType;
    }
    #region 新手引导FSM状态机
    /// <summary>
    /// Loads the nine panels from prefab paths and puts them under this object, then subscribes
    /// this component to the "OnWizardChange" notification, the same name as the method that
    /// rebuilds progress.
    /// </summary>
    public void OnPreloadingResources()
    {
        //初始化_wizard1Panel1
        _wizard1Panel1 = ResManager.GetInstance().CreateGameObject("Prefab/Wizard/WizardPanel1", false);
        _wizard1Panel2 = ResManager.GetInstance().CreateGameObject("Prefab/Wizard/WizardPanel2", false);
        _wizard1Panel3 = ResManager.GetInstance().CreateGameObject("Prefab/Wizard/WizardPanel3", false);
        _wizard1Panel4 = ResManager.GetInstance().CreateGameObject("Prefab/Wizard/WizardPanel4", false);
        _wizard1Panel5 = ResManager.GetInstance().CreateGameObject("Prefab/Wizard/WizardPanel5", false);
        _wizard1Panel6 = ResManager.GetInstance().CreateGameObject("Prefab/Wizard/WizardPanel6", false);
        _wizard1Panel7 = ResManager.GetInstance().CreateGameObject("Prefab/Wizard/WizardPanel7", false);
        _wizard1Panel8 = ResManager.GetInstance().CreateGameObject("Prefab/Wizard/WizardPanel8", false);
        _wizard1Panel9 = ResManager.GetInstance().CreateGameObject("Prefab/Wizard/WizardPanel9", false);

        // Each panel becomes a child of the persistent manager, so it is not destroyed on scene
        // changes and the step states can reuse it.
        _wizard1Panel1.transform.parent = transform;
        _wizard1Panel2.transform.parent = transform;
        _wizard1Panel3.transform.parent = transform;
        _wizard1Panel4.transform.parent = transform;
        _wizard1Panel5.transform.parent = transform;
        _wizard1Panel6.transform.parent = transform;
        _wizard1Panel7.transform.parent = transform;
        _wizard1Panel8.transform.parent = transform;
        _wizard1Panel9.transform.parent = transform;
        NotificationCenter.DefaultCenter().AddObserver(this, "OnWizardChange");
    }

    /// <summary>
    /// Event names are the WizardType strings used in Start and in the addEvent calls.
    /// </summary>
    public void FsmPost(string msg)
    {

        _fsm.post(msg);
    }
    /// <summary>
    /// Set by each step's onStart and by OnWizardChange; FinishWizard compares against it.
    /// </summary>
    public WizardType CurrentWizardType;                                                       //当前引导类型

    private GameObject _wizard1Panel1;                                  //step1
    private GameObject _wizard1Panel2;                                  //step2
    private GameObject _wizard1Panel3;
    private GameObject _wizard1Panel4;
    private GameObject _wizard1Panel5;
    private GameObject _wizard1Panel6;
    private GameObject _wizard1Panel7;//step7
    private GameObject _wizard1Panel8;
    private GameObject _wizard1Panel9;

    /// <summary>
    /// Each state is registered under the same string its entering event uses, so posting
    /// WizardType.X.ToString() from Begin enters state X. No event registered here leads to End.
    /// </summary>
    private void Start()
    {
        _fsm.addState(WizardManager.WizardType.Begin.ToString(), BeginState());
        _fsm.addState(WizardManager.WizardType.Wizard1.ToString(), Wizard1State());
        _fsm.addState(WizardManager.WizardType.Wizard2.ToString(), Wizard2State());
        _fsm.addState(WizardManager.WizardType.Wizard3.ToString(), Wizard3State());
        _fsm.addState(WizardManager.WizardType.Wizard4.ToString(), Wizard4State());
        _fsm.addState(WizardManager.WizardType.Wizard5.ToString(), Wizard5State());
        _fsm.addState(WizardManager.WizardType.Wizard6.ToString(), Wizard6State());
        _fsm.addState(WizardManager.WizardType.Wizard7.ToString(), Wizard7State());
        _fsm.addState(WizardManager.WizardType.Wizard8.ToString(), Wizard8State());
        _fsm.addState(WizardManager.WizardType.Wizard9.ToString(), Wizard9State());
        _fsm.addState(WizardManager.WizardType.End.ToString(), EndState());
        _fsm.init(WizardManager.WizardType.Begin.ToString());
    }
    /// <summary>
    /// 状态一
    /// </summary>
    /// <returns></returns>
    private State Wizard1State()
    {
        // Each step state follows the same pattern: on start it records the step, shows the panel,
        // copies the scale of the "UI Root" object onto it and centres it on its parent; on exit
        // it hides the panel again.
        StateWithEventMap state = new StateWithEventMap();
        state.onStart += delegate
        {
               CurrentWizardType = WizardType.Wizard1;
               GameObject uiRoot = GameObject.Find("UI Root");
               _wizard1Panel1.SetActive(true);
               // The panel sits under the manager rather than under the UI tree, so it takes the
               // UI root's scale directly to match the UI's size.
               _wizard1Panel1.transform.localScale = uiRoot.transform.localScale;
               _wizard1Panel1.transform.localPosition = Vector3.zero;
        };
        state.onOver += delegate
        {
               // Hiding the panel on exit keeps at most one step panel visible.
               _wizard1Panel1.SetActive(false);
        };
        // Begin is the only exit from a step, posted by FinishWizard or OnExitGameSence, so moving
        // from one step to the next always passes through Begin.
        state.addEvent(WizardType.Begin.ToString(), WizardType.Begin.ToString());
        return state;
    }

    private State Wizard2State()
    {
        StateWithEventMap state = new StateWithEventMap();
        state.onStart += delegate
        {
            CurrentWizardType = WizardType.Wizard2;
            GameObject uiRoot = GameObject.Find("UI Root");
            _wizard1Panel2.SetActive(true);
            _wizard1Panel2.transform.localScale = uiRoot.transform.localScale;
            _wizard1Panel2.transform.localPosition = Vector3.zero;
        };
        state.onOver += delegate
        {
            _wizard1Panel2.SetActive(false);
        };
        state.addEvent(WizardType.Begin.ToString(), WizardType.Begin.ToString());
        return state;
    }
    private State Wizard3State()
    {
        StateWithEventMap state = new StateWithEventMap();
        state.onStart += delegate
        {
            CurrentWizardType = WizardType.Wizard3;
            GameObject uiRoot = GameObject.Find("UI Root");
            _wizard1Panel3.SetActive(true);
            _wizard1Panel3.transform.localScale = uiRoot.transform.localScale;
            _wizard1Panel3.transform.localPosition = Vector3.zero;
        };
        state.onOver += delegate
        {
            _wizard1Panel3.SetActive(false);
        };
        state.addEvent(WizardType.Begin.ToString(), WizardType.Begin.ToString());
        return state;
    }
    private State Wizard4State()
    {
        StateWithEventMap state = new StateWithEventMap();
        state.onStart += delegate
        {
            CurrentWizardType = WizardType.Wizard4;
            GameObject uiRoot = GameObject.Find("UI Root");
            _wizard1Panel4.SetActive(true);
            _wizard1Panel4.transform.localScale = uiRoot.transform.localScale;
            _wizard1Panel4.transform.localPosition = Vector3.zero;
        };
        state.onOver += delegate
        {
            _wizard1Panel4.SetActive(false);
        };
        state.addEvent(WizardType.Begin.ToString(), WizardType.Begin.ToString());
        return state;
    }
    private State Wizard5State()
    {
        StateWithEventMap state = new StateWithEventMap();
        state.onStart += delegate
        {
            CurrentWizardType = WizardType.Wizard5;
            GameObject uiRoot = GameObject.Find("UI Root");
            _wizard1Panel5.SetActive(true);
            _wizard1Panel5.transform.localScale = uiRoot.transform.localScale;
            _wizard1Panel5.transform.localPosition = Vector3.zero;
        };
        state.onOver += delegate
        {
            _wizard1Panel5.SetActive(false);
        };
        state.addEvent(WizardType.Begin.ToString(), WizardType.Begin.ToString());
        return state;
    }
    private State Wizard6State()
    {
        StateWithEventMap state = new StateWithEventMap();
        state.onStart += delegate
        {
            CurrentWizardType = WizardType.Wizard6;
            GameObject uiRoot = GameObject.Find("UI Root");
            _wizard1Panel6.SetActive(true);
            _wizard1Panel6.transform.localScale = uiRoot.transform.localScale;
            _wizard1Panel6.transform.localPosition = Vector3.zero;
        };
        state.onOver += delegate
        {
            _wizard1Panel6.SetActive(false);
        };
        state.addEvent(WizardType.Begin.ToString(), WizardType.Begin.ToString());
        return state;
    }
    private State Wizard7State()
    {
        StateWithEventMap state = new StateWithEventMap();
        state.onStart += delegate
        {
            CurrentWizardType = WizardType.Wizard7;
            GameObject uiRoot = GameObject.Find("UI Root");
            _wizard1Panel7.SetActive(true);
            _wizard1Panel7.transform.localScale = uiRoot.transform.localScale;
            _wizard1Panel7.transform.localPosition = Vector3.zero;
        };
        state.onOver += delegate
        {
            _wizard1Panel7.SetActive(false);
        };
        state.addEvent(WizardType.Begin.ToString(), WizardType.Begin.ToString());
        return state;
    }

    /// <summary>
    /// While this state is active, StepWizard8 can also drive panel 8 through PlayStep.
    /// </summary>
    private State Wizard8State()
    {
        StateWithEventMap state = new StateWithEventMap();
        state.onStart += delegate
        {
            CurrentWizardType = WizardType.Wizard8;
            GameObject uiRoot = GameObject.Find("UI Root");
            _wizard1Panel8.SetActive(true);
            _wizard1Panel8.transform.localScale = uiRoot.transform.localScale;
            _wizard1Panel8.transform.localPosition = Vector3.zero;
        };
        state.onOver += delegate
        {
            _wizard1Panel8.SetActive(false);
        };
        state.addEvent(WizardType.Begin.ToString(), WizardType.Begin.ToString());
        return state;
    }

    /// <summary>
    /// The last step, with the same show and hide pattern, for panel 9.
    /// </summary>
    private State Wizard9State()
    {
        StateWithEventMap state = new StateWithEventMap();
        state.onStart += delegate
        {
            CurrentWizardType = WizardType.Wizard9;
            GameObject uiRoot = GameObject.Find("UI Root");
            _wizard1Panel9.SetActive(true);
            _wizard1Panel9.transform.localScale = uiRoot.transform.localScale;
            _wizard1Panel9.transform.localPosition = Vector3.zero;
        };
        state.onOver += delegate
        {
            _wizard1Panel9.SetActive(false);
        };
        state.addEvent(WizardType.Begin.ToString(), WizardType.Begin.ToString());
        return state;
    }

    /// <summary>
    /// Begin does nothing on enter or exit; its event map is the only place from which a step can
    /// be entered, with one event for each step, named after it.
    /// </summary>
    private State BeginState()
    {
        StateWithEventMap state = new StateWithEventMap();
        state.onStart += delegate
        {

            return;
        };
        state.onOver += delegate
        {

            return;
        };
        state.addEvent(WizardType.Wizard1.ToString(), WizardType.Wizard1.ToString());
        state.addEvent(WizardType.Wizard2.ToString(), WizardType.Wizard2.ToString());
        state.addEvent(WizardType.Wizard3.ToString(), WizardType.Wizard3.ToString());
        state.addEvent(WizardType.Wizard4.ToString(), WizardType.Wizard4.ToString());
        state.addEvent(WizardType.Wizard5.ToString(), WizardType.Wizard5.ToString());
        state.addEvent(WizardType.Wizard6.ToString(), WizardType.Wizard6.ToString());
        state.addEvent(WizardType.Wizard7.ToString(), WizardType.Wizard7.ToString());
        state.addEvent(WizardType.Wizard8.ToString(), WizardType.Wizard8.ToString());
        state.addEvent(WizardType.Wizard9.ToString(), WizardType.Wizard9.ToString());
        return state;
    }
    /// <summary>
    /// End has no callbacks and no events, so nothing here leaves it once it is entered.
    /// </summary>
    private State EndState()
    {
        StateWithEventMap state = new StateWithEventMap();
        return state;
    }
    #endregion

    #region 新手引导类型
    /// <summary>
    /// The numbers matter: CheckWizardPanel subtracts 1 to find the previous step, and
    /// OnWizardChange and FinishWizard cast between ints and this enum, so the steps must stay
    /// consecutive from Wizard1 = 1.
    /// </summary>
    public enum WizardType
    {
        Begin = 0,
        Wizard1 = 1,                //进超级抽奖引导
        Wizard2 = 2,
        Wizard3 = 3,
        Wizard4 = 4,                //进试玩引导
        Wizard5 = 5,                //掌握系统功能引导
        Wizard6 = 6,                //进任务引导
        Wizard7 = 7,                //进商店引导
        Wizard8 = 8,                //castle按钮指示
        Wizard9 = 9,                //热点列表指示
        End = 10,
    }
    #endregion
}
}

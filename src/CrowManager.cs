/*
 * Creates the lucky box from its prefab, keeps it hidden under the scene object named "Dynamic",
 * and shows it on request.
 */
using UnityEngine;
using Assets.Script.Control;
using Assets.Script.Manager;

public class CrowManager : MonoBehaviour
{
    private static CrowManager _instance = null;
    private GameObject _luckyBox;

    public static CrowManager GetInstance()
    {
        // Uses Unity's null check, so an instance that was destroyed, for example by a scene load,
        // is created again. AddComponent runs Awake immediately, so the box exists before this
        // returns.
        if (!_instance)
        {
            GameObject go = new GameObject("CrowManagerObject");
            _instance = go.AddComponent<CrowManager>();
        }

        return _instance;
    }

    public void OnPreloadingResources()
    {
        _luckyBox = ResManager.GetInstance().CreateGameObject("Prefab/Crow/LuckyBox", true);
        // GameObject.Find returns null when there is no object named "Dynamic", and the parenting
        // below then throws.
        GameObject dynamicObj = GameObject.Find("Dynamic");

        _luckyBox.transform.localPosition = Vector3.zero;
        _luckyBox.transform.eulerAngles = new Vector3(0, 180, 0);
        _luckyBox.transform.parent = dynamicObj.transform;
        _luckyBox.SetActive(false);
    }
    /// <summary>
    /// The type argument is not read. The method switches the coin game model, shows the box and
    /// resets the crow's coin count.
    /// </summary>
    public void GenLuckyBox(SkillManager.SkillType type = SkillManager.SkillType.CrowSilverBox)
    {
        CoinManager.GetInstance().SwitchGameModel(true);

        _luckyBox.SetActive(true);
        _luckyBox.GetComponentInChildren<CrowController>().SetCoinCount();
    }
    private void Awake()
    {
        OnPreloadingResources();
    }

    /// <summary>
    /// Returns the origin while the box has not been created yet.
    /// </summary>
    public Vector3 GetCrowPosition()
    {
        if (!_luckyBox)
        {
            return Vector3.zero;
        }

        return _luckyBox.transform.Find("Crow/crowAnimation").position;
    }
}

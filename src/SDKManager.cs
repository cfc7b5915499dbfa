/*
 * Bridges in-app purchases between Unity and the Android billing code: on startup it registers the
 * shop's Google Play product ids with the Java side, Pay asks Java to buy one, and Java reports a
 * finished purchase back through onGoogleBillPurchaseFinish. That callback splits the reported
 * string, posts the purchase data with a signature hash to the payment server in a coroutine, and
 * on success calls back into Java with onGameServerDealFinish. Initialisation and Pay check
 * ResManager's platform, return on PC and act only for PF_GooglePay.
 */
using UnityEngine;
using System;
using System.Collections;
using Assets.Script.Manager;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
public class SDKManager : MonoBehaviour
{
    private static SDKManager _instance = null;
    public bool isPause = false;

    /// <summary>
    /// Separator passed to Java at initialisation and used here as a regular expression to split
    /// purchase results, so both sides must agree on it.
    /// </summary>
    string express = "_sy##@@ys_";

    string MD5_KEY = "YOUR_PAY_SIGN_KEY";

    public void OnPreloadingResources()
    {
        // Uses the static _instance directly, so GetInstance must have run first.
        _instance.TryInitialSDK();
    }

    public static SDKManager GetInstance()
    {
        if (_instance)
        {
            return _instance;
        }
        GameObject obj = new GameObject("SDKManager");
        _instance = obj.AddComponent<SDKManager>();
        obj.hideFlags = HideFlags.HideInHierarchy;
        DontDestroyOnLoad(obj);
        return _instance;
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public string[] splitStringByReg(string content, string express)
    {
        return Regex.Split(content, express);
    }

    /// <summary>
    /// Each hash byte becomes two lowercase hex digits, so byte 10 becomes "0a" and the 16-byte
    /// hash yields 32 characters.
    /// </summary>
    public static string md5(string source)
    {
        MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
        byte[] data = Encoding.UTF8.GetBytes(source);
        byte[] result = md5Hasher.ComputeHash(data, 0, data.Length);
        md5Hasher.Clear();
        string ret = string.Empty;
        for (int i = 0; i < result.Length; i++)
        {
            ret += System.Convert.ToString(result[i], 16).PadLeft(2, '0');
        }
        ret = ret.PadLeft(32, '0');
        return ret.ToLower();
    }

    private void UnityToAndroid(string methodName, params object[] args)
    {
        // Reaches the current Android activity through UnityPlayer and calls the named Java method
        // on it with the given arguments.
        AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activityObj = jo.GetStatic<AndroidJavaObject>("currentActivity");
        if (activityObj == null)
        {
            Debug.LogError("获得不到JAVA对象");
            return;
        }
        //call java method
        activityObj.Call(methodName, args);
    }

    private void TryInitialSDK()
    {
        if (ResManager.GetInstance().GetOperatingPlatform() == ResManager.OperatingPlatform.PF_PC)
            return;
        if (ResManager.GetInstance().GetOperatingPlatform() == ResManager.OperatingPlatform.PF_GooglePay)
        {
            Dictionary<string, int> skuDict = new Dictionary<string, int>();
            // The dictionary works as a set, so two shop entries sharing an id register it once;
            // entries whose id is "no" are skipped.
            foreach (KeyValuePair<int, ShopConf> pair in PlayerManager.GetInstance().GetShopConfsDict())
            {
                if (pair.Value.GoogleIabId != "no")
                {
                    skuDict[pair.Value.GoogleIabId] = 1;
                }
            }
            if (skuDict.Count <= 0)
            {
                Debug.Log("initial google play Bill Error, no iabId");
                return;
            }
            foreach (string key in skuDict.Keys)
            {
                UnityToAndroid("addOneSKU", new object[] { key });
            }
            // All ids are added before billing is initialised.
            UnityToAndroid("initialGoogleBill", new object[] { express });
        }
    }
    /// <summary>
    ///  充值..
    /// </summary>
    /// <param name="buyId"></param>
    /// <param name="OrderId"></param>
    public void Pay(int buyId, string OrderId)
    {
        if (ResManager.GetInstance().GetOperatingPlatform() == ResManager.OperatingPlatform.PF_PC)
            return;
        if (ResManager.GetInstance().GetOperatingPlatform() == ResManager.OperatingPlatform.PF_GooglePay)
        {
            ShopConf sp = PlayerManager.GetInstance().GetShopConf(buyId);
            if (sp == null)
            {
                Debug.Log("GetShopConf Error, buyId:" + buyId);
                return;
            }
            string iabId = sp.GoogleIabId;
            Debug.Log("iabId:" + iabId);
            // The Java pay call takes the product id, the order id and three empty trailing
            // strings.
            UnityToAndroid("pay", new object[] { iabId, OrderId, string.Empty, string.Empty, string.Empty });
        }
    }

    /// <summary>
    /// java调用,打印信息
    /// </summary>
    /// <param name="text"></param>
    private void onMyLog(string text)
    {
        Debug.Log(text);
    }
    private void onGoogleBillPurchaseFinish(string info)
    {
        Debug.Log(info);
        string[] all = splitStringByReg(info, express);
        // The info is expected as SKU, signed data and signature joined by the separator; fewer
        // than three parts aborts, and any extra parts are ignored.
        if (all.Length < 3)
        {
            Debug.LogError("onGoogleBillPurchaseFinish params count error");
            return;
        }
        string SKU = all[0];
        string signtureData = all[1];
        string signture = all[2];
        Debug.Log(SKU);
        Debug.Log(signtureData);
        Debug.Log(signture);
        StartCoroutine(this.onGoogleBillPostToGameServer(SKU, signtureData, signture));
    }

    IEnumerator onGoogleBillPostToGameServer(string SKU, string signtureData, string signture)
    {
        // The hash covers signed data, signature and key in that order, and the server receives
        // only the data, the signature and the hash.
        string mySign = md5(signtureData + signture + MD5_KEY);
        Debug.Log("mySign:" + mySign);
        string url = "http://pay.gamestudio.example/rpc/api/pay";
        WWWForm form = new WWWForm();
        form.AddField("signtureData", signtureData);
        form.AddField("signture", signture);
        form.AddField("sig", mySign);
        WWW www = new WWW(url, form);
        yield return www;
        // Any response without a transport error counts as success and its body is only logged; on
        // error nothing is reported back to Java.
        if (www.error != null)
        {
            Debug.Log("error is :" + www.error);
        }
        else
        {
            Debug.Log("request ok : " + www.text);
            this.onGameServerDealFinish(SKU);
        }
    }

    void onGameServerDealFinish(string SKU)
    {
        Debug.Log("onGameServerDealFinish, SKU:" + SKU);
        UnityToAndroid("onGameServerDealFinish", new object[] { SKU });
    }
    void OnApplicationPause(bool ispause)
    {

    }

    void OnApplicationFocus()
    {

    }
}

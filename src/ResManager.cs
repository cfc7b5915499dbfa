/*
 * Loads assets from Resources by path, optionally caching them in a hashtable, instantiates
 * prefabs from that cache, and reports the fixed operating platform that SDKManager branches on.
 */
using UnityEngine;
using System.Collections;

public class ResManager : MonoBehaviour 
{
	private static ResManager mInstance = null;

	public bool LogToFile;

	//返回单例对象
	public static ResManager GetInstance()
	{
		if (mInstance == null)
		{
            GameObject go = new GameObject("ResManagerObject");
            mInstance = go.AddComponent<ResManager>();
            DontDestroyOnLoad(go);
            go.hideFlags = HideFlags.HideInHierarchy;
		}
		
		return mInstance;
	}

	// Load资源
	public T Load<T>(string path,bool cacheAsset)  where T:Object
	{
		// A cached path returns at once; if it was cached under a different type, the as T cast
		// yields null.
		if(hashtable.Contains(path))
		{
			return hashtable[path] as T;
		}

		T asset = Resources.Load<T>(path);

		if(asset == null)
        {
			Debug.LogWarning("Resources中找不到资源："+path);
		}

		if(cacheAsset)
        {
			// A failed load is cached too, so later calls for the same path return null without
			// retrying or logging.
			hashtable.Add(path,asset);
		}

		return asset;
	}

	private Hashtable hashtable = new Hashtable();
	// Load UGUI预设体
	public GameObject CreateGameObject(string path,bool cacheAsset = true)
    {
		GameObject asset = Load<GameObject>(path, cacheAsset);

		// Each call makes a new instance, while the cached prefab itself is shared.
		GameObject go = asset == null ? null : Instantiate(asset) as GameObject;

		if (go == null)
        {
			Debug.LogWarning("从Resource创建对象失败："+path);
		}
		
		return go;
	}

    /// <summary>
    /// 当前的运行平台
    /// 便捷支付注意修改此变量
    /// </summary>
    ResManager.OperatingPlatform CurOperatingPlatform = OperatingPlatform.PF_GooglePay;

    public enum OperatingPlatform
    {
        PF_PC = 0,
        PF_GooglePay = 101,
        PF_AppStore = 102,
        PF_Amazon = 103
    }

    public OperatingPlatform GetOperatingPlatform()
    {
        return CurOperatingPlatform;
    }
}

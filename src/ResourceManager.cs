/*
 * Loads every asset from the bundles listed in a streaming-assets manifest into a static map keyed
 * by path, then serves them by name. LoadAssetBundle must run as a coroutine first; callers poll
 * GetProgress and isLoadAllResource while it runs. A separate routine XORs a byte copy with a
 * repeating key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class ResourceManager
{

	static string password = "YOUR_XOR_KEY";

	/// <summary>
	/// Created by the first LoadAssetBundle call; once it is non-null, later calls return at once.
	/// </summary>
	private static Dictionary<string,Object> m_mapObject = null;
	/// <summary>
	/// Starts true, so it reads as finished before any load has begun.
	/// </summary>
	private static bool m_isLoadAllResource = true;
	private static float m_progress;

	public static string getAppPath(string szLocalPath)
	{
		return "jar:file://" + Application.dataPath + "!/assets/" + szLocalPath;
	}

	// asset bundle path in local os
	public static string getAssetFullPath(string szLocalPath)
	{
		return "jar:file://" + Application.dataPath + "!/assets/" + szLocalPath;
	}

	public static bool isLoadAllResource()
	{
		return m_isLoadAllResource;
	}

	public static float GetProgress()
	{
		return m_progress;
	}

	public static Object loadAsset(string szPrefab)
	{
		Object obj = null;
		// "Prefabs\Hero.prefab" becomes "prefabs/hero.prefab" to match stored keys.
		szPrefab = szPrefab.ToLower().Replace('\\', '/');
		if(m_mapObject == null)
		{
			Debug.LogError("m_mapObject is null, have not load resource?");
			return null;
		}

		if(!m_mapObject.TryGetValue(szPrefab, out obj))
		{            
            foreach(KeyValuePair<string,Object> kv in m_mapObject)
            {
                Debug.Log("Path:" + kv.Key);
            }
            Debug.LogError(string.Format("can't find asset name = {0}", szPrefab));
			return null;
		}
		return obj;
	}

	public static IEnumerator LoadAssetBundle()
	{
		if(m_mapObject == null)
		{
			m_mapObject = new Dictionary<string, Object>();
		}
		else
		{
			yield break;
		}

		m_isLoadAllResource = false;
		m_progress = 0 ;

		string szAllAssetsFullPath = getAssetFullPath("StreamingAssets");
		WWW www = new WWW(szAllAssetsFullPath);
		yield return www;

		AssetBundle allAssetBundle = null;
		if (!string.IsNullOrEmpty (www.error)) {
			Debug.LogError(www.error);
		}
		else
		{
			allAssetBundle = www.assetBundle;

			if(allAssetBundle == null)
			{
				Debug.Log (string.Format ("Can't get AssetBundle name={0}", szAllAssetsFullPath));
			}
			else
			{
				// The bundle named after the streaming folder holds the manifest listing all other
				// bundles.
				AssetBundleManifest manifest = allAssetBundle.LoadAsset ("AssetBundleManifest") as AssetBundleManifest;

				if(manifest == null)
				{
					Debug.Log("manifest is null");
				}
				else
				{
					string[] szAssetBundles = manifest.GetAllAssetBundles();
					int nAssetBundlesCount = szAssetBundles.Length;
					for(int i=0; i<nAssetBundlesCount; ++i)
					{
						Debug.Log(string.Format("Loading Asset Name = {0}", szAssetBundles[i]));
						www = new WWW(getAssetFullPath(szAssetBundles[i]));
						yield return www;
						if(!string.IsNullOrEmpty(www.error))
						{
							Debug.LogError(www.error);
							continue;
						}
						AssetBundle assetBundle = www.assetBundle;
						string[] szAssetNames = assetBundle.GetAllAssetNames();
           
						int nAssetCount = szAssetNames.Length;
						for(int j=0; j<nAssetCount; ++j)
						{
							string szAssetName = szAssetNames[j];
			                string szKey;
			                if (szAssetName.StartsWith("assets/"))
			                {
			                    // Drops the 7-character "assets/" prefix: "assets/ui/menu.prefab"
			                    // is stored as "ui/menu.prefab".
			                    szKey = szAssetName.Substring(7);
			                }
			                else
			                {
			                    szKey = szAssetName;
			                }
							// A name already stored keeps the first object, and an error is
							// logged.
							if(m_mapObject.ContainsKey(szKey))
							{
								Debug.LogError(string.Format("{0} has already exists in ResourceManager", szKey));
							}
							else
							{
								Object obj = assetBundle.LoadAsset(szAssetName);
								m_mapObject.Add(szKey, obj);
								// For bundle i=1 of 4 and asset j=2 of 8: (0.25+1)/4 = 0.3125.
								m_progress = ((float)j/nAssetCount + i) / nAssetBundlesCount;
								yield return null;
							}
						}
						// Keeps the loaded objects held in the map alive.
						assetBundle.Unload(false);
					}
				}
				allAssetBundle.Unload(true);
			}
		}
		
		// Also reached after errors, so 1 and true do not mean every asset loaded.
		m_progress = 1;
		m_isLoadAllResource = true;
		
	}
	
	static byte[] Decryption(byte[] data)
	{
		// The copy leaves the input unchanged, and XORing twice restores it.
		byte[] result = new byte[data.Length];
		for (int i = 0; i < data.Length; i++)
		{
			result[i] = data[i];
		}
		packXor(ref result, result.Length, password);
		return result;
	}
	
	
	static void packXor(ref byte[] _data, int _len, string _pstr) 
	{
		int _strlen = _len;
		int i = 0;
		// The key index wraps to 0, so key "abc" over 5 bytes uses a,b,c,a,b.
		for (int j = 0; j < _strlen; j++) 
		{
			if (i >= _pstr.Length)
				i = 0;
			_data[j] ^= (byte)_pstr[i++];
		}
	}
}

/*
 * Tracks an on/off flag for each RedPointType in a dictionary held by a hidden, scene-persistent
 * singleton, and posts OnRedPointRefresh with the type whenever a flag flips.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Manager
{
    public class RedPointManager : MonoBehaviour
    {
        private static RedPointManager _instance;

        public Dictionary<RedPointType, bool> RedPintDictionary = new Dictionary<RedPointType, bool>();

        public enum RedPointType
        {
            Achievement,
            Email,
            Clothes
        }

        public static RedPointManager GetInstance()
        {
            // Created on first use; DontDestroyOnLoad keeps the object across scene loads.
            if (_instance == null)
            {
                GameObject obj = new GameObject("redPointManagerObject");
                _instance = obj.AddComponent<RedPointManager>();
                DontDestroyOnLoad(obj);
                obj.hideFlags = HideFlags.HideInHierarchy;
            }
            return _instance;
        }

        /// <summary>
        /// Must run once before SetRedPoint or GetRedPoint, which index the dictionary and would
        /// throw for a missing key; a second call throws because Add rejects duplicate keys.
        /// </summary>
        public void OnPreloadingResources()
        {
            foreach(RedPointType type in Enum.GetValues(typeof(RedPointType)))
            {
                RedPintDictionary.Add(type, false);
            }
        }

        public void SetRedPoint(RedPointType type, bool state)
        {
            bool oldState = RedPintDictionary[type];
            RedPintDictionary[type] = state;
            // Setting the same state again posts nothing.
            if (oldState != state)
            {
                NotificationCenter.DefaultCenter().PostNotification(null, "OnRedPointRefresh", type);
            }
        }

        public bool GetRedPoint(RedPointType type)
        {
            return RedPintDictionary[type];
        }
    }
}

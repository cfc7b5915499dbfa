/*
 * Shows four stage platforms in a normal or powered look according to the current map's slot power
 * values held by MapManager. Awake caches the platform, powered platform, particle and label
 * objects for each position by fixed scene paths and subscribes to OnPlatformPowerChange; Start
 * and every such notification call RefreshPlatform. RefreshPlatform compares each new value with
 * _curPlatformPower, the last values it applied, to choose between an instant switch back to
 * normal and a particle effect followed by the powered look. The singleton is set in Awake, so
 * GetInstance returns null until this component has woken.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Assets.Script.Manager
{
    public class PlatformManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; a later-woken instance replaces it.
        /// </summary>
        private static PlatformManager _instance;
        public enum PowerPosition
        {
            Platform1 = 1,
            Platform2 = 2,
            Platform3 = 3,
            Platform4 = 4,

        }

        /// <summary>
        /// Last power applied per position; compared with incoming values to detect transitions,
        /// and read by GetPositionPower and GetPowerPosition.
        /// </summary>
        private Dictionary<PowerPosition, int> _curPlatformPower = new Dictionary<PowerPosition, int>();

        private Dictionary<PowerPosition, GameObject> _powerLabelDictionary = new Dictionary<PowerPosition, GameObject>();

        private Dictionary<PowerPosition,GameObject> _platformDictionary = new Dictionary<PowerPosition,GameObject>();

        private Dictionary<PowerPosition, GameObject> _platformPowerDictionary = new Dictionary<PowerPosition,GameObject>();

        private Dictionary<PowerPosition, GameObject> _platformPsDictionary = new Dictionary<PowerPosition, GameObject>();

        public static PlatformManager GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Each lookup here expects its object to exist: a missing path makes GameObject.Find or
        /// Transform.Find return null, the next member access throws, and Awake stops before the
        /// subscription at its end.
        /// </summary>
        void Awake()
        {
            _instance = this;
            

            GameObject stationary = GameObject.Find("Stationary");
            GameObject platform1 = stationary.transform.Find("platformNormal/taimian1").gameObject;
            GameObject platform2 = stationary.transform.Find("platformNormal/taimian2").gameObject;
            GameObject platform3 = stationary.transform.Find("platformNormal/taimian3").gameObject;
            GameObject platform4 = stationary.transform.Find("platformNormal/taimian4").gameObject;
            _platformDictionary.Add(PowerPosition.Platform1,platform1);
            _platformDictionary.Add(PowerPosition.Platform2,platform2);
            _platformDictionary.Add(PowerPosition.Platform3,platform3);
            _platformDictionary.Add(PowerPosition.Platform4,platform4);


            GameObject platformPpower1 = stationary.transform.Find("power/postaimian1/taimianxx").gameObject;
            GameObject platformPpower2 = stationary.transform.Find("power/postaimian2/taimianxx").gameObject;
            GameObject platformPpower3 = stationary.transform.Find("power/postaimian3/taimianxx").gameObject;
            GameObject platformPpower4 = stationary.transform.Find("power/postaimian4/taimianxx").gameObject;

            _platformPowerDictionary.Add(PowerPosition.Platform1, platformPpower1);
            _platformPowerDictionary.Add(PowerPosition.Platform2, platformPpower2);
            _platformPowerDictionary.Add(PowerPosition.Platform3, platformPpower3);
            _platformPowerDictionary.Add(PowerPosition.Platform4, platformPpower4);

            GameObject platformPs1 = stationary.transform.Find("power/postaimian1/shoujijulong").gameObject;
            GameObject platformPs2 = stationary.transform.Find("power/postaimian2/shoujijulong").gameObject;
            GameObject platformPs3 = stationary.transform.Find("power/postaimian3/shoujijulong").gameObject;
            GameObject platformPs4 = stationary.transform.Find("power/postaimian4/shoujijulong").gameObject;

            _platformPsDictionary.Add(PowerPosition.Platform1, platformPs1);
            _platformPsDictionary.Add(PowerPosition.Platform2, platformPs2);
            _platformPsDictionary.Add(PowerPosition.Platform3, platformPs3);
            _platformPsDictionary.Add(PowerPosition.Platform4, platformPs4);

            GameObject powerContainer = GameObject.Find("UI Root3D/PowerPanel");
            GameObject powerLabel1 = powerContainer.transform.Find("powerLabel1").gameObject;
            GameObject powerLabel2 = powerContainer.transform.Find("powerLabel2").gameObject;
            GameObject powerLabel3 = powerContainer.transform.Find("powerLabel3").gameObject;
            GameObject powerLabel4 = powerContainer.transform.Find("powerLabel4").gameObject;
            _powerLabelDictionary.Add(PowerPosition.Platform1,powerLabel1);
            _powerLabelDictionary.Add(PowerPosition.Platform2, powerLabel2);
            _powerLabelDictionary.Add(PowerPosition.Platform3, powerLabel3);
            _powerLabelDictionary.Add(PowerPosition.Platform4, powerLabel4);

            
            NotificationCenter.DefaultCenter().AddObserver(this, "OnPlatformPowerChange");
        }

        void Start()
        {
            RefreshPlatform();
        }

        void OnPlatformPowerChange()
        {
            RefreshPlatform();
        }

        /// <summary>
        /// Positions never refreshed count as power 1, the normal state.
        /// </summary>
        public int GetPositionPower(PowerPosition position)
        {
            if (_curPlatformPower.ContainsKey(position))
            {
                return _curPlatformPower[position];
            }
            return 1;
        }

        /// <summary>
        /// Applies the current map's powers to the cached objects; positions missing from that
        /// dictionary keep their present look. A key outside 1 to 4 throws KeyNotFoundException at
        /// the dictionary lookups below.
        /// </summary>
        public void RefreshPlatform()
        {
            // Stops pending animations so one started by an earlier refresh cannot switch a
            // platform to its powered look after this pass sets it back to normal. Example: power
            // goes from 1 to 3, then back to 1 within 0.4 seconds; the stop keeps the normal
            // platform shown.
            StopAllCoroutines();
            Dictionary<PowerPosition, int> powerDictionary = MapManager.GetInstance().GetPlatformPowerDictionary();
            foreach (var item in powerDictionary)
            {
                GameObject platform = _platformDictionary[
                    item.Key];
                GameObject platformPower = _platformPowerDictionary[
                    item.Key];
                // Only exactly 1 counts as normal; any other value, including 0, takes the powered
                // branch.
                if (item.Value == 1)
                {
                    if(_curPlatformPower.ContainsKey(item.Key) && _curPlatformPower[item.Key] != 1)
                    {
                        // The fall effect plays only when dropping from a known value other than
                        // 1; its index is zero-based, so Platform3 uses 2.
                        EffectsManager.Instance.SetPowerFall((int)item.Key-1,1);
                    }
                    
                    platform.SetActive(true);
                    platformPower.SetActive(false);
                    _powerLabelDictionary[item.Key].SetActive(false);
                    _platformPsDictionary[item.Key].SetActive(false);
                }
                else
                {
                    // The effect plays on the transition from unknown or 1 to a higher value, and
                    // again when the stop above cut it before the powered platform showed; a change
                    // between two higher values just updates the label text.
                    if(!_curPlatformPower.ContainsKey(item.Key) || (_curPlatformPower.ContainsKey(item.Key) && _curPlatformPower[item.Key] == 1) || !platformPower.activeSelf)
                    {
                        switch(item.Key)
                        {
                            case PowerPosition.Platform1:
                                StartCoroutine(PlayPowerAnimation1());
                            break;
                            case PowerPosition.Platform2:
                                StartCoroutine(PlayPowerAnimation2());
                            break; 
                            case PowerPosition.Platform3:
                        StartCoroutine(PlayPowerAnimation3());
                            break;
                             case PowerPosition.Platform4:
                        StartCoroutine(PlayPowerAnimation4());
                            break;
                        }
                        
                    }
                    
                    // The label shows the value with an X prefix, for example "X3", and is updated
                    // even when no animation starts.
                    _powerLabelDictionary[item.Key].GetComponentInChildren<UILabel>().text = "X" + item.Value;
                }
				// Cached after the visuals so the checks above compare against the previous value.
				if(_curPlatformPower.ContainsKey(item.Key))
                {
                    _curPlatformPower[item.Key] = item.Value;
                }
                else
                {
                    _curPlatformPower.Add(item.Key,item.Value);
                }
                
            }
        }




        /// <summary>
        /// Activates and plays the position's particle system, waits 0.4 seconds, then swaps to the
        /// powered platform and shows its label. The other three coroutines do the same for their
        /// own position.
        /// </summary>
        private IEnumerator PlayPowerAnimation1()
        {
            PowerPosition power = PowerPosition.Platform1;
            _platformPsDictionary[power].SetActive(true);
            _platformPsDictionary[power].GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(0.4f);
            GameObject platform = _platformDictionary[power];
            GameObject platformPower = _platformPowerDictionary[power];
            platform.SetActive(false);
            platformPower.SetActive(true);
            _powerLabelDictionary[power].SetActive(true);
        }

        private IEnumerator PlayPowerAnimation2()
        {
            PowerPosition power = PowerPosition.Platform2;
            _platformPsDictionary[power].SetActive(true);
            _platformPsDictionary[power].GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(0.4f);
            GameObject platform = _platformDictionary[power];
            GameObject platformPower = _platformPowerDictionary[power];
            platform.SetActive(false);
            platformPower.SetActive(true);
            _powerLabelDictionary[power].SetActive(true);
        }

        private IEnumerator PlayPowerAnimation3()
        {
            PowerPosition power = PowerPosition.Platform3;
            _platformPsDictionary[power].SetActive(true);
            _platformPsDictionary[power].GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(0.4f);
            GameObject platform = _platformDictionary[power];
            GameObject platformPower = _platformPowerDictionary[power];
            platform.SetActive(false);
            platformPower.SetActive(true);
            _powerLabelDictionary[power].SetActive(true);
        }

        private IEnumerator PlayPowerAnimation4()
        {
            PowerPosition power = PowerPosition.Platform4;
            _platformPsDictionary[power].SetActive(true);
            _platformPsDictionary[power].GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(0.4f);
            GameObject platform = _platformDictionary[power];
            GameObject platformPower = _platformPowerDictionary[power];
            platform.SetActive(false);
            platformPower.SetActive(true);
            _powerLabelDictionary[power].SetActive(true);
        }

        /// <summary>
        /// Returns the zero-based position (Platform1 gives 0) of the first cached entry with power
        /// above 1, in dictionary enumeration order, or -1 when there is none. Example: only
        /// Platform2 at 3 gives 1.
        /// </summary>
        public int GetPowerPosition()
        {
            int index = -1;
            foreach (var item in _curPlatformPower)
            {
                if(item.Value > 1)
                {
                    index = (int)item.Key;
                    return index - 1;
                }
            }
            return index;
        }

        
    }
}

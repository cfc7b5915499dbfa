/*
 * Drives the five buff countdown bars in the game panel. Each BuffType value is an index shared by
 * four parallel lists: UI object, remaining time, time at last top-up, and screen slot.
 * AddTimerTime tops up a timer, and each frame Update redraws the active bars stacked from the top
 * and then counts every timer toward zero. The lists are built in Start, so AddTimerTime only
 * works after Start has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Manager
{
    public class BuffManager : MonoBehaviour
    {
        public enum BuffType
        {
            Walltimer,
            Heavengoldcoins,
            Icetimer,
            Accelerate,
            PauseBasket
        }

        /// <summary>
        /// Set in Awake to the last BuffManager that woke.
        /// </summary>
        public static BuffManager Instance;
        private GameObject _buff1;
        private GameObject _buff2;
        private GameObject _buff3;
        private GameObject _buff4;
        private GameObject _buff5;
        private List<GameObject> _buffList;
        private List<float> _buffRemainTime;
        //计时器使用最大时间
        private List<float> _buffRemainMaxTime;
        /// <summary>
        /// Five fixed slots 50 units apart, from y 395 down to 195.
        /// </summary>
        private List<Vector3> _buffPos; 
        private readonly float _deltaTime = 0.1f;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// 加时间接口（给计时器加时间）
        /// </summary>
        public void AddTimerTime(BuffType type,float time)
        {
            // Example: 3 seconds left plus 10 gives 13, and the maximum also becomes 13, so the
            // bar refills and the scale tween replays.
            _buffRemainTime[(int)type] += time;
            _buffRemainMaxTime[(int)type] = _buffRemainTime[(int)type];
        }


        void Start()
        {
            _buffList = new List<GameObject>();
            _buffRemainTime = new List<float>();
            _buffRemainMaxTime= new List<float>();

            _buffPos=new List<Vector3>();
           

            // GameObject.Find returns null for a missing path, and SetActive below would then
            // throw.
            _buff1 = GameObject.Find("UI Root/GamePanel/BuffPanel/BuffItem1");
            _buff2 = GameObject.Find("UI Root/GamePanel/BuffPanel/BuffItem2");
            _buff3 = GameObject.Find("UI Root/GamePanel/BuffPanel/BuffItem3");
            _buff4 = GameObject.Find("UI Root/GamePanel/BuffPanel/BuffItem4");
            _buff5 = GameObject.Find("UI Root/GamePanel/BuffPanel/BuffItem5");
            _buffList.Add(_buff1);
            _buffList.Add(_buff2);
            _buffList.Add(_buff3);
            _buffList.Add(_buff4);
            _buffList.Add(_buff5);

            _buffRemainTime.Add(0f);
            _buffRemainTime.Add(0f);
            _buffRemainTime.Add(0f);
            _buffRemainTime.Add(0f);
            _buffRemainTime.Add(0f);

            _buffRemainMaxTime.Add(0f);
            _buffRemainMaxTime.Add(0f);
            _buffRemainMaxTime.Add(0f);
            _buffRemainMaxTime.Add(0f);
            _buffRemainMaxTime.Add(0f);

            _buff1.SetActive(false);
            _buff2.SetActive(false);
            _buff3.SetActive(false);
            _buff4.SetActive(false);
            _buff5.SetActive(false);

            _buffPos.Add(new Vector3(-230, 395, 0));
            _buffPos.Add(new Vector3(-230, 345, 0));
            _buffPos.Add(new Vector3(-230, 295, 0));
            _buffPos.Add(new Vector3(-230, 245, 0));
            _buffPos.Add(new Vector3(-230, 195, 0));

        }

        void Update()
        {
            RefreshCurTimerFrame();
        }

        /// <summary>
        /// Draws first and counts down second, both walking the timers in BuffType order.
        /// </summary>
        private void RefreshCurTimerFrame()
        {
            var index = 0;
            var basePos = 0;
            foreach (var time in _buffRemainTime)
            {
                //当前buff时间不为0 显示buff time表现
                if (time > 0)
                {
                    var obj = _buffList[index];
                    obj.SetActive(true);
                    var label = obj.GetComponentInChildren<UILabel>();
                    // Shown with one decimal, for example 12.345 as "12.3".
                    label.text = Convert.ToDouble(time).ToString("0.0");
                    obj.GetComponent<UISlider>().value =  time/ _buffRemainMaxTime[index];
                    //只有激活状态的需要调整位置
                    obj.transform.localPosition = _buffPos[basePos];
                    // Remaining equals the maximum only on the frame after a top-up, before any
                    // countdown, so the pop tween plays once per AddTimerTime.
                    if (Math.Abs(time - _buffRemainMaxTime[index]) < 0.0001f)
                    {
                        obj.GetComponent<TweenScale>().ResetToBeginning();
                        obj.GetComponent<TweenScale>().PlayForward();
                    }
                    basePos++;
                }
                else //当前buff时间为0  ui 不显示依赖点
                {
                    var obj = _buffList[index];
                    obj.SetActive(false);
                }
                index++;
            }


            index = 0;
            // Counts down after drawing, so a freshly added buff shows its full time for one
            // frame; values never go below zero. A copy is walked: .NET's list throws when an item
            // is set while it is enumerated.
            foreach (var time in _buffRemainTime.ToArray())
            {
                if (time > 0)
                {
                    if (time > Time.deltaTime)
                    {
                        _buffRemainTime[index] -= Time.deltaTime;
                    }
                    else
                    {
                        _buffRemainTime[index] = 0;
                    }
                }
                index++;
            }
        }
    }
}

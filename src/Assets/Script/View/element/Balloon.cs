/*
 * Spawns and pops three balloons. Start finds each balloon and its burst effect under fixed child
 * paths, then starts a loop. Every 20 seconds, while the player's BallNum is under 50, the loop
 * picks the first hidden balloon, and 5 seconds later that balloon slides up into place. In the
 * game scene, a left click is raycast onto the Balloon layer, and the hit's tag chooses which
 * balloon hides and which burst plays. A coin tip then shows, and 3 seconds later a ClickBall
 * message is sent.
 */
using UnityEngine;
using System.Collections;
using Assets.Script.Manager;
using Assets.Script.Network;
using System.Collections.Generic;
using Msg;

namespace Assets.Script.View.element
{
    public class Balloon : MonoBehaviour
    {
        /// <summary>
        /// Values are indexes into _balloonList, so their order must match the list built in Start.
        /// </summary>
        public enum BalloonIndex { balloon1=0, balloon2=1, balloon3=2, }
        public GameObject balloon1;
        public GameObject balloon2;
        public GameObject balloon3;

        public GameObject balloon1ani;
        public GameObject balloon2ani;
        public GameObject balloon3ani;

        private List<GameObject> _balloonList;

        private void Start()
        {
            // Paths are relative to this object; a missing child makes Find return null and the
            // .gameObject access throw.
            balloon1 = transform.Find("balloon1/balloon").gameObject;
            balloon2 = transform.Find("balloon2/balloon").gameObject;
            balloon3 = transform.Find("balloon3/balloon").gameObject;

            balloon1ani = transform.Find("balloon1/balloonani").gameObject;
            balloon2ani = transform.Find("balloon2/balloonani").gameObject;
            balloon3ani = transform.Find("balloon3/balloonani").gameObject;
            _balloonList = new List<GameObject>() { balloon1, balloon2, balloon3 };

            // Started only after _balloonList is filled, because the loop and GenBalloonAni index
            // into it.
            StartCoroutine(UpdateCheckBalloonGen());
        }

        private IEnumerator GenBalloonAni(BalloonIndex index)
        {
            yield return new WaitForSeconds(5f);

            var balloon = _balloonList[(int)index];
            // The parent holds the position and is what moves; the balloon child is only switched
            // on.
            var pos = balloon.transform.parent.localPosition;
            // For a parent at local y 10, the tween starts at y 4 and ends back at 10 two seconds
            // later.
            pos.y -= 6;

            Hashtable args = new Hashtable();
            args.Add("islocal", true);
            args.Add("easeType", iTween.EaseType.easeInOutQuad);
            args.Add("position", pos);
            args.Add("time", 2f);

            // MoveFrom puts the parent at pos and tweens it back to where it was, in local space
            // because islocal is set.
            iTween.MoveFrom(balloon.transform.parent.gameObject, args);
            balloon.SetActive(true);
        }

        // Update is called once per frame
        void Update()
        {
            UpdateTouchBalloon();
        }

        private IEnumerator UpdateCheckBalloonGen()
        {
            while (true)
            {
                // The wait comes first, so the earliest balloon appears 25 seconds after Start: 20
                // seconds here plus 5 in GenBalloonAni.
                yield return new WaitForSeconds(20f);

                if (PlayerManager.GetInstance().GetPlayUser().BallNum >= 50)
                {
                    continue;
                }

                // The break allows one spawn per round. The chosen balloon turns active 5 seconds
                // later, inside the next 20-second wait, so it is not chosen twice.
                for (int i = 0; i < 3; i++)
                {
                    var balloon = _balloonList[i];
                    if (!balloon.activeSelf)
                    {
                        StartCoroutine(GenBalloonAni((BalloonIndex)i));
                        break;
                    }
                }
            }    
        }    

        private void UpdateTouchBalloon()
        {
            if (SceneManager.GetInstance().GetCurrentScene() != SceneManager.Scene.GameScene)
            {
                return;
            }

            // GetMouseButtonDown is true only on the frame of the press, so holding the button
            // pops nothing more.
            if (Input.GetMouseButtonDown(0) && UIManager.GetInstance().CheckTouchEnable())
            {
                // Only colliders on the layer named Balloon, within 600 units, can be hit.
                int layerMask = 1 << LayerMask.NameToLayer("Balloon");
                Ray mRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit mHit;
                if (Physics.Raycast(mRay, out mHit, 600.0F, layerMask))
                {
                    AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Balloon, false, true, true, 1, "Sounds/");

                    // A hit on that layer with any other tag plays the sound only.
                    if (mHit.transform.tag == "balloon1")
                    {
                        // Invoke finds the method by its name string, so renaming Balloon1Break
                        // stops the hide without a compile error.
                        Invoke("Balloon1Break", 0.1f);
                        balloon1ani.SetActive(true);
                        balloon1ani.GetComponent<ParticleSystem>().Play();
                        TipsManager.GetInstance().GenBalloonCoinTip();
                        StartCoroutine(PlayAddCoin());
                    }
                    else if (mHit.transform.tag == "balloon2")
                    {
                        Invoke("Balloon2Break", 0.1f);
                        balloon2ani.SetActive(true);
                        balloon2ani.GetComponent<ParticleSystem>().Play();
                        TipsManager.GetInstance().GenBalloonCoinTip();
                        StartCoroutine(PlayAddCoin());
                    }
                    else if (mHit.transform.tag == "balloon3")
                    {
                        Invoke("Balloon3Break", 0.1f);
                        balloon3ani.SetActive(true);
                        balloon3ani.GetComponent<ParticleSystem>().Play();
                        TipsManager.GetInstance().GenBalloonCoinTip();
                        StartCoroutine(PlayAddCoin());
                    }
                }
            }    
        }

        private IEnumerator PlayAddCoin()
        {
            yield return new WaitForSeconds(3);
            NetworkMgr.PSend.SEND_CG_REQ_MSGID(MsgId.ID_ClickBall, false);
        }

        /// <summary>
        /// Deactivating the balloon here is what lets the spawn loop pick it again.
        /// </summary>
        private void Balloon1Break()
        {
            balloon1.SetActive(false);
        }

        private void Balloon2Break()
        {
            balloon2.SetActive(false);
        }

        private void Balloon3Break()
        {
            balloon3.SetActive(false);
        }

    }
}

/*
 * A click asks the server to set the head icon to HeadIndex, sent as a uint.
 */
using Assets.Script.Network;
using UnityEngine;

public class HeadIconBtn : MonoBehaviour
{
    public int HeadIndex;

    public void OnHeadIconClick()
    {
        NetworkMgr.PSend.SEND_CG_REQ_MODIFY_HEAD((uint)HeadIndex);
    }
}

using UnityEngine;
using Assets.Script.Manager;
/// <summary>
/// Empty MonoBehaviour; it holds no state and does nothing per frame.
/// </summary>
public class RechargePanel : MonoBehaviour {

	// Use this for initialization
  
	void Start () 
	{

	}
	// Update is called once per frame
	void Update () {
	}
	 
}

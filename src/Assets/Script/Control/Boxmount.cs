/*
 * Keeps this object at the offset from Mount that it had in Awake, reapplying that offset every
 * frame.
 */
using UnityEngine;

namespace Assets.Script.Control
{
    public class Boxmount : MonoBehaviour
    {
        public GameObject Mount;

        private Vector3 _distance;

        void Awake()
        {
            _distance = Mount.transform.position - gameObject.transform.position;
        }

	    void Update ()
	    {
	        var target = Mount.transform.position - _distance;
            gameObject.transform.position = target;
	    }
    }
}

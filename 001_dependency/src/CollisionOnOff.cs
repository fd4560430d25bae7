/*
 * When a collider enters this trigger, sets the entering object's collider isTrigger to the
 * opposite of state.
 */
using UnityEngine;

public class CollisionOnOff : MonoBehaviour {

	public bool state;

	void OnTriggerEnter(Collider trigger)
	{
		var obj = trigger.gameObject;
		if(obj) {
			obj.GetComponent<Collider>().isTrigger = !state;
		}
	}
}

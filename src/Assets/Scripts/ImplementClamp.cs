/*
 * Tracks the object whose collider touches this trigger: entering or staying sets AttachedTo, and
 * any exit sets it to null.
 */
using UnityEngine;
[System.Serializable]
public class ImplementClamp : MonoBehaviour {
	public GameObject AttachedTo;
	public virtual void OnTriggerEnter (Collider other) {
		AttachedTo = other.gameObject;

	}	//end OnTrggerEnter
	public virtual void OnTriggerStay(Collider other){
		AttachedTo = other.gameObject;
	}
	public virtual void OnTriggerExit(Collider other){
		AttachedTo = null;
	}
				
}	//end clampClass

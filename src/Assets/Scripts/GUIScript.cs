/*
 * Draws a HUD on every GUI pass showing the straddle carrier's direction and container mode, both
 * read from its DriveStraddle component.
 */
using UnityEngine;

public class GUIScript : MonoBehaviour {

	public GameObject StraddleCarrier;
	
	void Update () {
	}
	
	void OnGUI () {
		// Any gasdirection value other than 1, including zero, shows "Reverse".
		if(StraddleCarrier.GetComponent<DriveStraddle>().gasdirection == 1) {
			GUI.Label(new Rect(10,10,100,20),"Forward");
		} else {
			GUI.Label(new Rect(10,10,100,20),"Reverse");
		}
		if(StraddleCarrier.GetComponent<DriveStraddle>().PickupMode) {
			GUI.Label(new Rect(10,30,200,20),"Picking Up Containers");
		} else {
			GUI.Label(new Rect(10,30,200,20),"Dropping Containers");
		}
	}
}

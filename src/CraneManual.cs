/*
 * While the GlobalInterface on the same object reports isControlled, each frame reads the crane
 * axes and buttons and passes them, scaled, to the CraneControl cached at Start.
 */
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;
// The crane's manual input, as ReachStackerManual and StraddleManual are for their vehicles.
[System.Serializable]
public class CraneManual : MonoBehaviour {
	private CraneControl ControlScript;
	
	public virtual void Update () {
		if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isControlled")))
			HandleControls();
	}
	
	public virtual void Start () {
		ControlScript = (CraneControl)GetComponent(typeof(CraneControl));
	}
	
	public virtual void HandleControls() {
		// With an axis at 1, the gantry call gets 5, trolley and hoist get 2, and the spreader
		// shift gets 1.
		ControlScript.MoveCrane(UnityEngine.Input.GetAxis("CraneGantry") * 5);
		ControlScript.MoveCart(UnityEngine.Input.GetAxis("CraneTrolley") * 2);
		ControlScript.MoveHook(UnityEngine.Input.GetAxis("CraneHoist") * 2);
		ControlScript.ShiftHook(UnityEngine.Input.GetAxis("CraneSpreader"));
		ControlScript.Look(UnityEngine.Input.GetAxis("CraneLookUpDown"), UnityEngine.Input.GetAxis("CraneLookLeftRight"));
		if (UnityEngine.Input.GetButtonUp("Pickup"))
			ControlScript.Pickup();
		// GetButtonUp is true only on the frame of release, so one press gives one Pickup or one
		// CameraSwap.
		if (((UnityEngine.Input.GetButtonUp("Fire3")) == (true)) || ((UnityEngine.Input.GetButtonUp("Fire")) == (true)))
			ControlScript.CameraSwap();
	}
}

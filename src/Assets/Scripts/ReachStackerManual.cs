/*
 * Each frame while GlobalInterface reports isControlled, reads keys, axes and buttons and turns
 * them into steering, throttle, brake, boom and camera commands on DriveReachStacker. Keypad keys
 * and the Key axes take priority; the analog gas, steer, raise and extend axes fill in only values
 * still at zero, while the left-right axis overrides the keypad.
 */
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;
[System.Serializable]
public class ReachStackerManual : MonoBehaviour {
	private DriveReachStacker DriveScript;
	
	public virtual void Update () {
		if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isControlled")))
			HandleControls();
	}
	
	public virtual void Start () {
		// Cached once here; HandleControls calls it on every controlled frame.
		DriveScript = (DriveReachStacker)GetComponent(typeof(DriveReachStacker));
	}
	
	public virtual void HandleControls() {
		float gas = 0;
		float steer = 0;
		float boomWiden = 0;
		float boomExtend = 0;
		float boomRaise = 0;
		steer = UnityEngine.Input.GetAxis("KeyTurn") * 50;
		gas = UnityEngine.Input.GetAxis("KeyGas") * 15;
		if (UnityEngine.Input.GetKey(KeyCode.Keypad8))
			boomRaise = 2;
		if (UnityEngine.Input.GetKey(KeyCode.Keypad2))
			boomRaise = -2;
		if (UnityEngine.Input.GetKey(KeyCode.Keypad4))
			boomWiden = -1;
		if (UnityEngine.Input.GetKey(KeyCode.Keypad6))
			boomWiden = 1;
		if (UnityEngine.Input.GetKey(KeyCode.Keypad9))
			boomExtend = 1;
		if (UnityEngine.Input.GetKey(KeyCode.Keypad3))
			boomExtend = -1;
		if (((gas == 0) && !((UnityEngine.Input.GetAxis("Gas") == 0))))
			gas = 10 - (UnityEngine.Input.GetAxis("Gas") + 1) * 5;
		if (!((UnityEngine.Input.GetAxis("BrakeWheel") == 0)))
			DriveScript.SetBrake((UnityEngine.Input.GetAxis("BrakeWheel") - 1) * (-10));
		if (((steer == 0) && !((UnityEngine.Input.GetAxis("Steer") == 0))))
			steer = UnityEngine.Input.GetAxis("Steer") * 50;
		if (((boomRaise == 0) && !((UnityEngine.Input.GetAxis("ReachStackerImplementRaise") == 0))))
			boomRaise = -2 * UnityEngine.Input.GetAxis("ReachStackerImplementRaise");
		if (((boomExtend == 0) && !((UnityEngine.Input.GetAxis("ReachStackerImplementExtend") == 0))))
			boomExtend = 12 * UnityEngine.Input.GetAxis("ReachStackerImplementExtend");
		// Any left-right axis input beats the keypad: positive values pass through as they are,
		// and negative values snap to -1.
		if ((UnityEngine.Input.GetAxis("ReachStackerImplementLeftRight") > 0))
			boomWiden = 1 * UnityEngine.Input.GetAxis("ReachStackerImplementLeftRight");
		if ((UnityEngine.Input.GetAxis("ReachStackerImplementLeftRight") < 0))
			boomWiden = -1;
		if (UnityEngine.Input.GetButtonUp("ReverseToggle"))
			DriveScript.ToggleDirection();
		if (UnityEngine.Input.GetButton("Brake"))
			DriveScript.Brake();
		if (UnityEngine.Input.GetButtonUp("Brake"))
			DriveScript.ResetBrake();
		if (UnityEngine.Input.GetButtonUp("Pickup"))
			DriveScript.Pickup();
		if (((UnityEngine.Input.GetButtonUp("Fire3")) == (true)) || ((UnityEngine.Input.GetButtonUp("Fire")) == (true)))
			DriveScript.CameraSwap();
		// All five values are sent on every controlled frame, zeros included, so a released input
		// sends 0 rather than leaving the last value in place.
		DriveScript.BoomExtend(boomExtend);
		DriveScript.BoomRaise(boomRaise);
		DriveScript.BoomWiden(boomWiden);
		DriveScript.SetSteer(steer);
		DriveScript.SetGas(gas);
	}
}

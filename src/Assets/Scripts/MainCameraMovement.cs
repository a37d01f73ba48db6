/*
 * Moves this object with W, A, S and D, and turns it by mouse movement while the right mouse
 * button or either Shift is held, or at 0.09 of that rate while the "EnableHeadTracker" button is
 * held. Start stores the starting local rotation. Each turn builds the new rotation on top of that
 * stored one, so the accumulated yaw and pitch stay relative to where the object began.
 */
using UnityEngine;

[System.Serializable]
public class MainCameraMovement : MonoBehaviour {
	public float sensitivityX;
	public float sensitivityY;
	public float minimumX;
	public float maximumX;
	public float minimumY;
	public float maximumY;
	public float rotationX;
	public float rotationY;
	public Quaternion originalRotation;
	public Quaternion xQuaternion;
	public Quaternion yQuaternion;
	
	public MainCameraMovement () {
		sensitivityX = 15;
		sensitivityY = 15;
		minimumX = -360;
		maximumX = 360;
		minimumY = -60;
		maximumY = 60;
	}
	
	/// <summary>
	/// Shifts an angle by a single 360 only when it is past ±360, then clamps it to the range. For
	/// example, 370 becomes 10, and a pitch of 75 with limits of -60 and 60 becomes 60.
	/// </summary>
	public virtual float ClampAngle (float angle, float min, float max) {
		if (angle < -360)
			angle = angle + 360;
		if (angle > 360)
			angle = angle - 360;
		return Mathf.Clamp (angle, min, max);
	}
	
	public virtual void Update () {
		if (Input.GetKey ("w"))
			transform.Translate (0, 0, 0.5f);
		if (Input.GetKey ("s"))
			transform.Translate (0, 0, -0.5f);
		if (Input.GetKey ("a"))
			transform.Translate (-0.5f, 0, 0);
		if (Input.GetKey ("d"))
			transform.Translate (0.5f, 0, 0);
		
		if (Input.GetMouseButton (1) || Input.GetKey (KeyCode.RightShift) || Input.GetKey (KeyCode.LeftShift)) {
			rotationX += Input.GetAxis ("Mouse X") * sensitivityX;
			rotationY += Input.GetAxis ("Mouse Y") * sensitivityY;
			rotationX = ClampAngle (rotationX, minimumX, maximumX);
			rotationY = ClampAngle (rotationY, minimumY, maximumY);
			xQuaternion = Quaternion.AngleAxis (rotationX, Vector3.up);
			yQuaternion = Quaternion.AngleAxis (rotationY, Vector3.left);
			// Yaw about up is applied before pitch about left, so pitch follows the turned
			// heading.
			transform.localRotation = originalRotation * xQuaternion * yQuaternion;			
		}
		
		//Head tracking mode
		if(Input.GetButton ("EnableHeadTracker")) {			
			// Both blocks can run in one frame when both inputs are held. Here 15 × 0.09 gives
			// 1.35 degrees per axis unit.
			rotationX += Input.GetAxis ("Mouse X") * sensitivityX*.09f;
			rotationY += Input.GetAxis ("Mouse Y") * sensitivityY*.09f;
			rotationX = ClampAngle (rotationX, minimumX, maximumX);
			rotationY = ClampAngle (rotationY, minimumY, maximumY);
			xQuaternion = Quaternion.AngleAxis (rotationX, Vector3.up);
			yQuaternion = Quaternion.AngleAxis (rotationY, Vector3.left);
			transform.localRotation = originalRotation * xQuaternion * yQuaternion;		
		}
		
		
	}

	
	public virtual void Start () {
		originalRotation = transform.localRotation;
	}
}

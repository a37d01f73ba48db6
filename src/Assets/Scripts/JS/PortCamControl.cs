/// <summary>
/// Orbits the camera around a target with the mouse. Keypad plus and minus step the orbit radius by
/// 10, and the arrow keys pan the orbit center. Each LateUpdate builds a rotation from the stored
/// yaw and pitch and places the camera `distance` behind `center`, never below height 31. It then
/// recomputes `center` from the target and the pan offset, so the new center takes effect on the
/// next frame. Holding LeftControl freezes all of this.
/// </summary>
[System.Serializable]
public class PortCamControl : UnityEngine.MonoBehaviour {
	public UnityEngine.Transform target;
	public float distance = 120f;
	public float xSpeed = 200f;
	public float ySpeed = 150f;
	public int yMinLimit = -20;
	public int yMaxLimit = 120;
	private float x;
	private float y;
	public UnityEngine.Vector3 globOfset;
	public UnityEngine.Vector3 center;
	public UnityEngine.Vector3 camRel;
	public void Start() {
		UnityEngine.Vector3 angles = this.transform.eulerAngles;
		this.x = angles.y;
		this.y = angles.x;
		// Resetting the pan offset makes the first center the target position itself.
		this.globOfset.x = this.globOfset.y = this.globOfset.z = 0;
		if (this.rigidbody) {
			this.rigidbody.freezeRotation = true;
		}
	}
	public void LateUpdate() {
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftControl)) {
			return;
		}
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.KeypadPlus)) {
			this.distance = this.distance - 10f;
		} else if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.KeypadMinus)) {
			this.distance = this.distance + 10f;
		}
		if (this.target) {
			// Mouse deltas are scaled by speed and 0.03; for example, Mouse X of 1 with xSpeed 200
			// adds 6 degrees of yaw.
			this.x = this.x + (UnityEngine.Input.GetAxis("Mouse X") * this.xSpeed * 0.03f);
			this.y = this.y - (UnityEngine.Input.GetAxis("Mouse Y") * this.ySpeed * 0.03f);
			// Only pitch is clamped, so yaw can grow without bound.
			this.y = PortCamControl.ClampAngle(this.y, this.yMinLimit, this.yMaxLimit);
			UnityEngine.Quaternion rotation = UnityEngine.Quaternion.Euler(this.y, this.x, 0f);
			UnityEngine.Vector3 position = rotation * new UnityEngine.Vector3(0f, 0f, -this.distance) + this.center;
			if (position.y < 31) {
				position.y = 31;
			}
			this.transform.rotation = rotation;
			this.transform.position = position;
			if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftArrow)) {
				this.globOfset.x = this.globOfset.x + 3;
			}
			if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightArrow)) {
				this.globOfset.x = this.globOfset.x - 3;
			}
			if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.UpArrow)) {
				this.globOfset.z = this.globOfset.z - 1;
			}
			if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.DownArrow)) {
				this.globOfset.z = this.globOfset.z + 1;
			}
			// TransformDirection uses the rotation set above, so arrow panning moves relative to
			// the current view.
			this.center = this.target.position - this.transform.TransformDirection(this.globOfset);
		}
	}
	/// <summary>
	/// Wraps by 360 once, and only beyond ±360, then clamps; for example, 130 with limits -20..120
	/// gives 120.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max) {
		if (angle < -360) {
			angle = angle + 360;
		}
		if (angle > 360) {
			angle = angle - 360;
		}
		return UnityEngine.Mathf.Clamp(angle, min, max);
	}
}

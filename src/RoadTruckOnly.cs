/*
 * Drives physics vehicles built from Unity WheelColliders, shows their state in an on-screen
 * panel, and spawns randomly stacked container prefabs. DriveRoadTruck and DriveVehicle each keep
 * a controls record (gas, steer, brake and direction). Input or the helper methods fill that
 * record, and FixedUpdate turns it into wheel torques, steer angles and spinning wheel meshes,
 * copying the values into Globals every physics step. FP_GuiCode reads those Globals in OnGUI to
 * print throttle, brake, steer and direction, and lets on-screen buttons aim its camera.
 * DriveRoadTruck and FP_GuiCode poll a GlobalInterface component every frame for their camera and
 * control flags, while FillContainer lays out containers on a row, column and layer grid.
 */
using System;
using UnityEngine;

[Serializable]
public class DriveRoadTruck : MonoBehaviour {

	
	public bool useJoystick;
	public RoadTruckControls controls;
	public RoadTruckWheelColliders colliders;
	public RoadTruckWheelTransforms wheels;
	
	private bool isCameraActive;
	public bool isControlled; 
	
	public int cameramode;
	public GameObject Cam_Main;
	public GameObject Cam_Rear;
	public GameObject Cam_TopDown;
	bool mainCamFar;

	public GameObject theTrailer;
    public float trailerOffset;

	// PID variables
	float s_velPrevError;
	float s_velIntegral;
	
	Quaternion DefaultCameraRotation;

    public bool PickupMode = true;
    int targIdx = 0;
    object cube;
    int gasdirection = 1;


    public virtual void Start() {
		controls.gas = 0;
		controls.steer = 0;
		controls.brake = 0;
		controls.direction = 1;
		
		// Lowers the centre of mass by 1.35 and moves it 1.4 back along local z; OnDrawGizmos
		// draws a small sphere at this point so it can be checked in the editor.
		rigidbody.centerOfMass = rigidbody.centerOfMass + new Vector3(0, -1.35f, -1.4f);

		useJoystick = true;
		mainCamFar = false;

		// set the trailer attributes
		Vector3 TrailerPos = new Vector3();
		// The trailer is spawned trailerOffset units along the truck's local forward axis
		// (negative values put it behind) with the truck's rotation; the instance is kept only in
		// a local variable.
		TrailerPos = transform.TransformPoint (new Vector3 (0, 0, trailerOffset));
		System.Object control = Instantiate(theTrailer, TrailerPos, transform.rotation);

        // Update overwrites isControlled every frame from GlobalInterface, so this value only
        // holds until the first Update.
        isControlled = true;
	}
	
	public virtual void OnDrawGizmos() {
		
		Gizmos.DrawSphere(
			transform.TransformPoint(rigidbody.centerOfMass),
			0.1f);
	}

	// Pure Pursuit control. Input: waypoint as target. Ouput: desired steering angle.
	public virtual float SteerControl(Vector3 targ) {
		
		
		Vector3 curVel = new Vector3();
		Vector3 curPos = new Vector3(); 
		float distToTarg;
		float L = 0.8f; // Truck wheelbase
		float steerAngle;
		float c;
		float alpha; // In-between variable to get a steering angle
		// Both points are flattened to y = 0 so only the horizontal heading error counts. Example:
		// a target 30 degrees right of forward gives angle2 = 30 and a return of 0.8 * 30 = 24; at
		// 90 degrees the 72 is clamped to 35.
		targ.y = 0;
		curPos = transform.position;
		curPos.y = 0;
		curVel = targ - curPos;
				
		distToTarg = curVel.magnitude;
		
		curVel.Normalize();
		// Clamping the dot product keeps Acos inside its domain when rounding pushes it slightly
		// past ±1. If the target coincides with the position, Normalize leaves a zero vector, the
		// dot is 0, the angle is 90 and the result is -35.
		alpha = Mathf.Clamp(Vector3.Dot(curVel, transform.forward),-1,1);
		
		// Acos yields radians; dividing by PI/180 converts to degrees, between 0 and 180 and
		// without a sign.
		float angle2 = Mathf.Acos(alpha)/(Mathf.PI/180);
		c = angle2;
		
		// The cross product's y is positive when the target lies to the right of forward in
		// Unity's left-handed axes, giving a positive (rightward) steer angle; otherwise the angle
		// is negated.
		if (Vector3.Cross(transform.forward, curVel).y > 0) { steerAngle = L * angle2; }
		else { steerAngle = -L * angle2; }

		return Mathf.Clamp (steerAngle, -35.0f, 35.0f);
		
	
	}
	
	// PID control for throttle input
	public virtual float ThrottleControl(float tvel) {
		
		float Kpv = 7.0f;
		float Kiv = 1.0f;
		float Kdv = 2.0f;
		
		// PID for throttle
		float velErr;
		float velDer;
		float gas;
		
		// The error compares target speed with the speed magnitude, so direction of travel is
		// ignored. s_velIntegral and s_velPrevError persist between calls and each call advances
		// them by one fixed step. Example with fixedDeltaTime 0.02, target 10, speed 8, previous
		// error 2, integral 0: 7*2 + 1*0.04 + 2*0 = 14.04. On a first call the previous error is
		// 0, so the derivative is 100, adds 200 and the result clamps to 25.
		velErr = tvel - rigidbody.velocity.magnitude;
		s_velIntegral = s_velIntegral + velErr*Time.fixedDeltaTime;
		velDer = (velErr - s_velPrevError)/Time.fixedDeltaTime;
		gas = (Kpv*velErr + Kiv*s_velIntegral + Kdv*velDer); // Throttle
		
		s_velPrevError = velErr;
		
		return Mathf.Clamp(gas, -25, 25);
	}
	
	public virtual void FixedUpdate() {
		
		float trot;

        // Globals receives the controls as they stand at the start of the step; FP_GuiCode
        // displays these values.
        Globals.g_Throttle = controls.gas;
		Globals.g_Brake = controls.brake;
		Globals.g_Steer = controls.steer;
		Globals.g_Direction = controls.direction;

		if (controls.brake < 0) controls.brake = 0;

		Vector3 localVelocity = transform.InverseTransformDirection(rigidbody.velocity); 

		// Motor torque is zeroed on all four wheels first, so releasing the gas leaves no torque
		// from the previous step.
		colliders.rearRightColl.motorTorque = colliders.rearLeftColl.motorTorque = colliders.frontRightColl.motorTorque = colliders.frontLeftColl.motorTorque = 0;
        // Torque applies only outside a ±0.1 dead band, with the front wheels getting the gas
        // divided by 3.5: gas 30 gives 30 on each rear wheel and about 8.57 on each front.
        // Negative gas from reverse gives negative torque.
        if (controls.gas > 0.1f || controls.gas < -0.1f) { //If throttle control and pedal is pressed

			colliders.rearRightColl.motorTorque = controls.gas;
			colliders.rearLeftColl.motorTorque = controls.gas;
			colliders.frontRightColl.motorTorque = controls.gas/3.5f;
			colliders.frontLeftColl.motorTorque = controls.gas/3.5f;
        }
		else if(rigidbody.velocity.magnitude < 0.05f) { // Comes to complete stop.
			// With no gas and speed under 0.05, velocity and spin are zeroed outright so the truck
			// settles instead of creeping.
			rigidbody.velocity = new Vector3(0, 0, 0);
			rigidbody.angularVelocity = new Vector3(0, 0, 0);
			
		}
		
		// Brake torque acts on the rear wheels only.
		colliders.rearRightColl.brakeTorque = controls.brake;
		colliders.rearLeftColl.brakeTorque = controls.brake;

		float steerControlAngle;
		// Steering is clamped again to ±25 here, separately from the ±24 limit used by SetSteer
		// and HandleControls.
		steerControlAngle = Mathf.Clamp(controls.steer, -25, 25);
		
         colliders.frontRightColl.steerAngle = steerControlAngle;
		colliders.frontLeftColl.steerAngle = steerControlAngle;
		
		// Draw wheel rotation
		trot = Time.fixedDeltaTime * 360 / 60; // rpm to degrees per step conversion
		
		// trot is fixedDeltaTime * 6: rpm times 360/60 gives degrees per second, and multiplying
		// by the step gives degrees per step, so 100 rpm at 0.02 s turns a mesh 12 degrees.
		float angl = steerControlAngle;
		// Only the local y angle of the steer pivot is replaced and x and z are kept; spin is
		// applied separately to the _rot transforms.
		wheels.frontRightWheel_steer.localEulerAngles = new Vector3(wheels.frontRightWheel_steer.localEulerAngles.x, angl, wheels.frontRightWheel_steer.localEulerAngles.z);
	    wheels.frontRightWheel_rot.transform.Rotate(trot*colliders.frontRightColl.rpm, 0, 0);
		wheels.frontLeftWheel_rot.transform.Rotate(trot*colliders.frontLeftColl.rpm, 0, 0);
				
		angl = steerControlAngle;
		wheels.frontLeftWheel_steer.localEulerAngles = new Vector3(wheels.frontLeftWheel_steer.localEulerAngles.x, angl, wheels.frontLeftWheel_steer.localEulerAngles.z);
	  	// The single rear transform spins by the rear-right collider's rpm alone.
	  	wheels.rear.transform.Rotate(trot*colliders.rearRightColl.rpm, 0, 0);
		
	}

    public virtual void Update()
    {
        // Both flags are read by name from the GlobalInterface component through the UnityScript
        // runtime each frame, replacing whatever Start set; HandleControls runs only while
        // isControlled is true.
        isCameraActive = (bool)UnityScript.Lang.UnityRuntimeServices.GetProperty(this.GetComponent(typeof(GlobalInterface)), "isCameraActive");
        isControlled = (bool)UnityScript.Lang.UnityRuntimeServices.GetProperty(this.GetComponent(typeof(GlobalInterface)), "isControlled");
        if (isControlled) HandleControls();
    }

    public virtual void Brake() { 
        // Brake ramps up at 40 per second while held and caps at 100, reached after 2.5 seconds;
        // ResetBrake drops it to 0 when the button is released.
        controls.brake += 40 * Time.deltaTime;
        if (controls.brake > 100) controls.brake = 100;
    }
    public virtual void ResetBrake() {
        controls.brake = 0;
    }
    public virtual void SetSteer(float newsteer) {
        if (newsteer > 24) newsteer = 24;
        if (newsteer < -24) newsteer = -24;
        controls.steer = newsteer;
    }
    public virtual void SetGas(float newgas) {
        if (newgas > 30) newgas = 30;
        if (newgas < 0) newgas = 0;
        // The value is clamped to 0..30 and then multiplied by direction, so reverse (direction
        // -1) produces negative gas and negative motor torque.
        controls.gas = newgas * controls.direction;
    }

    public virtual void HandleControls()
    {

        bool forward = true;
        print("HandleControls");
        if (Input.GetButton("Brake")) Brake();
		if (Input.GetButtonUp("Brake")) ResetBrake();
		if (Input.GetButtonUp("Fire3")) { //Toggle Camera Distance with shift.
			// The far and near branches are exact inverses (y ±7, z ∓23, pitch ±15), so each
			// release of Fire3 alternates the main camera between two poses.
			if (mainCamFar) {
				Cam_Main.transform.localPosition = new Vector3(Cam_Main.transform.localPosition.x, Cam_Main.transform.localPosition.y - 7, Cam_Main.transform.localPosition.z);	
				Cam_Main.transform.localPosition = new Vector3(Cam_Main.transform.localPosition.x, Cam_Main.transform.localPosition.y, Cam_Main.transform.localPosition.z + 23);
				Cam_Main.transform.localEulerAngles = new Vector3(Cam_Main.transform.localEulerAngles.x - 15, Cam_Main.transform.localEulerAngles.y, Cam_Main.transform.localEulerAngles.z);
			} else {
				Cam_Main.transform.localPosition = new Vector3(Cam_Main.transform.localPosition.x, Cam_Main.transform.localPosition.y + 7, Cam_Main.transform.localPosition.z);	
				Cam_Main.transform.localPosition = new Vector3(Cam_Main.transform.localPosition.x, Cam_Main.transform.localPosition.y, Cam_Main.transform.localPosition.z - 23);
				Cam_Main.transform.localEulerAngles = new Vector3(Cam_Main.transform.localEulerAngles.x + 15, Cam_Main.transform.localEulerAngles.y, Cam_Main.transform.localEulerAngles.z);
			}
			mainCamFar = !mainCamFar;
		} 

		print ("SetGas " + Input.GetAxis("Gas"));
		// The Gas axis is mapped inversely: -1 gives 30, 0 gives 15 and 1 gives 0, before SetGas
		// applies the direction.
		SetGas(30 * (1f - (Input.GetAxis("Gas")+1)*0.5f));
		// Steer bypasses SetSteer but stays within ±24 because the axis ranges from -1 to 1.
		controls.steer = Input.GetAxis("Steer") * 24;
        // forward is always true, so the direction flips once, on the frame the ReverseToggle
        // button is released.
        if (Input.GetButtonUp("ReverseToggle") == forward) { controls.direction = controls.direction * -1; }
    }
    public virtual void ManageCameras()
    {
    // All three cameras are switched together from the polled isCameraActive flag.
    if(!isCameraActive) {
        Cam_Main.active = false;
        Cam_Rear.active = false;
        Cam_TopDown.active = false;
        }
    else
        {
        Cam_Main.active = true;
        Cam_Rear.active = true;
        Cam_TopDown.active = true;
        }
    }
    public virtual void Main() {
    }
}


[Serializable]
public class VehicleWheelColliders {
	public WheelCollider frontRightColl;
	public WheelCollider frontLeftColl;
	public WheelCollider rearRightColl;
	public WheelCollider rearLeftColl;
}

[Serializable]
public class VehicleWheelTransforms{
	public Transform frontRightWheel_steer;
	public Transform frontRightWheel_rot;
	public Transform frontLeftWheel_steer;
	public Transform frontLeftWheel_rot;
	public Transform rear;
}


[Serializable]
public class VehicleControls {
	public float gas;
	public float steer;
	public float brake;
	public int direction;
}

[Serializable]
public class VehicleCmd {
	public float targVel;
	public Vector3 targPos;
}


[Serializable]
public class DriveVehicle : MonoBehaviour {
	
	
	public bool useJoystick;
	public VehicleCmd guidance;
	public VehicleControls controls;
	public VehicleWheelColliders colliders;
	public VehicleWheelTransforms wheels;	
	
	private bool isCameraActive;
	public bool isControlled; 


	// PID variables
	float s_velPrevError;
	float s_velIntegral;
	
	Quaternion DefaultCameraRotation;
	
	
	int gasdirection = 1;

	
// Driving functions
		
	public virtual void Start() {
		controls.gas = 0;
		controls.steer = 0;
		controls.brake = 0;
		controls.direction = 1;
		// This vehicle only lowers its centre of mass by 0.55, with no fore-aft shift.
		rigidbody.centerOfMass = rigidbody.centerOfMass + new Vector3(0, -0.55f, 0);
		
		guidance.targVel = 0;
		guidance.targPos = new Vector3(0,0,0);
		
		useJoystick = true;
		
        bool isSinglePlayer = false;

		isControlled = true;
    }
	
	public virtual void OnDrawGizmos() {
		
		Gizmos.DrawSphere(
			transform.TransformPoint(rigidbody.centerOfMass),
			0.1f);
	}

	// Pure Pursuit control. Input: waypoint as target. Ouput: desired steering angle.
	public virtual float SteerControl(Vector3 targ) {
		
		
		Vector3 curVel = new Vector3();
		Vector3 curPos = new Vector3(); 
		float distToTarg;
		float L = 0.8f; // Truck wheelbase
		float steerAngle;
		float c;
		float alpha; // In-between variable to get a steering angle
		targ.y = 0;
		curPos = transform.position;
		curPos.y = 0;
		curVel = targ - curPos;
				
		distToTarg = curVel.magnitude;
		
		curVel.Normalize();
		alpha = Mathf.Clamp(Vector3.Dot(curVel, transform.forward),-1,1);
		
		float angle2 = Mathf.Acos(alpha)/(Mathf.PI/180);
		c = angle2;
		
		if (Vector3.Cross(transform.forward, curVel).y > 0) { steerAngle = L * angle2; }
		else { steerAngle = -L * angle2; }

		return Mathf.Clamp (steerAngle, -35.0f, 35.0f);
		
	
	}
	
	// PID control for throttle input
	public virtual float ThrottleControl(float tvel) {
		
		float Kpv = 7.0f;
		float Kiv = 1.0f;
		float Kdv = 2.0f;
		
		// PID for throttle
		float velErr;
		float velDer;
		float gas;
		
		velErr = tvel - rigidbody.velocity.magnitude;
		s_velIntegral = s_velIntegral + velErr*Time.fixedDeltaTime;
		velDer = (velErr - s_velPrevError)/Time.fixedDeltaTime;
		gas = (Kpv*velErr + Kiv*s_velIntegral + Kdv*velDer); // Throttle
		
		s_velPrevError = velErr;
		
		return Mathf.Clamp(gas, -25, 25);
	}
	
	public virtual void Brake() { 
		// This variant ramps the brake at 20 per second up to a cap of 30, reached after 1.5
		// seconds.
		controls.brake += 20 * Time.deltaTime;
		if (controls.brake > 30) controls.brake = 30;
	}
	public virtual void ResetBrake() {
		controls.brake = 0;
	}
	public virtual void SetSteer(float newsteer) {
		if (newsteer > 24) newsteer = 24;
		if (newsteer < -24) newsteer = -24;
		controls.steer = newsteer;
	}
	public virtual void SetGas(float newgas) {
		if (newgas > 30) newgas = 30;
		if (newgas < 0) newgas = 0;
		// Unlike the truck's SetGas, direction is not applied, so gas set here stays between 0 and
		// 30 whatever direction holds.
		controls.gas = newgas;
	}
	public virtual void FixedUpdate() {
		
		float trot;
		
		Globals.g_Throttle = controls.gas;
		Globals.g_Brake = controls.brake;
		Globals.g_Steer = controls.steer;
		Globals.g_Direction = controls.direction;
		if (controls.brake < 0) {
			controls.brake = 0;
		}

		Vector3 localVelocity = transform.InverseTransformDirection(rigidbody.velocity); // local velocity

		// Torque is written every step with no dead band and no stop snapping; the front wheels
		// get gas / 3.5, as on the truck.
		colliders.rearRightColl.motorTorque = controls.gas;
		colliders.rearLeftColl.motorTorque = controls.gas;
		colliders.frontRightColl.motorTorque = controls.gas/3.5f;
		colliders.frontLeftColl.motorTorque = controls.gas/3.5f;
		
		colliders.rearRightColl.brakeTorque = controls.brake;
		colliders.rearLeftColl.brakeTorque = controls.brake;
		

		float steerControlAngle;
		steerControlAngle = Mathf.Clamp(controls.steer, -25, 25);
		
		colliders.frontRightColl.steerAngle = steerControlAngle;
		colliders.frontLeftColl.steerAngle = steerControlAngle;
		
		// Draw wheel rotation
		trot = Time.fixedDeltaTime * 360 / 60; // rpm to degrees per step conversion
		
		
		float angl = steerControlAngle; // Max steering angle is 25 degrees.
		wheels.frontRightWheel_steer.localEulerAngles = new Vector3(wheels.frontRightWheel_steer.localEulerAngles.x, angl, wheels.frontRightWheel_steer.localEulerAngles.z);
		wheels.frontRightWheel_rot.transform.Rotate(trot*colliders.frontRightColl.rpm, 0, 0);
		wheels.frontLeftWheel_rot.transform.Rotate(trot*colliders.frontLeftColl.rpm, 0, 0);
		
		angl = steerControlAngle; // Max steering angle is 25 degrees.
		wheels.frontLeftWheel_steer.localEulerAngles = new Vector3(wheels.frontLeftWheel_steer.localEulerAngles.x, angl, wheels.frontLeftWheel_steer.localEulerAngles.z);
		wheels.rear.transform.Rotate(trot*colliders.rearRightColl.rpm, 0, 0);
		
	}
	
    public virtual void Update() {
		
	}

    public virtual void Main() {
	}

}

[Serializable]
public class FP_GuiCode : MonoBehaviour {

    public float pitch;
    public float yaw;

    public bool isCameraActive;
    public bool isControlled;
    public GameObject Cam_Main;

    public virtual void Start()
    {
        pitch = 0;
        yaw = 0;

        isCameraActive = false;
        isControlled = false;
    }

    public virtual void Update()
    {
        // This is the same per-frame poll of GlobalInterface as the truck's; OnGUI draws nothing
        // until isCameraActive is true.
        isCameraActive = (bool)UnityScript.Lang.UnityRuntimeServices.GetProperty(this.GetComponent(typeof(GlobalInterface)), "isCameraActive");
        isControlled = (bool)UnityScript.Lang.UnityRuntimeServices.GetProperty(this.GetComponent(typeof(GlobalInterface)), "isControlled");
    }

    public virtual void OnGUI()
    {
        if (!isCameraActive) return;

        string gButtonLabel = "Hello";
        int W = 0;
        int H = 0;
        int i = 0;
        int j = 0;
        string c;


        W = 200;
        // The panels occupy the bottom 15% of the screen. Example with height 800: H = 116, and
        // rows sit at i*H/5 + 1 with integer division, so row 1 starts at y 24 and each row is 21
        // high.
        H = (int)(Screen.height * 0.15f - 4);
        GUI.BeginGroup(new Rect(Screen.width * 0.01f + 2, Screen.height * 0.85f - 6, W, H));
        GUI.Box(new Rect(0, 0, W, H), "Controls");

        j = 5; i = 1; // 10% the latter is the button number (starting from the top as 0)
        GUI.BeginGroup(new Rect(1, i * (H) / j + 1, W / 2, H / j - 2));
        GUI.Label(new Rect(1, 1, 50, 20), "Throttle: ");
        GUI.Label(new Rect(51, 1, 80, 20), Globals.g_Throttle.ToString(" #0.00"));
        GUI.EndGroup();

        i = 2;
        GUI.BeginGroup(new Rect(1, i * (H) / j + 1, W / 2, H / j - 2));
        GUI.Label(new Rect(1, 1, 50, 20), "Brake: ");
        GUI.Label(new Rect(51, 1, 80, 20), Globals.g_Brake.ToString(" #0.00"));
        GUI.EndGroup();

        i = 3;
        GUI.BeginGroup(new Rect(1, i * (H) / j + 1, W / 2, H / j - 2));
        GUI.Label(new Rect(1, 1, 50, 20), "Steer: ");
        GUI.Label(new Rect(51, 1, 80, 20), Globals.g_Steer.ToString(" #0.00"));
        GUI.EndGroup();

        // The direction label sits in the right half of row 1 and is chosen from the sign of
        // Globals.g_Direction.
        if (Globals.g_Direction > 0) GUI.Label(new Rect(W / 2, (H) / j + 1, 100, 20), "Forward");
        else GUI.Label(new Rect(W / 2, (H) / j + 1, 100, 20), "Reverse");
        GUI.EndGroup();

        // Indicators:
        W = 300;
        GUI.BeginGroup(new Rect(230, Screen.height * 0.85f - 6, W, H));
        GUI.Box(new Rect(0, 0, W, H), "Status");

        // weightOn is the implement height divided by 2.4. The slider shows 6 - weightOn within
        // 1..6, and its returned value is discarded, so it only displays. Example: height 2.4
        // gives 1.0 and a slider value of 5.
        float weightOn = Globals.g_ImplHeight / 2.4f;
        GUI.BeginGroup(new Rect(W - 70, 20, 70, H));
        GUI.Label(new Rect(1, 1, 30, 25), Globals.g_ImplHeight.ToString("#0.0") + "");
        GUI.Label(new Rect(1, 20, 30, 25), weightOn.ToString("#0.0") + "");
        GUI.VerticalSlider(new Rect(21, 1, 15, H), 6 - weightOn, 1, 6);
        GUI.EndGroup();
        GUI.EndGroup();

        // Camera section
        W = 150;
        GUI.BeginGroup(new Rect(550, Screen.height * 0.85f - 6, W, H));
        GUI.Box(new Rect(0, 0, W, H), "View");
        GUI.BeginGroup(new Rect(10, 25, W, H - 25));

        bool repeat = false;
        // RepeatButton returns true on each OnGUI pass while held, so pitch and yaw change by 0.25
        // degrees per pass; Cent zeroes both and resets the camera's world angles.
        if (GUI.RepeatButton(new Rect(40, 0, 40, 40), "Up")) { pitch -= 0.25f; repeat = true; }
        if (GUI.RepeatButton(new Rect(40, 40, 40, 40), "Cent")) { pitch = 0; yaw = 0; Cam_Main.transform.eulerAngles = new Vector3(0, 0, 0); repeat = true; }
        if (GUI.RepeatButton(new Rect(00, 40, 40, 40), "Left")) { yaw -= 0.25f; repeat = true; }
        if (GUI.RepeatButton(new Rect(40, 80, 40, 40), "Down")) { pitch += 0.25f; repeat = true; }
        if (GUI.RepeatButton(new Rect(80, 40, 40, 40), "Right")) { yaw += 0.25f; repeat = true; }
        // Back, [FL] and [FR] set yaw to fixed headings (179.9, -45, 45) and keep the current
        // pitch.
        if (GUI.Button(new Rect(80, 80, 40, 40), "Back")) yaw = 179.9f;
        if (GUI.Button(new Rect(00, 0, 40, 40), "[FL]")) yaw = -45;
        if (GUI.Button(new Rect(80, 0, 40, 40), "[FR]")) yaw = 45;

        GUI.EndGroup();

     
        GUI.EndGroup();

        Quaternion RotationValue = Quaternion.Euler(pitch, yaw, 0);

        Cam_Main.transform.eulerAngles = new Vector3(0, 0, 0);
        Cam_Main.transform.Rotate(pitch, yaw, 0);
        // The final localRotation assignment overrides the two lines before it, so the camera ends
        // at Euler(pitch, yaw, 0) relative to its parent.
        Cam_Main.transform.localRotation = RotationValue;
    }

    public virtual void Main() { }
}

[Serializable]
public class FillContainer : MonoBehaviour {

	public Transform contPreFab1;
    public Transform contPreFab2;
    public Transform contPreFab3;
    public Transform contPreFab4;
    public Transform contPreFab5;
    public GameObject go;
    public int numContainers;

    //	** [ROW][COLUMN][LAYER] NOT (0,0,0)

    public virtual Vector3 ContainerPosition(int r, int c, int l)
    {
        Vector3 pt = new Vector3();

        pt.x = 0;
        pt.y = 0;
        pt.z = 0;

        // Indices are 1-based, and any rejected combination returns the zero vector. Rows and
        // layers must be 1..6, columns at least 1, row 1 at most 12 columns and rows 3 to 6 at
        // most 13, while rows 1 and 2 take at most 3 layers.
        if (r < 1 || r > 6) return pt;
        if ((c < 1 || (c > 12 && r == 1)) || (c > 13 && r > 2)) return pt; //Adjusted 1/30/2014
        if (l < 1 || l > 6) return pt;
        if (((r == 1 || r == 2) && l > 3))
        {
            return pt;
        }
        else
        {
            // Rows step 13 units down z from 46.3 (row 6 sits at -18.7). Columns step 2.6 in x
            // from -14.6 in row 1 or -16.25 elsewhere, and layers step 2.6 in y from 9.5 in rows 1
            // and 2 or 1.9 otherwise. Example: r=3, c=2, l=2 gives (-13.65, 4.5, 20.3).
            pt.z = 46.3f - (r - 1) * 13; //Distance from pallet shape to 20ft warehouse trailer, measured 1/30/2014
            if (r == 1)
            {
                pt.x = -14.6f + (c - 1) * 2.6f; //13 container can't fit in 12 slots.
            }
            else
            {
                pt.x = -16.25f + (c - 1) * 2.6f;
            }
            if (r == 1 || r == 2) pt.y = 9.5f + (l - 1) * 2.6f;
            else pt.y = 1.9f + (l - 1) * 2.6f;
            return pt;
        }
    }

	public virtual void Fill() {
        int nc = 0;
		int r = 0;
		int c = 0;
		int l = 0;
		int nCols = 0;
		
		int i = 0;
		
		Vector3 h;
		
		int p = 0;
		Vector3 pv = new Vector3();
		// Row 1 has 12 columns and the others 13, matching the column limits in ContainerPosition.
		for (r = 1;r <= 6;r++){
			
			if (r == 1) {
				nCols = 12;
			}
			else {
				nCols = 13;
			}
			for (c = 1;c <= nCols; c++){
				
				// Each column gets a random stack height p. When more than 500 containers are
				// requested, stacks under 3 are raised to 5, and rows 1 and 2 are capped at 3
				// layers.
				p = (int)(UnityEngine.Random.value * 6);
				if(numContainers > 500 && p < 3)
					p = 5;
				if (r < 3 && p > 3)
					p = 3;
				for (l = 1; l <= p; l ++){
					
					pv = ContainerPosition(r,c,l);
					h = transform.TransformPoint(pv); 
					
					// i picks the prefab: 1 to 4 map to contPreFab1 to contPreFab4, and any other
					// value to contPreFab5. Each instance takes this object's rotation and is
					// parented under go.
					i = (int)(UnityEngine.Random.value * 5);
					if (i == 1) { 		Transform o = (Transform)Instantiate(contPreFab1, h, transform.rotation); o.parent = go.transform; }
					else if (i == 2) {	Transform o = (Transform)Instantiate(contPreFab2, h, transform.rotation); o.parent = go.transform; }
					else if (i == 3) {	Transform o = (Transform)Instantiate(contPreFab3, h, transform.rotation); o.parent = go.transform; }
					else if (i == 4) {	Transform o = (Transform)Instantiate(contPreFab4, h, transform.rotation); o.parent = go.transform; }
					else {				Transform o = (Transform)Instantiate(contPreFab5, h, transform.rotation); o.parent = go.transform; }

					nc = nc +1;
					// The count is checked after each placement, so one container is still placed
					// when numContainers is 0 or less, provided the first stack is not empty.
					// Setting l, c and r to their last values makes each loop's increment end all
					// three loops.
					if(nc >= numContainers) {
						l = p;
						c = nCols;
						r = 6;
					}
				}
			}
		}
		
        // CombineChildren is added by name once every container has been parented under go.
        go.AddComponent("CombineChildren");
	}

    public virtual void Start() { }

    public virtual void Main() { }

}

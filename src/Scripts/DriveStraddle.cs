/*
 * Drives a straddle carrier built from wheel colliders, a vertically moving implement and four
 * clamps that hold a container. Each frame, Update reads the camera, control and selection flags
 * from the GlobalInterface component by property name, switches the cameras and calls the
 * overridable control and selection hooks. FixedUpdate turns the shared controls values (gas,
 * steer, brake) into wheel torques and steering angles. The public setters only write those
 * control values, so they take effect at the next physics step. A container is picked up by making
 * its Rigidbody kinematic and parenting it under the implement; dropping it undoes both.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DriveStraddle : MonoBehaviour
{
    /// <summary>
    /// Target velocity and position, zeroed in Start.
    /// </summary>
    public StraddleCommand guidance;

    public StraddleControls controls;

    public WheelColliders colliders;

    public WheelTransforms wheels;

    /// <summary>
    /// PID memory kept between ThrottleControl calls, so the integral keeps accumulating from one
    /// call to the next.
    /// </summary>
    private float s_velPrevError;

    private float s_velIntegral;

    /// <summary>
    /// Angle error in degrees from the latest SteerControl call.
    /// </summary>
    public float dbg_angErr;

    private Quaternion DefaultCameraRotation;

    public GameObject CabinCamera;

    public GameObject ImplementCamera;

    public GameObject OutsideCamera;

    public bool ClampPosition;

    public bool PickupMode = true;

    private bool isCameraActive;

    private bool isControlled;

    private bool isSelected;

    public Transform Implement;

    public float ImplementPos;

    public Collider FrontLeftClamp;

    public Collider FrontRightClamp;

    public Collider BackLeftClamp;

    public Collider BackRightClamp;

    private Vector3 PosDif;

    private Quaternion RotationDif;

    private int targIdx;

    private object cube;

    /// <summary>
    /// Sign applied by SetGas: +1 drives forward and -1 reverses; the constructor starts it at 1.
    /// </summary>
    public int gasdirection;

    public GameObject CarriedContainer;

    private bool CameraMode;

    public DriveStraddle()
    {
        gasdirection = 1;
    }

    public virtual void Start()
    {
        controls.gas = 0;
        controls.steer = 0;
        controls.brake = 0;
        guidance.targVel = 0;
        guidance.targPos = new Vector3(0, 0, 0);
        isControlled = false;
        isSelected = false;
        // Lowers the Rigidbody's centre of mass by 8 units on its local y; OnDrawGizmos marks the
        // result.
        Vector3 centerOfMass = GetComponent<Rigidbody>().centerOfMass;
        centerOfMass.y -= 8;
        GetComponent<Rigidbody>().centerOfMass = centerOfMass;
        RuntimeServices.SetProperty(GetComponent(typeof(GlobalInterface)), "VehicleType", "Straddle");
    }

    /// <summary>
    /// Proportional steering toward a point on the ground plane; both points have y removed so
    /// height differences do not affect the angle. A target 90° to the right gives dot 0 and an
    /// error of 90 degrees. That is 0.8 × 90 = 72, clamped to +35; the same target on the left
    /// gives -35.
    /// </summary>
    public virtual float SteerControl(Vector3 targ)
    {
        Vector3 toTarget;
        Vector3 v1;
        float dist;
        float kP = 0.8f;
        float angle;
        float dot;
        targ.y = 0;
        v1 = transform.position;
        v1.y = 0;
        toTarget = targ - v1;
        dist = toTarget.magnitude;
        toTarget.Normalize();
        // Clamping keeps rounding error from pushing Acos outside its [-1, 1] domain, where it
        // would return NaN.
        dot = Mathf.Clamp(Vector3.Dot(toTarget, transform.forward), -1.0f, 1.0f);
        float angleError = Mathf.Acos(dot) / Mathf.Deg2Rad;
        dbg_angErr = angleError;
        // A positive cross-product y means the target lies to the right, so the angle is positive.
        if (!(Vector3.Cross(transform.forward, toTarget).y <= 0))
            angle = kP * angleError;
        else
            angle = (-kP) * angleError;
        return Mathf.Clamp(angle, -35f, 35f);
    }

    /// <summary>
    /// PID controller on speed, using fixedDeltaTime, so each call counts as one physics step.
    /// Speed is the unsigned velocity magnitude. With target 5, speed 3, no earlier error and step
    /// 0.02, it gives 7×2 + 1×0.04 + 2×100 = 214.04, clamped to 25.
    /// </summary>
    public virtual float ThrottleControl(float tvel)
    {
        float kP = 7;
        float kI = 1;
        float kD = 2;
        float error;
        float thr;
        float velDeriv;
        error = tvel - GetComponent<Rigidbody>().velocity.magnitude;
        s_velIntegral += error * Time.fixedDeltaTime;
        velDeriv = (error - s_velPrevError) / Time.fixedDeltaTime;
        thr = kP * error + kI * s_velIntegral + kD * velDeriv;
        s_velPrevError = error;
        return Mathf.Clamp(thr, -25f, 25f);
    }

    public virtual void FixedUpdate()
    {
        // Negative brake values are treated as no brake.
        if (!(controls.brake >= 0))
            controls.brake = 0;
        // Only the first axle (left1, right1) receives brake and motor torque.
        colliders.left1Coll.brakeTorque = controls.brake;
        colliders.right1Coll.brakeTorque = controls.brake;
        colliders.left1Coll.motorTorque = controls.gas;
        colliders.right1Coll.motorTorque = controls.gas;
        // Near standstill with no real gas, the body is frozen so it does not creep.
        if (!(Mathf.Abs(controls.gas) >= 0.1f))
            if (!(GetComponent<Rigidbody>().velocity.magnitude >= 0.05f))
            {
                GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
                GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
            }

        float angle;
        angle = Mathf.Clamp(controls.steer, -40.0f, 40.0f);
        colliders.left1Coll.steerAngle = angle;
        // Axle 4 steers opposite to axle 1, so front and rear turn the vehicle together.
        colliders.left4Coll.steerAngle = -angle;
        colliders.right1Coll.steerAngle = angle;
        colliders.right4Coll.steerAngle = -angle;
        Vector3 euler = wheels.left1Wheel.localEulerAngles;
        euler.y = angle;
        wheels.left1Wheel.localEulerAngles = euler;
        euler = wheels.left1Wheel.localEulerAngles;
        euler.y = angle;
        wheels.left1Wheel.localEulerAngles = euler;
        // Middle wheels are turned only visually, at ±0.75 of the angle; their colliders are not
        // steered.
        euler = wheels.left2Wheel.localEulerAngles;
        euler.y = 0.75f * angle;
        wheels.left2Wheel.localEulerAngles = euler;
        euler = wheels.left3Wheel.localEulerAngles;
        euler.y = -0.75f * angle;
        wheels.left3Wheel.localEulerAngles = euler;
        euler = wheels.left4Wheel.localEulerAngles;
        euler.y = -angle;
        wheels.left4Wheel.localEulerAngles = euler;
        // The right wheels get whole new angles with x and z set to zero, while the left wheels
        // keep their x and z.
        wheels.right1Wheel.localEulerAngles = new Vector3(0, angle, 0);
        wheels.right2Wheel.localEulerAngles = new Vector3(0, 0.75f * angle, 0);
        wheels.right3Wheel.localEulerAngles = new Vector3(0, -0.75f * angle, 0);
        wheels.right4Wheel.localEulerAngles = new Vector3(0, -angle, 0);
    }

    /// <summary>
    /// Force is clamped to [-1, 1] and scaled to 5 units per second, with each step capped at
    /// ±0.05. For example, force 1 at deltaTime 0.02 gives 0.1, capped to 0.05. The move is skipped
    /// when it is 0.001 or smaller, or when the new local height would leave the open range (2.5,
    /// 9.5).
    /// </summary>
    public virtual void MoveImplement(float force)
    {
        if (!(force <= 1))
            force = 1;
        if (!(force >= -1))
            force = -1;
        float move;
        // Stores the height from before this move.
        ImplementPos = Implement.localPosition.y;
        move = force * 5 * Time.deltaTime;
        if (!(move <= 0.05f))
            move = 0.05f;
        if (!(move >= -0.05f))
            move = -0.05f;
        if (!(Mathf.Abs(move) <= 0.001f) && !(ImplementPos + move >= 9.5f) && !(ImplementPos + move <= 2.5f))
            Implement.Translate(0, move, 0);
    }

    /// <summary>
    /// A container counts as gripped only when all four clamps report the same object, compared by
    /// instance ID; otherwise nothing changes.
    /// </summary>
    public virtual void AttemptContainerPickup()
    {
        GameObject frontLeftHeld;
        GameObject frontRightHeld;
        GameObject backLeftHeld;
        GameObject backRightHeld;
        frontLeftHeld = (GameObject)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(FrontLeftClamp.GetComponent(typeof(ImplementClamp)), "AttachedTo"), typeof(GameObject));
        frontRightHeld = (GameObject)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(FrontRightClamp.GetComponent(typeof(ImplementClamp)), "AttachedTo"), typeof(GameObject));
        backLeftHeld = (GameObject)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(BackLeftClamp.GetComponent(typeof(ImplementClamp)), "AttachedTo"), typeof(GameObject));
        backRightHeld = (GameObject)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(BackRightClamp.GetComponent(typeof(ImplementClamp)), "AttachedTo"), typeof(GameObject));
        print("Attempting Pickup");
        if (backRightHeld != null && backLeftHeld != null && frontLeftHeld != null && frontRightHeld != null)
        {
            print("All not Null");
            print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(backRightHeld.GetInstanceID(), " "), backLeftHeld.GetInstanceID()), " "), frontRightHeld.GetInstanceID()), " "), frontLeftHeld.GetInstanceID()));
            if (backRightHeld.GetInstanceID() == backLeftHeld.GetInstanceID() && frontLeftHeld.GetInstanceID() == frontRightHeld.GetInstanceID() && frontLeftHeld.GetInstanceID() == backRightHeld.GetInstanceID())
            {
                CarriedContainer = frontLeftHeld;
                print(RuntimeServices.op_Addition("Picked up", CarriedContainer.GetInstanceID()));
                RuntimeServices.SetProperty(CarriedContainer.GetComponent(typeof(Rigidbody)), "isKinematic", true);
                // Parents the container to the child named "Implement", not to the Implement
                // field.
                CarriedContainer.transform.parent = transform.Find("Implement").transform;
            }
        }
    }

    public virtual void AttachContainer(Transform cont)
    {
        CarriedContainer = cont.gameObject;
        print(RuntimeServices.op_Addition("Picked up", CarriedContainer.GetInstanceID()));
        RuntimeServices.SetProperty(CarriedContainer.GetComponent(typeof(Rigidbody)), "isKinematic", true);
        // Places the container by transforming the implement's local position plus an offset
        // through the implement's own transform.
        CarriedContainer.transform.position = Implement.TransformPoint(Implement.localPosition + new Vector3(0.1f, -5.1f, -0.3f));
        CarriedContainer.transform.parent = Implement.transform;
    }

    public virtual void ForceContainerPickup(GameObject Container)
    {
        CarriedContainer = Container;
        print(RuntimeServices.op_Addition("Picked up", CarriedContainer.GetInstanceID()));
        RuntimeServices.SetProperty(CarriedContainer.GetComponent(typeof(Rigidbody)), "isKinematic", true);
        // This offset is added in world space, so it does not rotate with the vehicle.
        CarriedContainer.transform.position = transform.Find("Implement").transform.position + new Vector3(0, -2.45f, -0.2f);
        CarriedContainer.transform.parent = transform.Find("Implement").transform;
    }

    /// <summary>
    /// Frees the container: unparents it, removes its CarriedContainerBehavior, hands it back to
    /// physics and clears the reference. Does nothing when no container is carried.
    /// </summary>
    public virtual void DropContainer()
    {
        print("Opening Clamp / Dropping Container");
        if (CarriedContainer != null)
        {
            CarriedContainer.transform.parent = null;
            UnityEngine.Object.Destroy(CarriedContainer.GetComponent(typeof(CarriedContainerBehavior)));
            RuntimeServices.SetProperty(CarriedContainer.GetComponent(typeof(Rigidbody)), "isKinematic", false);
            CarriedContainer = null;
        }
    }

    /// <summary>
    /// Clamps to [0, 10] before applying direction, so 15 with direction -1 becomes -10.
    /// </summary>
    public virtual void SetGas(float newgas)
    {
        if (!(newgas <= 10))
            newgas = 10;
        if (!(newgas >= 0))
            newgas = 0;
        controls.gas = gasdirection * newgas;
    }

    public virtual void ToggleDirection()
    {
        gasdirection *= -1;
    }

    /// <summary>
    /// Any value other than -1 selects forward.
    /// </summary>
    public virtual void SetDirection(int newdirection)
    {
        if (newdirection == -1)
            gasdirection = -1;
        else
            gasdirection = 1;
    }

    public virtual void SetSteer(float newsteer)
    {
        controls.steer = newsteer;
    }

    /// <summary>
    /// Brake grows by 15 per second of calls, capped at 200; at deltaTime 0.02 each call adds 0.3.
    /// </summary>
    public virtual void Brake()
    {
        controls.brake = controls.brake + 15 * Time.deltaTime;
        if (!(controls.brake <= 200))
            controls.brake = 200;
    }

    public virtual void ResetBrake()
    {
        controls.brake = 0;
    }

    public virtual void SetBrake(float newbrake)
    {
        controls.brake = newbrake;
    }

    /// <summary>
    /// Toggles the clamp: drops a carried container, otherwise tries to pick one up.
    /// </summary>
    public virtual void Pickup()
    {
        if (CarriedContainer != null)
            DropContainer();
        else
            AttemptContainerPickup();
    }

    /// <summary>
    /// Empty hook, run from Update only while isControlled is true.
    /// </summary>
    public virtual void HandleControls()
    {
    }

    public virtual void Update()
    {
        // Flags are read by name at runtime, so GlobalInterface must expose these properties.
        isCameraActive = RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isCameraActive"));
        isControlled = RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isControlled"));
        isSelected = RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isSelected"));
        ManageCameras();
        if (isControlled)
            HandleControls();
        if (isSelected)
            HandleSelection();
        else
            DeSelect();
        // Detaching and then reattaching keeps the container a child of Implement every frame.
        if (CarriedContainer != null)
        {
            CarriedContainer.transform.parent = null;
            CarriedContainer.transform.parent = Implement.transform;
        }
    }

    /// <summary>
    /// Empty hook, run while the vehicle is selected.
    /// </summary>
    public virtual void HandleSelection()
    {
    }

    /// <summary>
    /// Empty hook, run every frame the vehicle is not selected.
    /// </summary>
    public virtual void DeSelect()
    {
    }

    /// <summary>
    /// Only the cabin and implement cameras follow isCameraActive; OutsideCamera is not changed
    /// here.
    /// </summary>
    public virtual void ManageCameras()
    {
        if (!isCameraActive)
        {
            CabinCamera.GetComponent<Camera>().enabled = false;
            ImplementCamera.GetComponent<Camera>().enabled = false;
        }
        else
        {
            CabinCamera.GetComponent<Camera>().enabled = true;
            ImplementCamera.GetComponent<Camera>().enabled = true;
        }
    }

    public virtual void OnDrawGizmos()
    {
        // Marks the centre of mass in world space, so the lowered value set in Start can be seen
        // in the editor.
        Gizmos.DrawSphere(transform.TransformPoint(GetComponent<Rigidbody>().centerOfMass), 0.1f);
    }
}

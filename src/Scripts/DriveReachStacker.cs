/*
 * Drives a reach stacker in Unity: the public setter methods write throttle, brake, steer and boom
 * commands into a shared controls object, and FixedUpdate turns them into boom motion and wheel
 * collider torque and steering. Update reads isControlled and isCameraActive from a
 * GlobalInterface component each frame, and both FixedUpdate and OnGUI return early while
 * isControlled is false. Pickup switches between clamping a container and releasing it. A
 * container is clamped only when all four clamp colliders report the same attached object. Start
 * lowers the center of mass, applies the raised camera view and starts a looping engine-sound
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

#pragma warning disable 168, 219, 626

[Serializable]
public class DriveReachStacker : MonoBehaviour
{
    //define variables
    public Rigidbody theRigidBody;
    public ReachStackerControls controls;
    public ReachStackWheelColliders colliders;
    public ReachStackWheelTransforms wheels;
    public Transform boomExtend;
    public Transform boomLeftExtension;
    public Transform boomRightExtension;
    public Transform boom;
    public Transform boomHydrau;
    public Transform boomHead;
    private bool firstTimeInSound = true;
    public float lastTimePlayed;
    private bool playAnotherSound;
    public AudioClip aclip_Lock;
    public AudioClip aclip_NoLock;
    public AudioClip aclip_gas;
    public AudioClip aclip_highgas;
    public AudioClip aclip_highestgas;
    public AudioClip aclip_reverse;
    /// <summary>
    /// Either 0 or 1, flipped by CameraSwap to pick which of the two Cam_Main offsets is in effect.
    /// </summary>
    public int cameramode;
    public GameObject Cam_Implement;
    public GameObject Cam_Main;
    private float s_velPrevError;
    private float s_velIntegral;
    private bool isCameraActive;
    private bool isControlled;
    /// <summary>
    /// Sideways shift of both spreader extensions, kept within [-1, 1] by FixedUpdate; it also sets
    /// the carried container's local x.
    /// </summary>
    private float boomLatOffset;
    /// <summary>
    /// Pitch and yaw in degrees, applied by OnGUI as Cam_Main's local rotation.
    /// </summary>
    private float camPitch;
    private float camYaw;
    public float dbg_angErr;
    private Quaternion DefaultCameraRotation;
    public bool PickupMode = true;
    private int targIdx;
    private object cube;
    private int gasdirection = 1;
    public Collider FrontLeftClamp;
    public Collider FrontRightClamp;
    public Collider BackLeftClamp;
    public Collider BackRightClamp;
    /// <summary>
    /// Non-null while a container is clamped; Pickup uses it to choose between dropping and picking
    /// up.
    /// </summary>
    public GameObject CarriedContainer;
    public bool ClampPosition;
    public GameObject Implement;

    //set speed
    public virtual void Start()
    {
        // Commands start at zero so the vehicle stays still until a setter runs; direction 1 means
        // SetGas yields positive torque.
        controls.gas = 0;
        controls.steer = 0;
        controls.brake = 0;
        controls.direction = 1;
        Vector3 boomAngles = boom.localEulerAngles;
        // 359.9 is already past the lowering limit in FixedUpdate: with a 0.02 s step that limit
        // is 360 - (0.05 + 0.1) = 359.85, so the boom starts fully lowered.
        boomAngles.x = 359.9f;
        boom.localEulerAngles = boomAngles;
        boomLatOffset = 0;
        camPitch = 0;
        camYaw = 0;
        // cameramode starts at 0, so this call switches to mode 1: the camera moves up 11 and back
        // 25 and pitches to 16 degrees.
        CameraSwap();
        // The center of mass moves 0.7 down and 1 back in the body's local space; OnDrawGizmos
        // marks the resulting point.
        Vector3 centerOfMass = rigidbody.centerOfMass;
        centerOfMass.y = rigidbody.centerOfMass.y - 0.7f;
        rigidbody.centerOfMass = centerOfMass;
        centerOfMass = rigidbody.centerOfMass;
        centerOfMass.z = rigidbody.centerOfMass.z - 1f;
        rigidbody.centerOfMass = centerOfMass;
        StartCoroutine(playSound());
    }


    //SimpleControllerScript functions
    public virtual void Brake()
    {
        // Called once per frame while braking, this adds 70 per second up to a cap of 500; holding
        // it for 2 s from zero gives 140.
        controls.brake = controls.brake + 70 * Time.deltaTime;
        if (controls.brake > 500)
        {
            controls.brake = 500;
        }
    }

    public virtual void ResetBrake()
    {
        controls.brake = 0;
    }

    /// <summary>
    /// Not clamped here; a negative value is reset to zero at the next FixedUpdate.
    /// </summary>
    public virtual void SetBrake(float newbrake)
    {
        controls.brake = newbrake;
    }

    public virtual void SetGas(float newgas)
    {
        // The magnitude is clamped to [0, 10] and then signed by direction, so SetGas(12) in
        // reverse gives -10.
        if (newgas > 10)
        {
            newgas = 10;
        }
        ;
        if (newgas < 0)
        {
            newgas = 0;
        }
        ;
        controls.gas = newgas * controls.direction;
    }

    public virtual void SetSteer(float newsteer)
    {
        controls.steer = newsteer;
    }

    /// <summary>
    /// Flips between 1 and -1; the current gas keeps its old sign until SetGas runs again.
    /// </summary>
    public virtual void ToggleDirection()
    {
        controls.direction = controls.direction * -1;
    }

    public virtual void Pickup()
    {
        // A second press while carrying releases the container instead of clamping again.
        if (CarriedContainer != null)
        {
            DropContainer();
        }
        else
        {
            AttemptContainerPickup();
        }
        ;
    }

    /// <summary>
    /// The two branches apply opposite offsets and the mode flips on every call, so an even number
    /// of calls returns the camera to its starting place.
    /// </summary>
    public virtual void CameraSwap()
    {
        Vector3 camPosition;
        {
            if (cameramode == 0)
            {
                cameramode = 1;
                camPosition = Cam_Main.transform.localPosition;
                camPosition.y = Cam_Main.transform.localPosition.y + 11;
                Cam_Main.transform.localPosition = camPosition;
                camPosition = Cam_Main.transform.localPosition;
                camPosition.z = Cam_Main.transform.localPosition.z - 25;
                Cam_Main.transform.localPosition = camPosition;
                camPitch = 16f;
            }
            else
            {
                cameramode = 0;
                camPosition = Cam_Main.transform.localPosition;
                camPosition.y = Cam_Main.transform.localPosition.y - 11;
                Cam_Main.transform.localPosition = camPosition;
                camPosition = Cam_Main.transform.localPosition;
                camPosition.z = Cam_Main.transform.localPosition.z + 25;
                Cam_Main.transform.localPosition = camPosition;
                camPitch = 0;
            }
        }
    }

    public virtual void BoomExtend(float extend)
    {
        // The cast truncates toward zero, so only the sign counts in FixedUpdate, and an input
        // such as 0.5 becomes 0 and stops the motion.
        controls.boomExtend = (int)extend;
    }

    public virtual void BoomRaise(float raise)
    {
        controls.boomRaise = (int)raise;
    }

    public virtual void BoomWiden(float widen)
    {
        controls.boomWiden = (int)widen;
    }

    public virtual IEnumerator playSound()
    {
        audio.clip = aclip_gas;
        audio.Play();
        while (true)
        {
            // Pitch rises linearly with throttle magnitude, from 1 at idle to 2 at the full 10,
            // and is refreshed every half second for as long as the object lives.
            audio.pitch = 1 + Mathf.Abs(controls.gas) / 10;
            yield return new WaitForSeconds(0.5f);
        }
    }


    //para | Vehicle physics
    public virtual void FixedUpdate()
    {
        float wheelrot;
        float rate;
        Vector3 position;
        if (CarriedContainer != null)
        {
            // Runs before the isControlled check, so a carried container stays parented to
            // Implement even when the vehicle is not being driven.
            CarriedContainer.transform.parent = null;
            CarriedContainer.transform.parent = Implement.transform;
        }
        ;
        // When uncontrolled, nothing below runs, and the wheel colliders keep the torque and steer
        // values they were last given.
        if (!isControlled)
        {
            return;
        }
        ;


        if (controls.brake < 0)
        {
            controls.brake = 0;
        }

        // The offset changes by 0.004 per physics step, so going from 0 to the limit of 1 takes
        // 250 steps.
        rate = 0.004f;
        if (controls.boomWiden > 0)
        {
            boomLatOffset = boomLatOffset + rate;
            if (boomLatOffset > 1f)
            {
                boomLatOffset = 1f;
            }

            position = boomLeftExtension.localPosition;
            // Both extensions get the same offset added to fixed base positions, so they slide the
            // same way rather than apart; the container follows at offset - 0.1.
            position.x = -4.05f + boomLatOffset;
            boomLeftExtension.localPosition = position;
            position = boomRightExtension.localPosition;
            position.x = 3.93f + boomLatOffset;
            boomRightExtension.localPosition = position;
            if (CarriedContainer)
            {
                CarriedContainer.transform.localPosition = new Vector3(boomLatOffset - 0.1f, -3.45f, -0.77f);
            }
        }
        else if (controls.boomWiden < 0)
        {
            boomLatOffset = boomLatOffset - rate;
            if (boomLatOffset < -1f)
            {
                boomLatOffset = -1f;
            }

            position = boomLeftExtension.localPosition;
            position.x = -4.05f + boomLatOffset;
            boomLeftExtension.localPosition = position;
            position = boomRightExtension.localPosition;
            position.x = 3.93f + boomLatOffset;
            boomRightExtension.localPosition = position;
            if (CarriedContainer)
            {
                CarriedContainer.transform.localPosition = new Vector3(boomLatOffset - 0.1f, -3.45f, -0.77f);
            }
        }

        //boom and boomHydrau
        rate = 0.25f;
        if (controls.boomRotate > 0)
        {
            // Rotate takes degrees, so Implement turns 0.25 degrees per second about its local y
            // axis.
            Implement.transform.Rotate(0, rate * Time.fixedDeltaTime, 0);
        }
        else if (controls.boomRotate < 0)
        {
            Implement.transform.Rotate(0, -rate * Time.fixedDeltaTime, 0);
        }

        rate = 1;
        if (controls.boomRaise > 0)
        {
            // Raising turns the boom negatively about x, so localEulerAngles.x falls from near 360
            // and stops once it reaches 311 or below. boomHead turns by the opposite amount, and
            // the hydraulic ram moves 0.0015 per step regardless of step length.
            if (boom.localEulerAngles.x > 311)
            {
                boom.Rotate(rate * -2.5f * Time.fixedDeltaTime, 0, 0);
                boomHead.Rotate(rate * 2.5f * Time.fixedDeltaTime, 0, 0);
                position = boomHydrau.localPosition;
                position.y = boomHydrau.localPosition.y + rate * 0.0015f;
                boomHydrau.localPosition = position;
            }
        }
        else if (controls.boomRaise < 0)
        {
            // localEulerAngles.x wraps from 360 to 0, so lowering stops one step plus a 0.1 margin
            // short of 360; otherwise one more step could wrap the angle and defeat the 311 check.
            if (boom.localEulerAngles.x < 360 - (rate * 2.5f * Time.fixedDeltaTime + 0.1f))
            {
                boom.Rotate(rate * 2.5f * Time.fixedDeltaTime, 0, 0);
                boomHead.Rotate(-rate * 2.5f * Time.fixedDeltaTime, 0, 0);
                position = boomHydrau.localPosition;
                position.y = boomHydrau.localPosition.y - rate * 0.0015f;
                boomHydrau.localPosition = position;
            }
        }

        rate = 1.5f;
        if (controls.boomExtend > 0)
        {
            position = boomExtend.localPosition;
            // Extension moves 0.375 units per second and is clamped to [0, 6.2] after each step.
            position.z = boomExtend.localPosition.z + rate * 0.25f * Time.fixedDeltaTime;
            boomExtend.localPosition = position;
            if (boomExtend.localPosition.z > 6.2f)
            {
                position = boomExtend.localPosition;
                position.z = 6.2f;
                boomExtend.localPosition = position;
            }
        }
        else if (controls.boomExtend < 0)
        {
            position = boomExtend.localPosition;
            position.z = boomExtend.localPosition.z - rate * 0.25f * Time.fixedDeltaTime;
            boomExtend.localPosition = position;
            if (boomExtend.localPosition.z < 0)
            {
                position = boomExtend.localPosition;
                position.z = 0;
                boomExtend.localPosition = position;
            }
        }

        //brake
        colliders.rearRightColl.brakeTorque = controls.brake;
        colliders.rearLeftColl.brakeTorque = controls.brake;
        colliders.frontRightColl.brakeTorque = controls.brake;
        colliders.frontLeftColl.brakeTorque = controls.brake;
        //driving
        colliders.frontRightColl.motorTorque = controls.gas;
        colliders.frontLeftColl.motorTorque = controls.gas;
        colliders.rearRightColl.motorTorque = controls.gas;
        colliders.rearLeftColl.motorTorque = controls.gas;

        // With throttle near zero and speed under 0.05, all motion is zeroed so the wheel
        // colliders cannot let the vehicle creep.
        if (Mathf.Abs(controls.gas) < 0.1f)
        {
            if (rigidbody.velocity.magnitude < 0.05f)
            {
                rigidbody.velocity = new Vector3(0, 0, 0);
                rigidbody.angularVelocity = new Vector3(0, 0, 0);
            }
        }

        //steering
        wheelrot = Mathf.Clamp(controls.steer, -50f, 50f);
        colliders.rearRightColl.steerAngle = -wheelrot;
        colliders.rearLeftColl.steerAngle = -wheelrot;
        //rollarm rotations
        rate = Time.fixedDeltaTime * 360f / 60f;
        wheels.frontRightWheel.transform.Rotate(rate * colliders.frontRightColl.rpm, 0, 0);
        wheels.frontLeftWheel.transform.Rotate(rate * colliders.frontLeftColl.rpm, 0, 0);

        wheels.rearRightWheel_rot.transform.Rotate(rate * colliders.rearRightColl.rpm, 0, 0);
        wheels.rearLeftWheel_rot.transform.Rotate(rate * colliders.rearLeftColl.rpm, 0, 0);
        Vector3 steerAngles = wheels.rearRightWheel_steer.localEulerAngles;
        // The visual steer is 0.55 of the collider angle, so a collider at 50 degrees shows 27.5
        // degrees on the mesh.
        steerAngles.y = -0.55f * wheelrot;
        wheels.rearRightWheel_steer.localEulerAngles = steerAngles;
        steerAngles = wheels.rearLeftWheel_steer.localEulerAngles;
        steerAngles.y = -0.55f * wheelrot;
        wheels.rearLeftWheel_steer.localEulerAngles = steerAngles;
    }

    //Events
    public virtual void AttemptContainerPickup()
    {
        bool clampSuccess;
        GameObject FLAttached = null;
        GameObject FRAttached = null;
        GameObject BLAttached = null;
        GameObject BRAttached = null;
        print("Closing Clamp / Attempting Pickup");
        clampSuccess = false;
        // Each clamp's ImplementClamp component is asked for its AttachedTo object through a
        // runtime property lookup, and the result is cast to GameObject.
        FLAttached = RuntimeServices.Coerce(
            UnityRuntimeServices.GetProperty(FrontLeftClamp.GetComponent(typeof(ImplementClamp)), "AttachedTo"),
            typeof(GameObject)) as GameObject;
        FRAttached = RuntimeServices.Coerce(
            UnityRuntimeServices.GetProperty(FrontRightClamp.GetComponent(typeof(ImplementClamp)), "AttachedTo"),
            typeof(GameObject)) as GameObject;
        BLAttached = RuntimeServices.Coerce(
            UnityRuntimeServices.GetProperty(BackLeftClamp.GetComponent(typeof(ImplementClamp)), "AttachedTo"),
            typeof(GameObject)) as GameObject;
        BRAttached = RuntimeServices.Coerce(
            UnityRuntimeServices.GetProperty(BackRightClamp.GetComponent(typeof(ImplementClamp)), "AttachedTo"),
            typeof(GameObject)) as GameObject;
        // Pickup needs all four clamps to be touching the same object, compared by instance ID;
        // any missing or different clamp leads to the no-lock sound.
        if (BRAttached != null && BLAttached != null && FLAttached != null && FRAttached != null)
        {
            print(BRAttached.GetInstanceID() + " " + BLAttached.GetInstanceID() + " " + FRAttached.GetInstanceID() +
                  " " + FLAttached.GetInstanceID());
            if (BRAttached.GetInstanceID() == BLAttached.GetInstanceID() &&
                FLAttached.GetInstanceID() == FRAttached.GetInstanceID() &&
                FLAttached.GetInstanceID() == BRAttached.GetInstanceID())
            {
                CarriedContainer = FLAttached;
                print("Picked up" + CarriedContainer.GetInstanceID());
                // Making the container kinematic stops physics from moving it, so it rides at a
                // fixed offset under Implement that tracks boomLatOffset.
                RuntimeServices.SetProperty(CarriedContainer.GetComponent(typeof(Rigidbody)), "isKinematic", true);
                CarriedContainer.transform.parent = Implement.transform;
                // DropContainer destroys this added component again when the container is
                // released.
                CarriedContainer.AddComponent(typeof(CarriedContainerBehavior));
                CarriedContainer.transform.localPosition = new Vector3(boomLatOffset - 0.1f, -3.45f, -0.77f);
                audio.PlayOneShot(aclip_Lock);
                clampSuccess = true;
            }
        }

        //if we didint pickup a container, beep the no lock sound 
        if (!clampSuccess)
        {
            audio.PlayOneShot(aclip_NoLock);
        }
    }

    public virtual void DropContainer()
    {
        print("Opening Clamp / Dropping Container");
        // Does nothing when no container is carried; otherwise it undoes each pickup step and
        // clears CarriedContainer so the next Pickup tries to clamp again.
        if (CarriedContainer != null)
        {
            CarriedContainer.transform.parent = null;
            UnityEngine.Object.Destroy(CarriedContainer.GetComponent(typeof(CarriedContainerBehavior)));
            RuntimeServices.SetProperty(CarriedContainer.GetComponent(typeof(Rigidbody)), "isKinematic", false);
            CarriedContainer = null;
        }
    }


    //funcs
    public virtual void Update()
    {
        // These flags, read once per frame, gate FixedUpdate and OnGUI.
        isCameraActive = RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(
            GetComponent(typeof(GlobalInterface)), "isCameraActive"));
        isControlled = RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(
            GetComponent(typeof(GlobalInterface)), "isControlled"));
        // ManageCameras runs before the early return, so the cameras follow isCameraActive even
        // while the vehicle is not controlled.
        ManageCameras();
        if (!isControlled)
        {
            return;
        }
        ;
    }

    public virtual void ManageCameras()
    {
        // Both cameras are switched together; neither is ever on while the other is off.
        if (!isCameraActive)
        {
            Cam_Main.camera.enabled = false;
            Cam_Implement.camera.enabled = false;
        }
        else
        {
            Cam_Main.camera.enabled = true;
            Cam_Implement.camera.enabled = true;
        }
    }


    public virtual void OnGUI()
    {
        if (!isControlled)
        {
            return;
        }
        ;
        GUI.skin = null;
        // Everything is laid out for 1024×768 and scaled to the real screen; at 2048×1536 every
        // rect is drawn at twice its size.
        Matrix4x4 guiMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity,
            new Vector3(1f * Screen.width / 1024, 1f * Screen.height / 768, 1));
        GUI.matrix = guiMatrix;
        int width = 0;
        int height = 0;
        int y = 0;
        int size = 0;
        bool repeat;
        float boomHeight;
        float tiers;
        float velmph;
        width = 250;
        height = 150;
        GUI.BeginGroup(new Rect(500, 764 - height, width, height));
        GUI.Box(new Rect(0, 0, width, height), "Controls");
        size = 5;
        y = 1;
        // The 150-high panel is split into five rows of 30; row y starts at y*30 + 1, and row 0 is
        // left for the box title.
        GUI.BeginGroup(new Rect(1, y * height / size + 1, width / 2, height / size - 2));
        GUI.Label(new Rect(1, 1, 50, 20), "Throttle: ");
        GUI.Label(new Rect(51, 1, 80, 20), controls.gas.ToString(" #0.00"));
        GUI.EndGroup();
        y = 2;
        GUI.BeginGroup(new Rect(1, y * height / size + 1, width / 2, height / size - 2));
        GUI.Label(new Rect(1, 1, 50, 20), "Brake: ");
        GUI.Label(new Rect(51, 1, 80, 20), controls.brake.ToString(" #0.00"));
        GUI.EndGroup();
        y = 3;
        GUI.BeginGroup(new Rect(1, y * height / size + 1, width / 2, height / size - 2));
        GUI.Label(new Rect(1, 1, 50, 20), "Steer: ");
        GUI.Label(new Rect(51, 1, 80, 20), controls.steer.ToString(" #0.00"));
        GUI.EndGroup();
        y = 4;
        GUI.BeginGroup(new Rect(1, y * height / size + 1, width / 2, height / size - 2));
        GUI.Label(new Rect(1, 1, 50, 20), "Vel: ");
        // Speed in metres per second times 2.237 gives miles per hour.
        velmph = rigidbody.velocity.magnitude * 2.237f;
        GUI.Label(new Rect(51, 1, 80, 20), velmph.ToString(" #0.00") + " mph");
        GUI.EndGroup();
        if (controls.direction > 0)
        {
            GUI.Label(new Rect(width / 2, height / size + 1, 100, 20), "Forward");
        }
        else
        {
            GUI.Label(new Rect(width / 2, height / size + 1, 100, 20), "Reverse");
        }

        // The height and tier figures come from boomHead's world y; the slider shows 6 - tiers
        // within the range 1 to 6, and its return value is ignored, so it only displays.
        boomHeight = boomHead.transform.position.y - 32 - 2.6f;
        tiers = boomHeight / 2.6f;
        GUI.BeginGroup(new Rect(width - 50, 20, 70, height));
        GUI.Label(new Rect(1, 1, 30, 25), boomHeight.ToString("#0.0"));
        GUI.Label(new Rect(1, 20, 30, 25), tiers.ToString("#0.0"));
        GUI.VerticalSlider(new Rect(21, 1, 15, height - 40), 6 - tiers, 1, 6);
        GUI.EndGroup();
        GUI.EndGroup();
        width = 150;
        GUI.BeginGroup(new Rect(770, 764 - height, width, height));
        GUI.Box(new Rect(0, 0, width, height), "View");
        GUI.BeginGroup(new Rect(10, 25, width, height - 25));

        repeat = false;
        // RepeatButton returns true on each GUI event while held, so pitch or yaw changes by 0.25
        // per event rather than per click.
        if (GUI.RepeatButton(new Rect(40, 0, 40, 40), "Up"))
        {
            camPitch -= 0.25f;
            repeat = true;
        }

        if (GUI.RepeatButton(new Rect(40, 40, 40, 40), "Cent"))
        {
            camPitch = 0;
            camYaw = 0;
            Cam_Main.transform.eulerAngles = new Vector3(0, 0, 0);
            repeat = true;
        }

        if (GUI.RepeatButton(new Rect(0, 40, 40, 40), "Left"))
        {
            camYaw -= 0.25f;
            repeat = true;
        }

        if (GUI.RepeatButton(new Rect(40, 80, 40, 40), "Down"))
        {
            camPitch += 0.25f;
            repeat = true;
        }

        if (GUI.RepeatButton(new Rect(80, 40, 40, 40), "Right"))
        {
            camYaw += 0.25f;
            repeat = true;
        }

        // These are single-click buttons that set yaw to a fixed value instead of nudging it.
        if (GUI.Button(new Rect(80, 80, 40, 40), "Back"))
        {
            camYaw = 179.9f;
        }

        if (GUI.Button(new Rect(0, 0, 40, 40), "[FL]"))
        {
            camYaw = -45;
        }

        if (GUI.Button(new Rect(80, 0, 40, 40), "[FR]"))
        {
            camYaw = 45;
        }

        GUI.EndGroup();
        GUI.EndGroup();
        Quaternion angles = Quaternion.Euler(camPitch, camYaw, 0);
        Cam_Main.transform.eulerAngles = new Vector3(0, 0, 0);
        Cam_Main.transform.Rotate(camPitch, camYaw, 0);
        // Cam_Main ends each GUI call with its local rotation set to just the pitch and yaw
        // values, with no roll.
        Cam_Main.transform.localRotation = angles;
    }

    public virtual void OnDrawGizmos()
    {
        // Draws the adjusted center of mass from Start as a small sphere in world space.
        Gizmos.DrawSphere(transform.TransformPoint(rigidbody.centerOfMass), 0.1f);
    }

    public virtual void Main()
    {
    }
}

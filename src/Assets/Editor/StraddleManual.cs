/*
 * Turns player input into calls on this object's DriveStraddle, and only does so in frames where
 * GlobalInterface reports isControlled. Start must run first so that DriveScript is set before
 * HandleControls uses it. HandleControls reads keyboard values first and lets joystick and button
 * inputs override them. Steer and gas are applied last, so that a held brake can zero the gas
 * first. The camera swap is forwarded by name to StraddleCarrierGUI.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class StraddleManual : MonoBehaviour
{
    /// <summary>
    /// Found once in Start; DriveStraddle must be on the same GameObject, or HandleControls will
    /// fail when it is called.
    /// </summary>
    private DriveStraddle DriveScript;

    public virtual void Update()
    {
        if (System.Convert.ToBoolean(RuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isControlled")))
            HandleControls();
    }

    public virtual void Start()
    {
        DriveScript = (DriveStraddle)GetComponent(typeof(DriveStraddle));
    }

    public virtual void HandleControls()
    {
        float accel = 0;
        float steer = 0;
        // The implement is moved twice each frame, once by its axis and once by the scroll wheel
        // scaled by 5.
        DriveScript.MoveImplement(Input.GetAxis("StraddleCarrierImplementUpDown"));
        // Keyboard axes give steer in -35 to 35 and gas in -15 to 15.
        steer = Input.GetAxis("KeyTurn") * 35;
        accel = Input.GetAxis("KeyGas") * 15;
        DriveScript.MoveImplement(Input.GetAxis("Mouse ScrollWheel") * 5);
        if (Input.GetAxis("Gas") != 0)
        {
            DriveScript.ResetBrake();
            // A non-zero Gas axis replaces the keyboard gas and maps -1 to 15, 0 to 7.5 and 1 to
            // 0; it also releases the brake.
            accel = 15 - (Input.GetAxis("Gas") + 1) * 7.5f;
        }
        // Sent every frame: a BrakeWheel axis of 1 gives 0, 0 gives 10 and -1 gives 20.
        DriveScript.SetBrake((Input.GetAxis("BrakeWheel") - 1) * -10);
        // The analog Steer axis is used only when there is no keyboard steer.
        if (steer == 0)
            steer = Input.GetAxis("Steer") * 35;
        if (Input.GetButtonUp("ReverseToggle"))
            DriveScript.ToggleDirection();
        // Holding Brake brakes and cuts gas each frame, and releasing it clears the brake.
        if (Input.GetButton("Brake"))
        {
            DriveScript.Brake();
            accel = 0;
        }
        if (Input.GetButtonUp("Brake"))
            DriveScript.ResetBrake();
        if (Input.GetButtonUp("Pickup"))
            DriveScript.Pickup();
        if (Input.GetButtonUp("Fire3") || Input.GetButtonUp("Fire"))
            UnityRuntimeServices.Invoke(GetComponent("StraddleCarrierGUI"), "CameraSwap", new System.Object[0], typeof(MonoBehaviour));
        DriveScript.SetSteer(steer);
        Debug.Log(RuntimeServices.op_Addition("The gas at this point is ", accel));
        DriveScript.SetGas(accel);
    }

    public virtual void Main()
    {
    }
}

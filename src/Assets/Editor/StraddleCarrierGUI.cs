/*
 * Shows a bottom-of-screen driving HUD with camera controls for the straddle carrier, and holds
 * the camera's pitch, yaw and position mode. Each Update copies isCameraActive and isControlled
 * from the GlobalInterface component on the same object, and OnGUI draws nothing unless
 * isCameraActive is true. When it draws, it reads throttle, brake, steer, gas direction and
 * implement height from DriveStraddle through late-bound property lookups. It then lets the view
 * buttons change pitch and yaw, and applies them to Cam_Main as a local rotation. CameraSwap is
 * called by name from StraddleManual and moves Cam_Main between two positions.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class StraddleCarrierGUI : MonoBehaviour
{
    /// <summary>
    /// Degrees about local X, applied to Cam_Main at the end of every active OnGUI; the view
    /// buttons change it by 0.25 per event and CameraSwap sets it to 25 or 0.
    /// </summary>
    public float pitch;

    public float yaw;

    /// <summary>
    /// Overwritten every Update from GlobalInterface, so values set in the Inspector or in Start do
    /// not last past the first frame.
    /// </summary>
    public bool isCameraActive;

    public bool isControlled;

    public GameObject Cam_Main;

    /// <summary>
    /// 0 means the normal position and 1 means raised and pulled back; it must track Cam_Main's
    /// real offset because CameraSwap moves the camera relative to where it is.
    /// </summary>
    public int cameramode;

    public virtual void Start()
    {
        pitch = 0;
        yaw = 0;
        isCameraActive = false;
        isControlled = false;
        cameramode = 0;
    }

    public virtual void Update()
    {
        // Late-bound property read; the boxed result is converted to bool, so GlobalInterface must
        // be on this GameObject.
        isCameraActive = System.Convert.ToBoolean(RuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isCameraActive"));
        isControlled = System.Convert.ToBoolean(RuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isControlled"));
    }

    public virtual void OnGUI()
    {
        if (!isCameraActive)
            return;
        int width = 0;
        int height = 0;
        int yBoxPos = 0;
        int numBoxes = 0;
        bool ctrlPanning = false;
        float ImplH = 0;
        // The panels are 15% of the screen high minus 4, e.g. a 1080 px screen gives (int)(162 -
        // 4) = 158.
        height = (int)(Screen.height * 0.15f - 4);
        width = 200;
        GUI.BeginGroup(new Rect(Screen.width * 0.01f + 2, Screen.height * 0.85f - 6, width, height));
        GUI.Box(new Rect(0, 0, width, height), "Controls");
        numBoxes = 5;
        yBoxPos = 1;
        // Rows are height/numBoxes tall in integer arithmetic, and row 0 is left for the box
        // title; with height 158, row 1 starts at 158/5 + 1 = 32 and is 31 - 2 = 29 high.
        GUI.BeginGroup(new Rect(1, yBoxPos * height / numBoxes + 1, width / 2, height / numBoxes - 2));
        GUI.Label(new Rect(1, 1, 50, 20), "Throttle: ");
        // The value is formatted with " #0.00", so 0.5 shows as " 0.50" with a leading space;
        // brake and steer below use the same pattern.
        UnityRuntimeServices.Invoke(typeof(GUI), "Label", new System.Object[] { new Rect(51, 1, 80, 20), RuntimeServices.Invoke(RuntimeServices.GetProperty(RuntimeServices.GetProperty(GetComponent(typeof(DriveStraddle)), "controls"), "gas"), "ToString", new object[] {" #0.00"}) }, typeof(MonoBehaviour));
        GUI.EndGroup();
        yBoxPos = 2;
        GUI.BeginGroup(new Rect(1, yBoxPos * height / numBoxes + 1, width / 2, height / numBoxes - 2));
        GUI.Label(new Rect(1, 1, 50, 20), "Brake: ");
        UnityRuntimeServices.Invoke(typeof(GUI), "Label", new System.Object[] { new Rect(51, 1, 80, 20), RuntimeServices.Invoke(RuntimeServices.GetProperty(RuntimeServices.GetProperty(GetComponent(typeof(DriveStraddle)), "controls"), "brake"), "ToString", new object[] {" #0.00"}) }, typeof(MonoBehaviour));
        GUI.EndGroup();
        yBoxPos = 3;
        GUI.BeginGroup(new Rect(1, yBoxPos * height / numBoxes + 1, width / 2, height / numBoxes - 2));
        GUI.Label(new Rect(1, 1, 50, 20), "Steer: ");
        UnityRuntimeServices.Invoke(typeof(GUI), "Label", new System.Object[] { new Rect(51, 1, 80, 20), RuntimeServices.Invoke(RuntimeServices.GetProperty(RuntimeServices.GetProperty(GetComponent(typeof(DriveStraddle)), "controls"), "steer"), "ToString", new object[] {" #0.00"}) }, typeof(MonoBehaviour));
        GUI.EndGroup();
        // The label goes on the right half of row 1; any gasdirection that is not greater than 0,
        // including 0, shows "Reverse".
        if (System.Convert.ToBoolean(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.GetProperty(GetComponent(typeof(DriveStraddle)), "gasdirection"), 0)))
            GUI.Label(new Rect(width / 2, height / numBoxes + 1, 100, 20), "Forward");
        else
            GUI.Label(new Rect(width / 2, height / numBoxes + 1, 100, 20), "Reverse");
        GUI.EndGroup();
        // The status panel sits at a fixed x of 230, just past the 200-wide controls panel that
        // starts near the left edge.
        width = 300;
        GUI.BeginGroup(new Rect(230, Screen.height * 0.85f - 6, width, height));
        GUI.Box(new Rect(0, 0, width, height), "Status");
        // Scales the implement's local height as (y - 0.8) / 2.6, e.g. a local y of 6.0 gives
        // ImplH 2.0.
        ImplH = System.Convert.ToSingle(RuntimeServices.InvokeBinaryOperator("op_Division", RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(GetComponent(typeof(DriveStraddle)), "Implement"), "transform"), "localPosition"), "y"), 0.8f), 2.6f));
        GUI.BeginGroup(new Rect(width - 70, 20, 70, height));
        // Shows the global target height above the measured ImplH.
        GUI.Label(new Rect(1, 1, 30, 25), Globals.g_ImplHeight.ToString("#0.0"));
        GUI.Label(new Rect(1, 20, 30, 25), ImplH.ToString("#0.0"));
        // The slider's return value is discarded, so it only displays 6 - ImplH in the range 1 to
        // 6, e.g. ImplH 2.0 gives 4.0.
        GUI.VerticalSlider(new Rect(21, 1, 15, height), 6 - ImplH, 1, 6);
        GUI.EndGroup();
        GUI.EndGroup();
        //--- Cam Control
        width = 150;
        GUI.BeginGroup(new Rect(550, Screen.height * 0.85f - 6, width, height));
        GUI.Box(new Rect(0, 0, width, height), "View");
        GUI.BeginGroup(new Rect(10, 25, width, height - 25));
        ctrlPanning = false;
        // RepeatButton returns true on each GUI event while it is held, so holding it keeps
        // stepping the angle by 0.25; Up lowers pitch and Down raises it.
        if (GUI.RepeatButton(new Rect(40, 0, 40, 40), "Up"))
        {
            pitch = pitch - 0.25f;
            ctrlPanning = true;
        }
        // Zeroes both angles and the camera's world rotation; the rotation code at the end of
        // OnGUI then reapplies the zeroed angles.
        if (GUI.RepeatButton(new Rect(40, 40, 40, 40), "Cent"))
        {
            pitch = 0;
            yaw = 0;
            Cam_Main.transform.eulerAngles = new Vector3(0, 0, 0);
            ctrlPanning = true;
        }
        if (GUI.RepeatButton(new Rect(0, 40, 40, 40), "Left"))
        {
            yaw = yaw - 0.25f;
            ctrlPanning = true;
        }
        if (GUI.RepeatButton(new Rect(40, 80, 40, 40), "Down"))
        {
            pitch = pitch + 0.25f;
            ctrlPanning = true;
        }
        if (GUI.RepeatButton(new Rect(80, 40, 40, 40), "Right"))
        {
            yaw = yaw + 0.25f;
            ctrlPanning = true;
        }
        // These plain Buttons fire once per click and jump straight to a fixed yaw instead of
        // stepping.
        if (GUI.Button(new Rect(80, 80, 40, 40), "Back"))
            yaw = 179.9f;
        if (GUI.Button(new Rect(0, 0, 40, 40), "[FL]"))
            yaw = -45;
        if (GUI.Button(new Rect(80, 0, 40, 40), "[FR]"))
            yaw = 45;
        GUI.EndGroup();
        GUI.EndGroup();
        // After the reset and Rotate, localRotation is overwritten with Euler(pitch, yaw, 0), so
        // the camera ends up at that rotation relative to its parent.
        Quaternion targetRot = Quaternion.Euler(pitch, yaw, 0);
        Cam_Main.transform.eulerAngles = new Vector3(0, 0, 0);
        Cam_Main.transform.Rotate(pitch, yaw, 0);
        Cam_Main.transform.localRotation = targetRot;
    }

    public virtual void CameraSwap()
    {
        // Vector3 is a struct, so each axis is changed on a copy and then written back to
        // localPosition.
        Vector3 pos;
        // Each call applies a relative offset that the next call undoes, e.g. local (0, 3, 0)
        // becomes (0, 8, -30) and then returns to (0, 3, 0).
        if (cameramode == 0)
        {
            cameramode = 1;
            pos = Cam_Main.transform.localPosition;
            pos.y += 5;
            Cam_Main.transform.localPosition = pos;
            pos = Cam_Main.transform.localPosition;
            pos.z -= 30;
            Cam_Main.transform.localPosition = pos;
            pitch = 25f;
        }
        else
        {
            cameramode = 0;
            pos = Cam_Main.transform.localPosition;
            pos.y -= 5;
            Cam_Main.transform.localPosition = pos;
            pos = Cam_Main.transform.localPosition;
            pos.z += 30;
            Cam_Main.transform.localPosition = pos;
            pitch = 0;
        }
    }

    public virtual void Main()
    {
    }
}

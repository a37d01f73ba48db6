using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class StraddleCarrierGUI : MonoBehaviour
{
    public float pitch;

    public float yaw;

    public bool isCameraActive;

    public bool isControlled;

    public GameObject Cam_Main;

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
        isCameraActive = System.Convert.ToBoolean(((object) RuntimeServices.GetProperty(((object) ((Component) this).GetComponent(typeof (GlobalInterface))), ("isCameraActive"))));
        isControlled = System.Convert.ToBoolean(((object) RuntimeServices.GetProperty(((object) ((Component) this).GetComponent(typeof (GlobalInterface))), ("isControlled"))));
    }

    public virtual void OnGUI()
    {
        if (!isCameraActive)
            return;
        System.Int32 width = 0;
        System.Int32 height = 0;
        System.Int32 yBoxPos = 0;
        System.Int32 numBoxes = 0;
        System.Boolean ctrlPanning = default(System.Boolean);
        System.Single ImplH = 0;
        height = ((System.Int32) (Screen.height * 0.15f - 4));
        width = 200;
        GUI.BeginGroup(new Rect(Screen.width * 0.01f + 2, Screen.height * 0.85f - 6, ((System.Single) (width)), ((System.Single) (height))));
        GUI.Box(new Rect(((System.Single) (0)), ((System.Single) (0)), ((System.Single) (width)), ((System.Single) (height))), ("Controls"));
        numBoxes = 5;
        yBoxPos = 1;
        GUI.BeginGroup(new Rect(((System.Single) (1)), ((System.Single) (yBoxPos * height / numBoxes + 1)), ((System.Single) (width / 2)), ((System.Single) (height / numBoxes - 2))));
        GUI.Label(new Rect(((System.Single) (1)), ((System.Single) (1)), ((System.Single) (50)), ((System.Single) (20))), ("Throttle: "));
        UnityRuntimeServices.Invoke(typeof (GUI), "Label", new System.Object[] { (new Rect(((System.Single) (51)), ((System.Single) (1)), ((System.Single) (80)), ((System.Single) (20)))), RuntimeServices.Invoke(((object) RuntimeServices.GetProperty(((object) RuntimeServices.GetProperty(((object) ((Component) this).GetComponent(typeof (DriveStraddle))), ("controls"))), ("gas"))), "ToString", (new object[] {(" #0.00")})) }, typeof(MonoBehaviour));
        GUI.EndGroup();
        yBoxPos = 2;
        GUI.BeginGroup(new Rect(((System.Single) (1)), ((System.Single) (yBoxPos * height / numBoxes + 1)), ((System.Single) (width / 2)), ((System.Single) (height / numBoxes - 2))));
        GUI.Label(new Rect(((System.Single) (1)), ((System.Single) (1)), ((System.Single) (50)), ((System.Single) (20))), ("Brake: "));
        UnityRuntimeServices.Invoke(typeof (GUI), "Label", new System.Object[] { (new Rect(((System.Single) (51)), ((System.Single) (1)), ((System.Single) (80)), ((System.Single) (20)))), RuntimeServices.Invoke(((object) RuntimeServices.GetProperty(((object) RuntimeServices.GetProperty(((object) ((Component) this).GetComponent(typeof (DriveStraddle))), ("controls"))), ("brake"))), "ToString", (new object[] {(" #0.00")})) }, typeof(MonoBehaviour));
        GUI.EndGroup();
        yBoxPos = 3;
        GUI.BeginGroup(new Rect(((System.Single) (1)), ((System.Single) (yBoxPos * height / numBoxes + 1)), ((System.Single) (width / 2)), ((System.Single) (height / numBoxes - 2))));
        GUI.Label(new Rect(((System.Single) (1)), ((System.Single) (1)), ((System.Single) (50)), ((System.Single) (20))), ("Steer: "));
        UnityRuntimeServices.Invoke(typeof (GUI), "Label", new System.Object[] { (new Rect(((System.Single) (51)), ((System.Single) (1)), ((System.Single) (80)), ((System.Single) (20)))), RuntimeServices.Invoke(((object) RuntimeServices.GetProperty(((object) RuntimeServices.GetProperty(((object) ((Component) this).GetComponent(typeof (DriveStraddle))), ("controls"))), ("steer"))), "ToString", (new object[] {(" #0.00")})) }, typeof(MonoBehaviour));
        GUI.EndGroup();
        if (System.Convert.ToBoolean(RuntimeServices.InvokeBinaryOperator(("op_GreaterThan"), ((object) RuntimeServices.GetProperty(((object) ((Component) this).GetComponent(typeof (DriveStraddle))), ("gasdirection"))), ((object) 0))))
            GUI.Label(new Rect(((System.Single) (width / 2)), ((System.Single) (height / numBoxes + 1)), ((System.Single) (100)), ((System.Single) (20))), ("Forward"));
        else
            GUI.Label(new Rect(((System.Single) (width / 2)), ((System.Single) (height / numBoxes + 1)), ((System.Single) (100)), ((System.Single) (20))), ("Reverse"));
        GUI.EndGroup();
        width = 300;
        GUI.BeginGroup(new Rect(((System.Single) (230)), ((System.Single) (Screen.height * 0.85f - 6)), ((System.Single) (width)), ((System.Single) (height))));
        GUI.Box(new Rect(((System.Single) (0)), ((System.Single) (0)), ((System.Single) (width)), ((System.Single) (height))), ("Status"));
        ImplH = System.Convert.ToSingle(RuntimeServices.InvokeBinaryOperator(("op_Division"), RuntimeServices.InvokeBinaryOperator(("op_Subtraction"), RuntimeServices.GetProperty(((object) RuntimeServices.GetProperty(((object) RuntimeServices.GetProperty(((object) RuntimeServices.GetProperty(((object) ((Component) this).GetComponent(typeof (DriveStraddle))), ("Implement"))), ("transform"))), ("localPosition"))), ("y")), ((object) 0.8f)), ((object) 2.6f)));
        GUI.BeginGroup(new Rect(((System.Single) (width - 70)), ((System.Single) (20)), ((System.Single) (70)), ((System.Single) (height))));
        GUI.Label(new Rect(((System.Single) (1)), ((System.Single) (1)), ((System.Single) (30)), ((System.Single) (25))), ((System.Single) (Globals.g_ImplHeight)).ToString(("#0.0")));
        GUI.Label(new Rect(((System.Single) (1)), ((System.Single) (20)), ((System.Single) (30)), ((System.Single) (25))), ((System.Single) (ImplH)).ToString(("#0.0")));
        GUI.VerticalSlider(new Rect(((System.Single) (21)), ((System.Single) (1)), ((System.Single) (15)), ((System.Single) (height))), ((System.Single) (6 - ImplH)), ((System.Single) (1)), ((System.Single) (6)));
        GUI.EndGroup();
        GUI.EndGroup();
        //--- Cam Control
        width = 150;
        GUI.BeginGroup(new Rect(((System.Single) (550)), ((System.Single) (Screen.height * 0.85f - 6)), ((System.Single) (width)), ((System.Single) (height))));
        GUI.Box(new Rect(((System.Single) (0)), ((System.Single) (0)), ((System.Single) (width)), ((System.Single) (height))), ("View"));
        GUI.BeginGroup(new Rect(((System.Single) (10)), ((System.Single) (25)), ((System.Single) (width)), ((System.Single) (height - 25))));
        ctrlPanning = false;
        if (GUI.RepeatButton(new Rect(((System.Single) (40)), ((System.Single) (0)), ((System.Single) (40)), ((System.Single) (40))), ("Up")))
        {
            pitch = pitch - 0.25f;
            ctrlPanning = true;
        }
        if (GUI.RepeatButton(new Rect(((System.Single) (40)), ((System.Single) (40)), ((System.Single) (40)), ((System.Single) (40))), ("Cent")))
        {
            pitch = 0;
            yaw = 0;
            Cam_Main.transform.eulerAngles = new Vector3(((System.Single) (0)), ((System.Single) (0)), ((System.Single) (0)));
            ctrlPanning = true;
        }
        if (GUI.RepeatButton(new Rect(((System.Single) (0)), ((System.Single) (40)), ((System.Single) (40)), ((System.Single) (40))), ("Left")))
        {
            yaw = yaw - 0.25f;
            ctrlPanning = true;
        }
        if (GUI.RepeatButton(new Rect(((System.Single) (40)), ((System.Single) (80)), ((System.Single) (40)), ((System.Single) (40))), ("Down")))
        {
            pitch = pitch + 0.25f;
            ctrlPanning = true;
        }
        if (GUI.RepeatButton(new Rect(((System.Single) (80)), ((System.Single) (40)), ((System.Single) (40)), ((System.Single) (40))), ("Right")))
        {
            yaw = yaw + 0.25f;
            ctrlPanning = true;
        }
        if (GUI.Button(new Rect(((System.Single) (80)), ((System.Single) (80)), ((System.Single) (40)), ((System.Single) (40))), ("Back")))
            yaw = 179.9f;
        if (GUI.Button(new Rect(((System.Single) (0)), ((System.Single) (0)), ((System.Single) (40)), ((System.Single) (40))), ("[FL]")))
            yaw = -45;
        if (GUI.Button(new Rect(((System.Single) (80)), ((System.Single) (0)), ((System.Single) (40)), ((System.Single) (40))), ("[FR]")))
            yaw = 45;
        GUI.EndGroup();
        GUI.EndGroup();
        Quaternion targetRot = Quaternion.Euler(pitch, yaw, 0);
        Cam_Main.transform.eulerAngles = new Vector3(((System.Single) (0)), ((System.Single) (0)), ((System.Single) (0)));
        Cam_Main.transform.Rotate(pitch, yaw, 0);
        Cam_Main.transform.localRotation = targetRot;
    }

    public virtual void CameraSwap()
    {
        System.Single yPos = default(System.Single);
        Vector3 v3 = default(Vector3);
        System.Single zPos = default(System.Single);
        Vector3 v31 = default(Vector3);
        System.Single yPos2 = default(System.Single);
        Vector3 v33 = default(Vector3);
        System.Single zPos2 = default(System.Single);
        Vector3 v34 = default(Vector3);
        if (cameramode == 0)
        {
            cameramode = 1;
            yPos = Cam_Main.transform.localPosition.y + 5;
            v3 = Cam_Main.transform.localPosition;
            v3.y = yPos;
            Cam_Main.transform.localPosition = v3;
            zPos = Cam_Main.transform.localPosition.z - 30;
            v31 = Cam_Main.transform.localPosition;
            v31.z = zPos;
            Cam_Main.transform.localPosition = v31;
            pitch = 25f;
        }
        else
        {
            cameramode = 0;
            yPos2 = Cam_Main.transform.localPosition.y - 5;
            v33 = Cam_Main.transform.localPosition;
            v33.y = yPos2;
            Cam_Main.transform.localPosition = v33;
            zPos2 = Cam_Main.transform.localPosition.z + 30;
            v34 = Cam_Main.transform.localPosition;
            v34.z = zPos2;
            Cam_Main.transform.localPosition = v34;
            pitch = 0;
        }
    }

    public virtual void Main()
    {
    }
}

/*
 * Plays back a recorded berthing run of a ship and two tugboats from a text file, driven by the
 * state field. Start opens the reader, sets timeScale to 0 and shows a prompt; the prompt's Start
 * button in OnGUI switches to Start1. In Start1, each Update reads one colon-separated line each
 * for the ship, tug1 and tug2, poses them, queues narration at certain ship positions and toggles
 * tug ropes. After the file ends, RotateToDock1 pins all three to fixed poses every frame. OnGUI
 * also holds camera buttons and shows queued messages one at a time.
 */
using System;
using System.IO;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class ShipActual : MonoBehaviour
{
    public GameObject ship;
    public ShipControls control;

    public Transform marker;

    public GameObject tug1;
    public GameObject tug2;

    /// <summary>
    /// Selects what Update plays and what OnGUI draws: Prompt, Start1, then RotateToDock1.
    /// </summary>
    public ShipDriveState state;
    public Vector3 targP;

    public GameObject theCraneLoc;

    public Camera theCam;

    public GUISkin theSkin;

    private object tug1Sc;

    private object tug2Sc;

    private object camScLook;

    private object camScOrbit;

    private Vector3 tug1Rel;

    private Vector3 tug2Rel;

    private object prev_err;

    private object integ;

    private object kI;

    private object CenterOfUniv;

    private float initxErr;

    private object initYaw;

    private object infoText;

    private Array messageQueue;

    private object sw;

    /// <summary>
    /// Opened in Start and read three lines per Update while state is Start1; closed in OnDestroy.
    /// </summary>
    private StreamReader sr;

    /// <summary>
    /// Starts non-null so the first Start1 frame passes the txt != null check; becomes null once
    /// ReadLine reaches end of file, which ends playback.
    /// </summary>
    private string txt = " ";

    private int i;

    public virtual void Start()
    {
        print("Inside the trajectory");
        // A relative path, so it resolves against the process working directory; a missing file
        // throws here.
        sr = new System.IO.StreamReader("TrajectoryFile.txt");
        prev_err = new Array(new object[]{0f,0f,0f,0f});
        integ = new Array(new object[]{0f,0f,0f,0f});
        kI = new Array(new object[]{25,25,50,50});
        CenterOfUniv = new Vector3(80,32,620);
        targP = new Vector3(0,32,0);
        state = ShipDriveState.Prompt;
        // Components are kept as object and changed through RuntimeServices.SetProperty by
        // property name, so the names "showRope", "enabled", "target" and "distance" must exist on
        // those scripts when the calls run.
        tug1Sc = tug1.GetComponent(typeof(TugboatBehavior));
        tug2Sc = tug2.GetComponent(typeof(TugboatBehavior));
        camScLook = theCam.GetComponent(typeof(SmoothLookAt));
        camScOrbit = theCam.GetComponent(typeof(PortCamControl));
        messageQueue = new Array();
        // Update and OnGUI keep running at timeScale 0, and playback advances one record per frame
        // without using deltaTime.
        Time.timeScale = 0;
        ((FillContainer) GetComponent(typeof(FillContainer))).Fill();
    }

    /// <summary>
    /// Adds an inactive message to the end of the queue; OnGUI sets its start time when it reaches
    /// the front, so dur counts from when it first shows, in real seconds.
    /// </summary>
    public virtual void Messanger(string text, float dur)
    {
        Message message = new Message();
        message.text = text;
        message.duration = dur;
        message.active = false;
        messageQueue.Push(message);
    }

    public virtual void AutoDriveToEdge()
    {
    }

    public virtual void TowToRotationPoint()
    {
    }

    public virtual void RotateToDock()
    {
    }

    public virtual void Update()
    {
        Vector3 position;
        Quaternion rotation;
        if(state == ShipDriveState.RotateToDock1)
        {
            print("Inside the dock");
            // Transform.position and rotation return struct copies, so each component is changed
            // on a copy and then written back.
            position = ship.transform.position; position.x = 70.90536f; ship.transform.position = position;
            position = ship.transform.position; position.y = 31.9999f; ship.transform.position = position;
            position = ship.transform.position; position.z = 521.869f; ship.transform.position = position;
            // These set raw quaternion x, y and z, not Euler angles, and keep w from the current
            // rotation. The pose is rewritten every frame while the state stays RotateToDock1.
            rotation = ship.transform.rotation; rotation.x = 1.052782e-06f; ship.transform.rotation = rotation;
            rotation = ship.transform.rotation; rotation.y = 0.0002933396f; ship.transform.rotation = rotation;
            rotation = ship.transform.rotation; rotation.z = -3.191795e-06f; ship.transform.rotation = rotation;
            position = tug1.transform.position; position.x = 34.71473f; tug1.transform.position = position;
            position = tug1.transform.position; position.y = 28.66789f; tug1.transform.position = position;
            position = tug1.transform.position; position.z = 499.425f; tug1.transform.position = position;
            rotation = tug1.transform.rotation; rotation.x = 0.0001277618f; tug1.transform.rotation = rotation;
            rotation = tug1.transform.rotation; rotation.y = 0.7104824f; tug1.transform.rotation = rotation;
            rotation = tug1.transform.rotation; rotation.z = -0.000613544f; tug1.transform.rotation = rotation;
            position = tug2.transform.position; position.x = 35.69596f; tug2.transform.position = position;
            position = tug2.transform.position; position.y = 28.65448f; tug2.transform.position = position;
            position = tug2.transform.position; position.z = 549.948f; tug2.transform.position = position;
            rotation = tug2.transform.rotation; rotation.x = 0.0002837669f; tug2.transform.rotation = rotation;
            rotation = tug2.transform.rotation; rotation.y = 0.6911008f; tug2.transform.rotation = rotation;
            rotation = tug2.transform.rotation; rotation.z = -0.0001307555f; tug2.transform.rotation = rotation;
        }
        if(state == ShipDriveState.Start1)
        {
            if(txt != null)
            {
                // If this returns on end of file, the state stays Start1 this frame. Next frame
                // txt is null, so this block is skipped and the check further down moves to
                // RotateToDock1.
                txt = sr.ReadLine();
                if (txt == null)
                    return;
                print(RuntimeServices.op_Addition("txt is ", txt));
                // Ship line format is x:y:z:eulerX:eulerY:eulerZ; a line with fewer than six
                // fields throws on indexing.
                string[] shipFields = txt.Split(new char[]{':'});
                position = ship.transform.position; position.x = UnityBuiltins.parseFloat(shipFields[0]); ship.transform.position = position;
                // Exact float equality on the value just parsed, so narration is queued only when
                // a record holds exactly this x. It is queued again for each record that repeats
                // it.
                if(ship.transform.position.x == -716.52f)
                {
                    string text1 = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("As the ship approaches the port, it will begin slowing down.  At the same time, ", "the captain will coordinate the dispatch of a harbor pilot.\n\n"), "The harbor pilot is intimately familiar with the water around the port and is specially "), "qualified to pilot the ship in the viscinity of the port and"), " coordinate the movement of the tugboats used to berth the ship.");
                    Messanger(text1, 5f);
                }
                else if(ship.transform.position.x == -603.198f)
                {
                    string text2 = RuntimeServices.op_Addition(RuntimeServices.op_Addition("The exact maneuver needed to berth the ship depends on the port layout and the ", "direction from which the ship arrives.\n\n"), "In this case, a straight approach will be demonstrated.");
                    Messanger(text2, 5f);
                    string text3 = RuntimeServices.op_Addition("Here the harbor pilot is using one of the tugboats to approach the ship.  As ", "the tugboat approaches, the ship further reduces speed.");
                    Messanger(text3, 5f);
                    string text4 = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("As the harbor pilot arrives with the tugboat, the incoming ship", "will slow down  further to allow the tugboat to approach and let the harbor pilot board.\n\n"), "The ship can completely stop, but in busy ports in order to save time, the pilot may board while "), "the ship is moving.");
                    Messanger(text4, 5f);
                }
                position = ship.transform.position; position.y = UnityBuiltins.parseFloat(shipFields[1]); ship.transform.position = position;
                position = ship.transform.position; position.z = UnityBuiltins.parseFloat(shipFields[2]); ship.transform.position = position;
                // The ship takes Euler angles in degrees, unlike the tug lines whose last three
                // fields go into quaternion components.
                ship.transform.eulerAngles = new Vector3(UnityBuiltins.parseFloat(shipFields[3]), UnityBuiltins.parseFloat(shipFields[4]), UnityBuiltins.parseFloat(shipFields[5]));
                txt = sr.ReadLine();
                if (txt == null)
                    return;
                string[] tug1Fields = txt.Split(new char[]{':'});
                position = tug1.transform.position; position.x = UnityBuiltins.parseFloat(tug1Fields[0]); tug1.transform.position = position;
                position = tug1.transform.position; position.y = UnityBuiltins.parseFloat(tug1Fields[1]); tug1.transform.position = position;
                position = tug1.transform.position; position.z = UnityBuiltins.parseFloat(tug1Fields[2]); tug1.transform.position = position;
                // Fields 3 to 5 become quaternion x, y and z; w keeps its current value.
                rotation = tug1.transform.rotation; rotation.x = UnityBuiltins.parseFloat(tug1Fields[3]); tug1.transform.rotation = rotation;
                rotation = tug1.transform.rotation; rotation.y = UnityBuiltins.parseFloat(tug1Fields[4]); tug1.transform.rotation = rotation;
                rotation = tug1.transform.rotation; rotation.z = UnityBuiltins.parseFloat(tug1Fields[5]); tug1.transform.rotation = rotation;
                // Tug2's line is read before tug1's rope check. On end of file here, tug1's rope
                // is not updated this frame.
                txt = sr.ReadLine();
                if (txt == null)
                    return;
                // Rope shows while tug1's x is below 80.81882. It hides only when the ship sits
                // exactly at x -36.48546, y 32; in every other case it is left unchanged.
                if (tug1.transform.position.x < 80.81882f)
                    RuntimeServices.SetProperty(tug1Sc, "showRope", true);
                else if (ship.transform.position.x == -36.48546f)
                    if (ship.transform.position.y == 32)
                        RuntimeServices.SetProperty(tug1Sc, "showRope", false);
                string[] tug2Fields = txt.Split(new char[]{':'});
                position = tug2.transform.position; position.x = UnityBuiltins.parseFloat(tug2Fields[0]); tug2.transform.position = position;
                position = tug2.transform.position; position.y = UnityBuiltins.parseFloat(tug2Fields[1]); tug2.transform.position = position;
                position = tug2.transform.position; position.z = UnityBuiltins.parseFloat(tug2Fields[2]); tug2.transform.position = position;
                rotation = tug2.transform.rotation; rotation.x = UnityBuiltins.parseFloat(tug2Fields[3]); tug2.transform.rotation = rotation;
                rotation = tug2.transform.rotation; rotation.y = UnityBuiltins.parseFloat(tug2Fields[4]); tug2.transform.rotation = rotation;
                rotation = tug2.transform.rotation; rotation.z = UnityBuiltins.parseFloat(tug2Fields[5]); tug2.transform.rotation = rotation;
                // Same rule as tug1 but with a threshold of 73.81882.
                if (tug2.transform.position.x < 73.81882f)
                    RuntimeServices.SetProperty(tug2Sc, "showRope", true);
                else if (ship.transform.position.x == -36.48546f)
                    if (ship.transform.position.y == 32)
                        RuntimeServices.SetProperty(tug2Sc, "showRope", false);
            }
            // After a full record txt holds tug2's line, so this fires only on the frame after
            // ReadLine returned null.
            if(txt == null)
            {
                state = ShipDriveState.RotateToDock1;
            }
        }
    }

    public virtual void FixedUpdate()
    {
    }

    public virtual void OnDestroy()
    {
        // sr is null if Start never ran.
        if (sr != null)
            sr.Close();
    }

    public virtual void OnDrawGizmos()
    {
    }

    public virtual void OnGUI()
    {
        // The default skin is used except where theSkin is set around the prompt and message
        // labels.
        GUI.skin = null;
        int w = 0;
        int h = 0;
        int row = 0;
        int numRows = 0;
        string text = String.Empty;
        if (state == ShipDriveState.Prompt)
        {
            text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("This simulation sequence demonstrates the arrival and berthing of ", "a container ship at a port.  While the simulation is running use the "), "buttons on the upper left corner to control your viewpoint.\n\n"), "Once you select the 'Origin', hold down the Shift button while moving the mouse to change the viewport.");
            // A 500x300 box placed 250 left and 200 above the screen centre; on 1920x1080 its
            // top-left is at (710, 340).
            GUI.BeginGroup(new Rect(Screen.width / 2 - 250, Screen.height / 2 - 200,500,300));
            GUI.skin = theSkin;
            GUI.Label(new Rect(5,5,440,190),text);
            // Switching to Start1 starts file playback on the next Update.
            if(GUI.Button(new Rect(5,200,390,100), "Start"))
            {
                state = ShipDriveState.Start1;
                print("inside start");
            }
            GUI.skin = null;
            GUI.EndGroup();
        }
        w = 130;
        h = 160;
        GUI.BeginGroup(new Rect(8,5,w,h));
        GUI.Box(new Rect(0,0,w,h),"Camera Origin");
        numRows = 5;
        row = 1;
        // Row tops use integer math, row*h/(numRows+1): with h 160 they are 26, 53, 80 and 106.
        // Each row is 160/5-2 = 30 high.
        GUI.BeginGroup(new Rect(5,row * h / (numRows + 1),w - 5,h/numRows - 2));
        if (GUI.Button(new Rect(0,5,w - 15,20),"Ship"))
        {
            // Origin buttons hand the camera to the orbit script and turn off look-at, each with
            // its own orbit distance.
            RuntimeServices.SetProperty(camScLook, "enabled", false);
            RuntimeServices.SetProperty(camScOrbit, "enabled", true);
            // transform is this component's own object, not the ship field's.
            RuntimeServices.SetProperty(camScOrbit, "target", transform);
            RuntimeServices.SetProperty(camScOrbit, "distance", 100f);
        }
        GUI.EndGroup();
        row = 2;
        GUI.BeginGroup(new Rect(5,row * h / (numRows + 1),w - 5,h/numRows - 2));
        if (GUI.Button(new Rect(0,5,w - 15,20),"Cranes"))
        {
            RuntimeServices.SetProperty(camScLook, "enabled", false);
            RuntimeServices.SetProperty(camScOrbit, "enabled", true);
            RuntimeServices.SetProperty(camScOrbit, "target", theCraneLoc.transform);
            RuntimeServices.SetProperty(camScOrbit, "distance", 15f);
        }
        GUI.EndGroup();
        row = 3;
        GUI.BeginGroup(new Rect(5,row * h / (numRows + 1),w - 5,h/numRows - 2));
        if (GUI.Button(new Rect(0,5,w - 15,20),"Tugboat 1"))
        {
            RuntimeServices.SetProperty(camScLook, "enabled", false);
            RuntimeServices.SetProperty(camScOrbit, "enabled", true);
            RuntimeServices.SetProperty(camScOrbit, "target", tug1.transform);
            RuntimeServices.SetProperty(camScOrbit, "distance", 30f);
        }
        GUI.EndGroup();
        row = 4;
        GUI.BeginGroup(new Rect(5,row * h / (numRows + 1),w - 5,h/numRows - 2));
        if (GUI.Button(new Rect(0,5,w - 15,20),"Tugboat 2"))
        {
            RuntimeServices.SetProperty(camScLook, "enabled", false);
            RuntimeServices.SetProperty(camScOrbit, "enabled", true);
            RuntimeServices.SetProperty(camScOrbit, "target", tug2.transform);
            RuntimeServices.SetProperty(camScOrbit, "distance", 30f);
        }
        GUI.EndGroup();
        GUI.EndGroup();
        // Placed at x 140, two pixels right of the first panel, which ends at 8+130 = 138.
        GUI.BeginGroup(new Rect(10 + w,5,w,h));
        GUI.Box(new Rect(0,0,w,h),"Camera Direction");
        numRows = 5;
        row = 1;
        GUI.BeginGroup(new Rect(5,row * h / (numRows + 1),w - 5,h/numRows - 2));
        if (GUI.Button(new Rect(0,5,w - 15,20),"Ship"))
        {
            // Direction buttons do the reverse: look-at on, orbit off, and only the target is set.
            RuntimeServices.SetProperty(camScLook, "enabled", true);
            RuntimeServices.SetProperty(camScOrbit, "enabled", false);
            RuntimeServices.SetProperty(camScLook, "target", transform);
        }
        GUI.EndGroup();
        row = 2;
        GUI.BeginGroup(new Rect(5,row * h / (numRows + 1),w - 5,h/numRows - 2));
        if (GUI.Button(new Rect(0,5,w - 15,20),"Tugboat 1"))
        {
            RuntimeServices.SetProperty(camScLook, "enabled", true);
            RuntimeServices.SetProperty(camScOrbit, "enabled", false);
            RuntimeServices.SetProperty(camScLook, "target", tug1.transform);
        }
        GUI.EndGroup();
        row = 3;
        GUI.BeginGroup(new Rect(5,row * h / (numRows + 1),w - 5,h/numRows - 2));
        if (GUI.Button(new Rect(0,5,w - 15,20),"Tugboat 2"))
        {
            RuntimeServices.SetProperty(camScLook, "enabled", true);
            RuntimeServices.SetProperty(camScOrbit, "enabled", false);
            RuntimeServices.SetProperty(camScLook, "target", tug2.transform);
        }
        GUI.EndGroup();
        GUI.EndGroup();
        // Messages queued before the prompt closes wait here until it does.
        if (state == ShipDriveState.Prompt)
            return;
        if (messageQueue.length > 0)
        {
            // Only the head is shown, so messages appear strictly one after another in queue
            // order.
            Message message = (Message) messageQueue[0];
            if (message.active == false)
            {
                message.active = true;
                // realtimeSinceStartup ignores timeScale, so message timing runs even with time
                // stopped.
                message.startTime = Time.realtimeSinceStartup;
            }
            if (Time.realtimeSinceStartup - message.startTime < message.duration)
            {
                GUI.skin = theSkin;
                GUI.Label(new Rect(Screen.width / 2 - 175, 15, 350, 200), message.text);
                GUI.skin = null;
            }
            else
            {
                // Once expired the head is dropped, and the next message starts its own timer on a
                // later OnGUI call. The three 5-second messages queued together show back to back
                // over about 15 seconds.
                messageQueue.Shift();
            }
        }
    }
}

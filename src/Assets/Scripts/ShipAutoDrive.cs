/*
 * Plays back a recorded berthing sequence for a ship and two tugboats, driven by a small state
 * machine and an immediate-mode GUI overlay. Start opens TrajectoryFile.txt, caches the tug and
 * camera components, sets the time scale to zero and enters the Prompt state, and OnGUI's Start
 * button then switches to Start1. In Start1 each Update reads three colon-separated lines (ship,
 * tug 1, tug 2) and writes their positions and rotations, while exact ship x values queue
 * narration messages and toggle tug ropes. When the file runs out the state becomes RotateToDock1,
 * which pins all three objects to a fixed final pose every frame. OnGUI also offers camera orbit
 * and look-at buttons and shows queued messages one at a time, timed in unscaled real time.
 */
using System;

[Serializable]
public class ShipAutoDrive : UnityEngine.MonoBehaviour {
	public UnityEngine.GameObject ship;
	public ShipControls control;
	public UnityEngine.Transform marker;
	public UnityEngine.GameObject tug1;
	public UnityEngine.GameObject tug2;
	/// <summary>
	/// Current phase. Prompt shows the intro dialog, Start1 plays the file line by line, and
	/// RotateToDock1 holds the final pose; Update and OnGUI both branch on it.
	/// </summary>
	public ShipDriveState state;
	public UnityEngine.Vector3 targP;
	public UnityEngine.GameObject theCraneLoc;
	public UnityEngine.Camera theCam;
	public UnityEngine.GUISkin theSkin;
	public UnityEngine.AudioClip drive_audio;
	public float lastTimePlayed;
	private TugboatBehavior tug1Sc;
	private TugboatBehavior tug2Sc;
	private SmoothLookAt camScLook;
	private PortCamControl camScOrbit;
	/// <summary>
	/// The fields from here down to initYaw are assigned in Start or only declared, and the methods
	/// in this class never read them.
	/// </summary>
	private UnityEngine.Vector3 tug1Rel;
	private UnityEngine.Vector3 tug2Rel;
	private object prev_err;
	private object integ;
	private object kI;
	private object CenterOfUniv;
	private float initxErr;
	private object initYaw;
	private object infoText;
	private UnityScript.Lang.Array messageQueue;
	private object sw;
	/// <summary>
	/// Opened in Start and closed in OnDestroy; Update advances it by three lines per frame while
	/// in Start1.
	/// </summary>
	private System.IO.StreamReader sr;
	/// <summary>
	/// Last line read from the trajectory file; null means the file is exhausted and stops further
	/// reads.
	/// </summary>
	private string txt;
	private System.Int32 i;
	public ShipAutoDrive() {
		// Starting non-null lets the guard in Update's Start1 branch pass on the first playback
		// frame.
		txt = " ";
	}
	public virtual void Start() {
		UnityEngine.MonoBehaviour.print("Inside the trajectory");
		// A relative path, so it resolves against the process working directory; if the file is
		// missing the constructor throws and the rest of Start does not run.
		sr = new System.IO.StreamReader("TrajectoryFile.txt");
		prev_err = new UnityScript.Lang.Array(new object[] { 0f, 0f, 0f, 0f });
		integ = new UnityScript.Lang.Array(new object[] { 0f, 0f, 0f, 0f });
		kI = new UnityScript.Lang.Array(new object[] { 25, 25, 50, 50 });
		CenterOfUniv = new UnityEngine.Vector3(80, 32, 620);
		targP = new UnityEngine.Vector3(0, 32, 0);
		// Playback waits in Prompt until the Start button in OnGUI is pressed.
		state = ShipDriveState.Prompt;
		// If a component is missing, GetComponent returns null and the cast yields null, so a
		// later use such as showRope or enabled throws.
		tug1Sc = (TugboatBehavior)tug1.GetComponent(typeof(TugboatBehavior));
		tug2Sc = (TugboatBehavior)tug2.GetComponent(typeof(TugboatBehavior));
		camScLook = (SmoothLookAt)theCam.GetComponent(typeof(SmoothLookAt));
		camScOrbit = (PortCamControl)theCam.GetComponent(typeof(PortCamControl));
		messageQueue = new UnityScript.Lang.Array();
		// Update still runs with a zero time scale, and playback steps one record per frame
		// without using delta time, so the trajectory advances anyway; the message timing in OnGUI
		// uses unscaled real time for the same reason.
		UnityEngine.Time.timeScale = 0;
		// Calls Fill by name through the UnityScript runtime, so the method is resolved only when
		// this line runs.
		UnityScript.Lang.UnityRuntimeServices.Invoke(this.GetComponent(typeof(FillContainer)), "Fill", new object[] {  }, typeof(UnityEngine.MonoBehaviour));
	}
	/// <summary>
	/// Enqueues an inactive message; OnGUI stamps its start time only when it reaches the head of
	/// the queue, so dur counts from when it first shows, not from when it was queued.
	/// </summary>
	public virtual void Messanger(string text, float dur) {
		var message = new Message();
		message.text = text;
		message.duration = dur;
		message.active = false;
		UnityScript.Lang.UnityRuntimeServices.Invoke(messageQueue, "Push", new object[] { message }, typeof(UnityEngine.MonoBehaviour));
	}
	public virtual void AutoDriveToEdge() {
	}
	public virtual void TowToRotationPoint() {
	}
	public virtual void RotateToDock() {
	}
	/// <summary>
	/// Transform.position returns a Vector3 copy, so one component is changed on the copy and the
	/// whole vector is assigned back; writing to the copy alone would leave the transform
	/// unchanged.
	/// </summary>
	private static void SetPosition(UnityEngine.Transform target, int axis, float value) {
		var position = target.position;
		position[axis] = value;
		target.position = position;
	}
	/// <summary>
	/// Indexes the quaternion directly (0 to 3 are x, y, z, w), so value is a raw quaternion
	/// component, not an Euler angle in degrees.
	/// </summary>
	private static void SetRotation(UnityEngine.Transform target, int axis, float value) {
		var rotation = target.rotation;
		rotation[axis] = value;
		target.rotation = rotation;
	}
	private static void SetLocalRotation(UnityEngine.Transform target, int axis, float value) {
		var rotation = target.localRotation;
		rotation[axis] = value;
		target.localRotation = rotation;
	}
	public virtual void Update() {
		// Checked before the Start1 branch, so a switch to RotateToDock1 made during playback
		// takes effect on the following frame and then repeats every frame.
		if (state == ShipDriveState.RotateToDock1) {
			UnityEngine.MonoBehaviour.print("Inside the dock");
			// Writes only x, y and z of each rotation; the w component keeps whatever value the
			// last played frame left.
			SetPosition(ship.transform, 0, 70.90536f);
			SetPosition(ship.transform, 1, 31.9999f);
			SetPosition(ship.transform, 2, 521.869f);
			SetRotation(ship.transform, 0, 1.052782e-006f);
			SetRotation(ship.transform, 1, 0.0002933396f);
			SetRotation(ship.transform, 2, -3.191795e-006f);
			SetPosition(tug1.transform, 0, 34.71473f);
			SetPosition(tug1.transform, 1, 28.66789f);
			SetPosition(tug1.transform, 2, 499.425f);
			SetRotation(tug1.transform, 0, 0.0001277618f);
			SetRotation(tug1.transform, 1, 0.7104824f);
			SetRotation(tug1.transform, 2, -0.000613544f);
			SetPosition(tug2.transform, 0, 35.69596f);
			SetPosition(tug2.transform, 1, 28.65448f);
			SetPosition(tug2.transform, 2, 549.948f);
			SetRotation(tug2.transform, 0, 0.0002837669f);
			SetRotation(tug2.transform, 1, 0.6911008f);
			SetRotation(tug2.transform, 2, -0.0001307555f);
			this.audio.Stop();
		}
		// Each frame consumes a group of three lines: ship, then tug 1, then tug 2, each with six
		// colon-separated fields, position x, y, z followed by rotation components x, y, z.
		if (state == ShipDriveState.Start1) {
			if (txt != null) {
				try {
					txt = sr.ReadLine();
				} catch (System.Exception) {
					// On a read error txt keeps the previous line, so the rest of this frame still
					// parses that line before the new state applies.
					state = ShipDriveState.RotateToDock1;
				}
				if (txt == null) {
					state = ShipDriveState.RotateToDock1;
					return;
				}
				System.String[] shipFields = null;
				if (txt != null) {
					shipFields = txt.Split(new System.Char[] { ':' });
				}
				// The ship's x is applied first; the narration checks below compare the parsed
				// field, not the transform.
				SetPosition(ship.transform, 0, UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[0]));
				if (!this.audio.isPlaying) {
					this.audio.clip = drive_audio;
					this.audio.Play();
				}
				// Ship x values at or above -183 play the drive sound at 0.1 volume, lower values
				// at full volume; for example x = -200 gives 1 and x = -150 gives 0.1.
				if (UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[0]) >= -183) {
					this.audio.volume = 0.1f;
				} else {
					this.audio.volume = 1;
				}
				// Narration fires only when the parsed x equals one of these values exactly, so
				// each message depends on that exact number appearing in a line of the file.
				if (UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[0]) == -712.4781f) {
					var text = "As the ship approaches the port, it will begin slowing down.  At the same time, " + "the captain will coordinate the dispatch of a harbor pilot.\n\n" + "The harbor pilot is intimately familiar with the water around the port and is specially " + "qualified to pilot the ship in the viscinity of the port and" + " coordinate the movement of the tugboats used to berth the ship.";
					Messanger(text, 3);
				} else if (UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[0]) == -599.9265f) {
					var text = "The exact maneuver needed to berth the ship depends on the port layout and the " + "direction from which the ship arrives.\n\n" + "In this case, a straight approach will be demonstrated.";
					Messanger(text, 3);
				} else if (UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[0]) == -525.8751f) {
					var text = "Here the harbor pilot is using one of the tugboats to approach the ship.  As " + "the tugboat approaches, the ship further reduces speed.";
					Messanger(text, 5);
				} else if (UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[0]) == -456.6505f) {
					var text = "As the harbor pilot arrives with the tugboat, the incoming ship" + "will slow down  further to allow the tugboat to approach and let the harbor pilot board.\n\n" + "The ship can completely stop, but in busy ports in order to save time, the pilot may board while " + "the ship is moving.";
					Messanger(text, 5);
				} else if (UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[0]) == -262.802f) {
					var text = "Once the harbor pilot is boarded and in control of the ship, additional tugboats are dispatched" + " to help with the berthing maneuver.\n\n" + "The tugboat that ferried the harbor pilot will take the right towing position.\n\n" + "One additional tugboat is dispatched to help tow the ship.";
					Messanger(text, 3);
					text = "The first tugboat will be pulling this ship from the right side.\n\n" + "The second tugboat will maneuver to a similar towing position on the left side.";
					Messanger(text, 3);
				} else if (UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[0]) == -179.4984f) {
					// Tug positions are written later in this method, so this test sees the tug 1
					// pose from the previous frame's line.
					if (tug1.transform.position.x == -95.44186f) {
						tug1Sc.showRope = true;
					}
					var text = "Tugboats move relatively slow but have powerful engines.";
					Messanger(text, 2);
				}
				// Unlike the tug 1 test, this runs for every ship line, regardless of the ship's
				// x.
				if (tug2.transform.position.x == -193.4217f) {
					tug2Sc.showRope = true;
				}
				if (UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[0]) == -159.0009f) {
					var text = "With both tugboats in place, the ship is slowly towed towards the berth.\n\n" + "Depending on the size of the ship and the layout of the port, the harbor pilot " + "may partially use the ship's engines to help the tugboats tow the ship.";
					Messanger(text, 5);
				} else if (UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[0]) == -35.71976f) {
					if (tug1.transform.position.x == -77.09319f) {
						tug1Sc.showRope = false;
					}
					if (tug2.transform.position.x == -50.43022f) {
						tug2Sc.showRope = false;
					}
					var text = "Once the ship is near the berth, the tow cables are released and the tugboats will " + "now maneuver so they can push the boat sideways towards the berth.\n\n" + "Some ships have small engines that can produce sideways thrust; here the tugboats will carefully" + " push the ship on its side.";
					Messanger(text, 5);
				} else if (UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[0]) == -25.0236f) {
					var text = "All maneuvers involving multiple tugboats require careful coordination. " + "It is the responsibility of the harbor pilot to coordinate the movement of " + "the tugboats and ensure the ship is moved as necessary.\n\nIt takes years of " + "experience to master the process, but it is always a stressful job.";
					Messanger(text, 5);
				} else if (UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[0]) == 48.17292f) {
					var text = "When the ship is near enough, ropes can be used to fine tune its placement" + " and secure it to eliminate any movement during loading and unloading.\n\n" + "The ship is now docked.  A port specialist will now board in order to " + "negotiate the logistics of the unloading and loading process.";
					Messanger(text, 5);
				} else if (UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[0]) == 70.89649f) {
					var text = "This demonstration is now completed!";
					// A duration of 9999 seconds keeps this last message on screen for the rest of
					// the session.
					Messanger(text, 9999);
				}
				SetPosition(ship.transform, 1, UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[1]));
				SetPosition(ship.transform, 2, UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[2]));
				// The ship is rotated in local space, while both tugs below use world rotation.
				SetLocalRotation(ship.transform, 0, UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[3]));
				SetLocalRotation(ship.transform, 1, UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[4]));
				UnityEngine.Debug.Log(("The transform local rotation of y is : " + ship.transform.localRotation.y + " " + shipFields[4] + " " + ship.transform.rotation.y));
				SetLocalRotation(ship.transform, 2, UnityScript.Lang.UnityBuiltins.parseFloat(shipFields[5]));
				// The two tug lines follow the ship line in the same group; if the file ends
				// partway through a group, the objects not yet read keep their previous pose.
				txt = sr.ReadLine();
				if (txt == null) {
					state = ShipDriveState.RotateToDock1;
					return;
				}
				System.String[] tug1Fields;
				tug1Fields = txt.Split(new System.Char[] { ':' });
				SetPosition(tug1.transform, 0, UnityScript.Lang.UnityBuiltins.parseFloat(tug1Fields[0]));
				SetPosition(tug1.transform, 1, UnityScript.Lang.UnityBuiltins.parseFloat(tug1Fields[1]));
				SetPosition(tug1.transform, 2, UnityScript.Lang.UnityBuiltins.parseFloat(tug1Fields[2]));
				SetRotation(tug1.transform, 0, UnityScript.Lang.UnityBuiltins.parseFloat(tug1Fields[3]));
				SetRotation(tug1.transform, 1, UnityScript.Lang.UnityBuiltins.parseFloat(tug1Fields[4]));
				SetRotation(tug1.transform, 2, UnityScript.Lang.UnityBuiltins.parseFloat(tug1Fields[5]));
				txt = sr.ReadLine();
				if (txt == null) {
					state = ShipDriveState.RotateToDock1;
					return;
				}
				System.String[] tug2Fields;
				tug2Fields = txt.Split(new System.Char[] { ':' });
				SetPosition(tug2.transform, 0, UnityScript.Lang.UnityBuiltins.parseFloat(tug2Fields[0]));
				SetPosition(tug2.transform, 1, UnityScript.Lang.UnityBuiltins.parseFloat(tug2Fields[1]));
				SetPosition(tug2.transform, 2, UnityScript.Lang.UnityBuiltins.parseFloat(tug2Fields[2]));
				SetRotation(tug2.transform, 0, UnityScript.Lang.UnityBuiltins.parseFloat(tug2Fields[3]));
				SetRotation(tug2.transform, 1, UnityScript.Lang.UnityBuiltins.parseFloat(tug2Fields[4]));
				SetRotation(tug2.transform, 2, UnityScript.Lang.UnityBuiltins.parseFloat(tug2Fields[5]));
			}
			// Also reached when txt was already null on entry and the read block was skipped.
			if (txt == null) {
				state = ShipDriveState.RotateToDock1;
			}
		}
	}
	/// <summary>
	/// Releases the file handle opened in Start; the null check covers the case where Start never
	/// ran or the open failed.
	/// </summary>
	public virtual void OnDestroy() {
		if (sr != null) {
			sr.Close();
		}
	}
	public virtual void OnDrawGizmos() {
	}
	public virtual void OnGUI() {
		// The skin is set to theSkin only around the prompt and message labels and reset right
		// after, so the camera panels draw with the default skin.
		UnityEngine.GUI.skin = null;
		System.Int32 w = 0;
		System.Int32 h = 0;
		System.Int32 row = 0;
		System.Int32 numRows = 0;
		string finishString = string.Empty;
		if (state == ShipDriveState.Prompt) {
			finishString = "This simulation sequence demonstrates the arrival and berthing of " + "a container ship at a port.  While the simulation is running use the " + "buttons on the upper left corner to control your viewpoint.\n\n" + "Once you select the 'Origin', hold down the Shift button while moving the mouse to change the viewport.";
			// Centres a 500 by 300 box by offsetting half its size from the screen centre.
			UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 250, UnityEngine.Screen.height / 2 - 200, 500, 300));
			UnityEngine.GUI.skin = theSkin;
			UnityEngine.GUI.Label(new UnityEngine.Rect(5, 5, 440, 190), finishString);
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(5, 200, 390, 100), "Start")) {
				// Takes effect in the next Update, which begins reading the trajectory.
				state = ShipDriveState.Start1;
				UnityEngine.MonoBehaviour.print("inside start");
			}
			UnityEngine.GUI.skin = null;
			UnityEngine.GUI.EndGroup();
		}
		w = 130;
		h = 160;
		UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(8, 5, w, h));
		UnityEngine.GUI.Box(new UnityEngine.Rect(0, 0, w, h), "Camera Origin");
		numRows = 5;
		row = 1;
		// Rows are spaced at row times h over numRows plus one, with integer division: h = 160 and
		// numRows = 5 give y offsets of 26, 53, 80 and 106 for rows 1 to 4, each 30 pixels tall
		// (160 / 5 - 2).
		UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(5, row * h / (numRows + 1), w - 5, h / numRows - 2));
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(0, 5, w - 15, 20), "Ship")) {
			// Each origin button turns the look-at script off and the orbit script on, so only one
			// camera script drives the camera at a time.
			camScLook.enabled = false;
			camScOrbit.enabled = true;
			// Orbits this component's own transform, not the ship field, at 100 units.
			camScOrbit.target = this.transform;
			camScOrbit.distance = 100;
		}
		UnityEngine.GUI.EndGroup();
		row = 2;
		UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(5, row * h / (numRows + 1), w - 5, h / numRows - 2));
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(0, 5, w - 15, 20), "Cranes")) {
			camScLook.enabled = false;
			camScOrbit.enabled = true;
			camScOrbit.target = theCraneLoc.transform;
			camScOrbit.distance = 15;
		}
		UnityEngine.GUI.EndGroup();
		row = 3;
		UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(5, row * h / (numRows + 1), w - 5, h / numRows - 2));
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(0, 5, w - 15, 20), "Tugboat 1")) {
			camScLook.enabled = false;
			camScOrbit.enabled = true;
			camScOrbit.target = tug1.transform;
			camScOrbit.distance = 30;
		}
		UnityEngine.GUI.EndGroup();
		row = 4;
		UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(5, row * h / (numRows + 1), w - 5, h / numRows - 2));
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(0, 5, w - 15, 20), "Tugboat 2")) {
			camScLook.enabled = false;
			camScOrbit.enabled = true;
			camScOrbit.target = tug2.transform;
			camScOrbit.distance = 30;
		}
		UnityEngine.GUI.EndGroup();
		UnityEngine.GUI.EndGroup();
		UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(10 + w, 5, w, h));
		UnityEngine.GUI.Box(new UnityEngine.Rect(0, 0, w, h), "Camera Direction");
		numRows = 5;
		row = 1;
		UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(5, row * h / (numRows + 1), w - 5, h / numRows - 2));
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(0, 5, w - 15, 20), "Ship")) {
			// Direction buttons do the reverse: enable the look-at script, disable orbiting, and
			// set what the camera points at.
			camScLook.enabled = true;
			camScOrbit.enabled = false;
			camScLook.target = this.transform;
		}
		UnityEngine.GUI.EndGroup();
		row = 2;
		UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(5, row * h / (numRows + 1), w - 5, h / numRows - 2));
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(0, 5, w - 15, 20), "Tugboat 1")) {
			camScLook.enabled = true;
			camScOrbit.enabled = false;
			camScLook.target = tug1.transform;
		}
		UnityEngine.GUI.EndGroup();
		row = 3;
		UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(5, row * h / (numRows + 1), w - 5, h / numRows - 2));
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(0, 5, w - 15, 20), "Tugboat 2")) {
			camScLook.enabled = true;
			camScOrbit.enabled = false;
			camScLook.target = tug2.transform;
		}
		UnityEngine.GUI.EndGroup();
		UnityEngine.GUI.EndGroup();
		// Returns before the message code, so queued messages do not start their timers while the
		// intro dialog is showing.
		if (state == ShipDriveState.Prompt) {
			return;
		}
		if (messageQueue.length > 0) {
			// Only the head of the queue is drawn; the first draw marks it active and stamps the
			// time it started.
			var message = (Message)messageQueue[0];
			if (message.active == false) {
				message.active = true;
				message.startTime = UnityEngine.Time.realtimeSinceStartup;
			}
			// realtimeSinceStartup ignores the zero time scale set in Start, so durations elapse
			// in wall-clock seconds.
			if (UnityEngine.Time.realtimeSinceStartup - message.startTime < message.duration) {
				UnityEngine.GUI.skin = theSkin;
				UnityEngine.GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 175, 15, 350, 200), message.text);
				UnityEngine.GUI.skin = null;
			} else {
				// Removes the expired head; the next message is activated and timed on a later
				// OnGUI call.
				messageQueue.Shift();
			}
		}
	}
	public virtual void Main() {
	}
}
[Serializable]
public class ShipContSpec {
	public System.Int32[] contRows;
	public System.Int32[] contCols;
	public System.Int32[] contHei;
	public System.Int32[] contTypes;
}
[Serializable]
public class ShipParseInfo {
	public System.Int32 numContainers;
	public UnityEngine.Vector3 initPos;
	public float initHdg;
	public ShipContSpec[] contSpecs;
}

/*
 * Drives a truck through a fixed sequence: after a 5 second delay it follows a road-network path
 * to a waiting area, idles until OkToPark is set, drives to a parking spot, idles until OkToGo is
 * set, then drives to an exit and brakes forever. Paths come from a NetworkScript on the object
 * named TruckNetwork. Each waypoint is chased by calling MoveToPointDirect every frame until the
 * tracking point is within 2 units of it. The two flags are only ever set true from outside this
 * class.
 */
using UnityEngine;
using System.Collections;

public class AIRoadTruck : MonoBehaviour {
	public Transform TrackPoint;
	public DriveRoadTruck DriveScript;
	public GameObject SafetyBubble;
	
	public float SpeedLimit;
	
	
	public float GasLevel;
	
	public float myVelocity;
	
	public float tts;
	public float dist;
	public float vel;
	
	public bool OkToGo;
	public bool OkToPark;
	
	public Transform ContainerPoint;
	public Vector3 WaitToParkArea;
	public Vector3 ExitPoint;
	public Vector3 ParkingSpot;
	
	/// <summary>
	/// Awake runs before Start, so the three fixed world positions and both cleared flags are in
	/// place before DriveAI begins.
	/// </summary>
	public void Awake() {
		WaitToParkArea = new Vector3(425,32,380);
		ParkingSpot = new Vector3(480,32,380);
		ExitPoint = new Vector3(655,32,430);
		OkToPark = false;
		OkToGo = false;
	}
	
	// Use this for initialization
	public void Start () {
		// DriveRoadTruck and GlobalInterface must be on the same object, because DriveAI writes
		// GI.ObjectText without a null check.
		DriveScript = this.GetComponent("DriveRoadTruck") as DriveRoadTruck;
		GI = this.GetComponent("GlobalInterface") as GlobalInterface;
		SpeedLimit = 7;
		GasLevel = 0;
		
		TruckGoal = TruckHighLevel.MoveToLoad;
		TruckSubTask = TruckOpStates.Transition;
		
		// Needs a scene object named exactly TruckNetwork; otherwise Find returns null and the
		// GetComponent call on it throws.
		TruckNetwork = GameObject.Find("TruckNetwork").GetComponent("NetworkScript") as NetworkScript;
		CurTask = TaskStatus.NoTask;
		
		StartCoroutine(DriveAI());
	}
	
	public void Update() {
		// Only a readout; the steering and gas logic read the speed again themselves.
		myVelocity = ((Rigidbody)this.GetComponent(typeof(Rigidbody))).velocity.magnitude;
	}
	
	
	
	private NetworkScript TruckNetwork;
	
	public TruckHighLevel TruckGoal;
	public TruckOpStates TruckSubTask;
	
	private GlobalInterface GI;
	
	public TaskStatus CurTask;
	
	public IEnumerator DriveAI() {
		var i = 0;
		OkToGo = false;
		
		yield return new WaitForSeconds(5);
	//WaitToParkArea
		GI.ObjectText = "Move To Parking Wait Spot";
		UnityScript.Lang.Array Route = new UnityScript.Lang.Array();
		if (TruckNetwork != null) {
			Route = TruckNetwork.FindPath(TrackPoint.position, WaitToParkArea);
			i = 0;
			if (Route == null) {
				print("Error Null Route");
				yield break;
			}
			// i counts waypoints, so i >= Route.length holds only on the last one, the only point
			// where MoveToPointDirect may brake to a stop.
			foreach (object wp in Route) {
				i++;
				while (Vector3.Distance(TrackPoint.position, (Vector3)wp) > 2) {
					MoveToPointDirect((Vector3)wp, (i >= Route.length));
					yield return null;
				}
			}
		}
		
		//Wait Until Ok To Park
		GI.ObjectText = "Waiting for ParkingSpot";
		// Yielding each frame turns this into a poll of the flag while the brakes stay on.
		while (!OkToPark) {
			Idle();
			yield return null;
		}
		//MoveToParkingSpot
		GI.ObjectText = "Moving To Parking Spot";
		if (TruckNetwork != null) {
			Route = TruckNetwork.FindPath(TrackPoint.position, ParkingSpot);
			i = 0;
			
			if (Route == null) {
				print("Error Null Route");
				yield break;
			}
			
			foreach (object wp in Route) {
				i++;
				while (Vector3.Distance(TrackPoint.position, (Vector3)wp) > 2) {
					MoveToPointDirect((Vector3)wp, (i >= Route.length));
					yield return null;
				}
			}
		}
		
		
		GI.ObjectText = "Wait for Container";
		while (!OkToGo) {
			Idle();
			yield return null;
		}
		
		yield return new WaitForSeconds(3);
		GI.ObjectText = "MoveToExit";
		if (TruckNetwork != null) {
			Route = TruckNetwork.FindPath(TrackPoint.position, ExitPoint);
			i = 0;
			
			if (Route == null) {
				print("Error Null Route");
				yield break;
			}
			
			foreach (object wp in Route) {
				i++;
				while (Vector3.Distance(TrackPoint.position, (Vector3)wp) > 2) {
					MoveToPointDirect((Vector3)wp, (i >= Route.length));
					yield return null;
				}
			}
		}
		
		//force to idle
		while(true) {
			// Keeps braking every frame so the truck never drifts after reaching the exit.
			Idle();
			yield return null;
		}
	}
	
	public bool CheckForCollisions() {
		//check if something in safety bubble
		return (SafetyBubble.GetComponent("VehicleCollision") as VehicleCollision).collisionStatus;
	}
	
	public void Idle() {
		DriveScript.SetSteer(0);
		DriveScript.SetGas(0);
		DriveScript.Brake();
	}
	
	
	/// <summary>
	/// Plans from transform.position rather than TrackPoint, and sets CurTask to Done on success,
	/// on a null route and when no network exists, so a caller can poll CurTask to know when it
	/// finished.
	/// </summary>
	public IEnumerator NetworkMove(Vector3 Destination) {
		CurTask = TaskStatus.InProgress;
		print("Starting Network Move");
		UnityScript.Lang.Array Route = null;
		var i = 1;
		if (TruckNetwork != null) {
			Route = TruckNetwork.FindPath(this.transform.position, Destination);
			if (Route == null) {
				print("Error Null Route");
				CurTask = TaskStatus.Done;
				yield break;
			}
			print("Found Route, length: " + Route.length);
			foreach (object wp in Route) {
				while (Vector3.Distance(this.transform.position, (Vector3)wp) > 2) {
					MoveToPointDirect((Vector3)wp, i == Route.length);
					yield return null;
				}
				i++;
			}
		} else {
			print("Could not find Road Network for " + this.name);
		}
		CurTask = TaskStatus.Done;
	}
	
	public void MoveToPointDirect(Vector3 targetpoint, bool isEnd) {
		
		// The safety bubble overrides everything, even mid-route, and leaves GasLevel as it was.
		if (CheckForCollisions()) {
			//stop if something in front of vehicle
			print("Avoiding Collision");
			DriveScript.SetSteer(0);
			DriveScript.SetGas(0);
			DriveScript.Brake();
		} else {
			//Not stopping due to collisions
			
			var targ = new Vector3(0,0,0);
			
			
			var diff = new Vector3(0,0,0);
			
			targ = targetpoint;
			targ.y = 0;
			var tp = TrackPoint.position;
			tp.y = 0;
			
			diff = targ - tp;
			
			dist = diff.magnitude;
			
			vel = ((Rigidbody)this.GetComponent(typeof(Rigidbody))).velocity.magnitude;
			
			// Time-to-stop heuristic: with dist 10 and vel 5, tts is 0.4, below 2, so the final
			// waypoint triggers braking. At rest vel is 0, so tts becomes infinite and the truck
			// accelerates.
			tts = dist/(vel*vel);
			
			
			if (((tts<2) && isEnd) || (vel>SpeedLimit)) {
				print("Stopping");
				GasLevel = 0;
				DriveScript.Brake();
			} else {
				DriveScript.ResetBrake();
				// Gas rises by 3 per second with no cap here, for example 6 after 2 seconds. It
				// drops back to 0 whenever braking is triggered.
				GasLevel += Time.deltaTime*3;
			}
			var steer = SteerControl(targetpoint, 1);
			DriveScript.SetSteer(steer);
			DriveScript.SetGas(GasLevel);
		}
		
	}
	/// <summary>
	/// Proportional steering. It takes the unsigned angle in degrees between the heading and the
	/// target and multiplies it by 0.8. The cross product's y sign chooses the side, and a positive
	/// value means the target is to the right. dir = -1 would measure against the reversed heading.
	/// </summary>
	public float SteerControl(Vector3 targ, int dir) {
		//ignore height
		
		targ.y = 0;
		var src = TrackPoint.position;
		src.y = 0;
		
		
		//find diff
		var diff = targ - src;
		var dist = diff.magnitude;
		diff.Normalize();
		//find angle diff
		
		
		var dotp = Mathf.Clamp(Vector3.Dot(diff, dir*transform.forward), -1f, 1f);
		
		// The dot product is clamped first so rounding never pushes Acos outside [-1, 1]. Dividing
		// the radians by Deg2Rad yields degrees.
		var angle = Mathf.Acos(dotp)/Mathf.Deg2Rad;
		
		var err = angle;
		
		var kp = .8f;
		var steer = 0.0f;
		
		
		
		if (Vector3.Cross(dir*transform.forward,diff). y >0) {
			steer = (kp*err);
		} else {
			steer = (-kp*err);
		}
		
		// A 30 degree error gives exactly 24. A 45 degree error gives 36, which is clamped to 24.
		return Mathf.Clamp(steer, -24.0f, 24.0f);
	}
}

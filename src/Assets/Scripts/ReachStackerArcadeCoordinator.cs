/*
 * Runs a timed arcade round around one reach stacker. Start gives the machine control and spawns a
 * road truck. The GameLoop coroutine then repeatedly picks a target container. It awards 100
 * points when the container's transform gains a parent, and a precision bonus when it comes back
 * down within 1 unit of the truck's container point; it then releases that truck and spawns the
 * next one. Each frame, Update ties control to the pause menu and game-over state, counts time,
 * and ends the round on distance or timeout. OnGUI draws the score, time, warnings and target
 * markers, or passes the final score to the pause menu. Other components are reached by name
 * through runtime property calls.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;
[System.Serializable]
public class ReachStackerArcadeCoordinator : MonoBehaviour {
	public GameObject ReachStacker;
	public Transform[] RoadTruckTemplate;
	public Transform HighlighterTemplate;
	public float RoadTruckInterarrival;
	public int MaxRoadTrucks;
	/// <summary>
	/// Collects each truck spawned by CreateTruck, in spawn order.
	/// </summary>
	public Array RoadTrucks;
	public int Score;
	
	public GUISkin customSkin;
	public GUISkin warningSkin;
	/// <summary>
	/// Number of ShowWarning coroutines still running; OnGUI shows thewarning while this is above
	/// zero.
	/// </summary>
	public int warnings;
	public string thewarning;
	public GameObject reticle;
	public Transform myRoadTruck;
	public float gametime;
	public bool gameOver;
	public int EndTime;
	public Transform[] Cameras;
	public GameObject TargetContainer;
	public float Interarrival;
	public Camera reachCamera;
	public Camera miniCamera;
	public Texture2D reticleTexture;
	public Texture2D arrowTexture;
	public Texture2D ulcTexture;
	public Texture2D urcTexture;
	public Texture2D llcTexture;
	public Texture2D lrcTexture;
	public Texture2D minimapTexture;
	
	public virtual void Update () {
		ManageLists();
		// Control is granted only while the pause menu reports started and the round is not over;
		// it is re-evaluated every frame, so pausing or ending removes control at once.
		if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(GetComponent("PauseMenu"), "started")) && !this.gameOver)
			RuntimeServices.SetProperty(ReachStacker.GetComponent("GlobalInterface"), "isControlled", true);
		else
			RuntimeServices.SetProperty(ReachStacker.GetComponent("GlobalInterface"), "isControlled", false);
		gametime += UnityEngine.Time.deltaTime;
		// Within 100 units of (470,32,310) nothing happens. Between 100 and 130, for example at
		// 115, a one-second warning starts. Beyond 130 the round ends. A new warning coroutine
		// starts every frame spent outside, so the counter can climb well above 1.
		if (!(UnityEngine.Vector3.Distance(ReachStacker.transform.position, new UnityEngine.Vector3(470,32,310)) <= 100))
		{
		StartCoroutine(ShowWarning("Get Back to Work!",1));
		if (!(UnityEngine.Vector3.Distance(ReachStacker.transform.position, new UnityEngine.Vector3(470,32,310)) <= 130))
			gameOver = true;
		}
		// gameOver is not cleared here, so once gametime reaches EndTime (360, set in Start) the
		// round stays over.
		if (!(gametime < this.EndTime))
			this.gameOver = true;
	}
	
	public virtual void Start () {
		RuntimeServices.SetProperty(ReachStacker.GetComponent("GlobalInterface"), "isControlled", true);
		RuntimeServices.SetProperty(ReachStacker.GetComponent("GlobalInterface"), "isCameraActive", true);
		RuntimeServices.SetProperty(ReachStacker.GetComponent("GlobalInterface"), "isSelected", true);
		// The first truck must exist before GameLoop runs, because the loop reads that truck's
		// container point.
		myRoadTruck = CreateTruck();
		StartCoroutine(GameLoop());
		this.gametime = 0;
		this.gameOver = false;
		this.EndTime = 360;
	}
	
	public virtual IEnumerator GameLoop() {
		// TargetPickedUp pays the 100 points once per target; both flags are reset together when a
		// placement succeeds.
		bool TargetPickedUp = false;
		bool PlacedOnTruck = false;
		float dist;
		while (true)
		{
			if (TargetContainer == null)
				PickContainer();
			// If PickContainer found nothing in its 100 tries, the loop waits a frame and tries
			// again.
			if (TargetContainer == null) { yield return null; continue; }
			if (!(TargetPickedUp) && !(TargetContainer.transform.parent == null))
			{
				TargetPickedUp = true;
				Score += 100;
			}
			// The placement check runs whenever the container has no parent, measuring its
			// position against the truck's ContainerPoint.
			if (!(PlacedOnTruck) && TargetContainer.transform.parent == null)
			{
				dist = UnityEngine.Vector3.Distance((Vector3)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(myRoadTruck.GetComponent("AIRoadTruck"), "ContainerPoint"), "position"), TargetContainer.transform.position);
				// A placement counts only when the container is under 1 unit away.
				if (!(dist >= 1))
				{
					RuntimeServices.SetProperty(myRoadTruck.GetComponent("AIRoadTruck"), "OkToGo", true);
					PlacedOnTruck = true;
					// The bonus scales with accuracy: at dist 0.2 it adds (1-0.2)*500 = 400, and
					// the sum is truncated to int.
					Score = (int)(Score + (1 - dist) * 500);
					// Clearing the target makes the next frame pick a new container, and the new
					// truck becomes the one measured against.
					TargetPickedUp = false;
					PlacedOnTruck = false;
					TargetContainer = null;
					myRoadTruck = CreateTruck();
				}
			}
			yield return null;
		}
	}
	
	public virtual void PickContainer() {
		Vector3 pos;
		int i;
		int tries = 0;
		// Random.Range with int arguments excludes 10, so i runs from 4 to 9.
		while (TargetContainer == null && tries++ < 100)
		{
			i = (int)UnityEngine.Mathf.Floor(UnityEngine.Random.Range(4,10));
			// Asks the Globals component for a position with arguments 10, i, 7, 1, then lifts it
			// 30 units so a ray can be cast straight down.
			pos = (Vector3)UnityRuntimeServices.Invoke(GetComponent("Globals"), "CalcContainerPosition", new object[] { 10, i, 7, 1 }, typeof(MonoBehaviour));
			pos += new UnityEngine.Vector3(0,30,0);
			RaycastHit hit;
			if (UnityEngine.Physics.Raycast(pos, -UnityEngine.Vector3.up, out hit))
			if (!((hit.point.y <= 33)))
			{
				TargetContainer = hit.transform.gameObject;
				break;
			}
		}
		if (!((TargetContainer == null)))
			TargetContainer.transform.parent = null;
	}
	
	public virtual void Awake () {
		RoadTrucks = new Array();
		Score = 0;
		thewarning = string.Empty;
	}
	
	public virtual IEnumerator ShowWarning(string warning, float duration) {
		// Overlapping calls each hold the counter up for their own duration, but they share one
		// text, so the latest call's text is the one shown.
		warnings += 1;
		thewarning = warning;
		yield return new WaitForSeconds(duration);
		warnings -= 1;
	}
	
	public virtual UnityEngine.Transform CreateTruck() {
		Transform result;
		int i;
		Quaternion rot;
		rot = UnityEngine.Quaternion.Euler(0,90,0);
		// Random.Range with int arguments excludes the upper bound, so i always indexes within the
		// array, which needs at least one template.
		i = (int)UnityEngine.Mathf.Floor(UnityEngine.Random.Range(0, RoadTruckTemplate.Length));
		result = (Transform)UnityEngine.Object.Instantiate(RoadTruckTemplate[i], new UnityEngine.Vector3(385,32,380), rot);
		AddRoadTruck(result);
		// The AIRoadTruck component gets its OkToPark flag and three fixed points; the truck
		// itself is spawned at (385,32,380).
		RuntimeServices.SetProperty(result.GetComponent("AIRoadTruck"), "OkToPark", true);
		RuntimeServices.SetProperty(result.GetComponent("AIRoadTruck"), "WaitToParkArea", new UnityEngine.Vector3(425,32,380));
		RuntimeServices.SetProperty(result.GetComponent("AIRoadTruck"), "ParkingSpot", new UnityEngine.Vector3(480,32,380));
		RuntimeServices.SetProperty(result.GetComponent("AIRoadTruck"), "ExitPoint", new UnityEngine.Vector3(655,32,430));
		return result;
	}
	
	public virtual void AddRoadTruck(UnityEngine.Transform newTruck) {
		RoadTrucks.Add(newTruck);
	}
	
	/// <summary>
	/// Inverse-transform sampling: -ln(1-v)/lambda gives an exponential value with mean 1/lambda. v
	/// == 1 is mapped to 0 because ln(0) is infinite. For example, v = 0.5 and lambda = 2 give
	/// about 0.693/2 = 0.347.
	/// </summary>
	public virtual float GetExponential(float lambda) {
		float result;
		float v;
		v = UnityEngine.Random.value;
		if (((v == 1)))
			v = 0;
		result = (-1) * UnityEngine.Mathf.Log(1 - v)/lambda;
		return result;
	}
	
	public virtual void OnGUI () {
		// Sepia is switched off on every GUI pass and turned back on only while the pause menu is
		// in menu mode.
		foreach (Transform c in Cameras)
			RuntimeServices.SetProperty(c.GetComponent("SepiaToneEffect"), "enabled", false);
		if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(GetComponent("PauseMenu"), "menuMode")))
		{
			foreach (Transform c in Cameras)
				RuntimeServices.SetProperty(c.GetComponent("SepiaToneEffect"), "enabled", true);
		}
		else
		{
			if (this.gameOver)
			{
				// Once the round is over, no HUD is drawn; only the game-over flag and the score
				// are handed to the pause menu.
				RuntimeServices.SetProperty(GetComponent("PauseMenu"), "gameOver", true);
				RuntimeServices.SetProperty(GetComponent("PauseMenu"), "finalScore", Score);
			}
			else
			{
				GUI.skin = customSkin;
				// Scales a 1024x768 layout to the real screen. On a 2048x1536 screen, for example,
				// the score label at x 924 is drawn at 1848.
				Matrix4x4 myMatrix = UnityEngine.Matrix4x4.TRS(UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, new UnityEngine.Vector3(1.0f * (UnityEngine.Screen.width / 1024.0f),1.0f * (UnityEngine.Screen.height / 768.0f),1));
				GUI.matrix = myMatrix;
				GUI.Label(new UnityEngine.Rect(924,0,100,50), "$" + Score);
				// The colour is set on the shared skin after the score label is drawn, so it
				// affects the time label now and the score label on later passes.
				GUI.skin.label.normal.textColor = UnityEngine.Color.black;
				// The format "#.0" drops a leading zero, so half a second shows as ".5".
				GUI.Label(new UnityEngine.Rect(10,0,500,50), "Time Left: " + (EndTime - gametime).ToString("#.0"));
				if (warnings > 0)
				{
					GUI.skin = warningSkin;
					GUI.Label(new UnityEngine.Rect(212,334,600,100), thewarning);
				}
				// Markers are drawn only while a target exists and is not being carried.
				if (!(TargetContainer == null) && TargetContainer.transform.parent == null)
				{
					bool onScreen;
					// The matrix goes back to identity because the camera projections below are in
					// real pixels.
					GUI.matrix = UnityEngine.Matrix4x4.identity;
					Vector3 pos3 = miniCamera.WorldToScreenPoint(TargetContainer.transform.position);
					// WorldToScreenPoint measures y up from the bottom, while GUI measures y down
					// from the top, hence the flip.
					pos3.y = UnityEngine.Screen.height - pos3.y;
					GUI.DrawTexture(new UnityEngine.Rect(pos3.x - 16, pos3.y - 16, 32,32), minimapTexture);
					Vector3 pos2 = reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new UnityEngine.Vector3(0,1.3f,0));
					pos2.y = UnityEngine.Screen.height - pos2.y;
					// Angle in degrees of the target from screen centre, measured from the
					// downward GUI y axis toward x; it rotates the edge arrow.
					float angle = UnityEngine.Mathf.Atan2(pos2.x - UnityEngine.Screen.width / 2, pos2.y - UnityEngine.Screen.height / 2) * Mathf.Rad2Deg;
					int newPosX;
					int newPosY;
					newPosX = (int)pos2.x;
					newPosY = (int)pos2.y;
					onScreen = true;
					// Negative z means the target is behind the reach camera, where projected x
					// comes out mirrored. A point right of centre is therefore placed on the left
					// edge with the arrow at 270 degrees, and otherwise on the right edge at 90.
					if (!((pos2.z >= 0)))
					{
						onScreen = false;
						if (newPosX > UnityEngine.Screen.width / 2)
						{
							newPosX = 0;
							angle = 90 + 180;
						}
						else
						{
							newPosX = UnityEngine.Screen.width - 32;
							angle = 90;
						}
						newPosY = UnityEngine.Screen.height / 2;
					}
					else
					{
						// In front and on screen: the container is framed with corner marks around
						// the screen bounds of a 2.4 wide, 2.6 tall, 12.2 long box that rises from
						// its origin.
						if (newPosY > 0 && newPosY < UnityEngine.Screen.height && newPosX > 0 && newPosX < UnityEngine.Screen.width)
						{
							float minx;
							float miny;
							float maxx;
							float maxy;
							Array corners = new Array();
							corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new UnityEngine.Vector3(1.2f,0,6.1f)));
							corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new UnityEngine.Vector3(-1.2f,0,6.1f)));
							corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new UnityEngine.Vector3(-1.2f,0,-6.1f)));
							corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new UnityEngine.Vector3(1.2f,0,-6.1f)));
							corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new UnityEngine.Vector3(1.2f,2.6f,6.1f)));
							corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new UnityEngine.Vector3(-1.2f,2.6f,6.1f)));
							corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new UnityEngine.Vector3(-1.2f,2.6f,-6.1f)));
							corners.Add(reachCamera.WorldToScreenPoint(TargetContainer.transform.position + new UnityEngine.Vector3(1.2f,2.6f,-6.1f)));
							// Seeding from the first corner lets the loop produce the bounding
							// rectangle of all eight projected corners.
							minx = ((Vector3)corners[0]).x;
							miny = ((Vector3)corners[0]).y;
							maxx = ((Vector3)corners[0]).x;
							maxy = ((Vector3)corners[0]).y;
							foreach (Vector3 corner in corners)
							{
								if (minx > corner.x)
								{
									minx = corner.x;
								}
								if (miny > corner.y)
								{
									miny = corner.y;
								}
								if (maxx < corner.x)
								{
									maxx = corner.x;
								}
								if (maxy < corner.y)
								{
									maxy = corner.y;
								}
							}
							// After the flip to GUI y, maxy is the top edge and miny the bottom,
							// which matches the upper and lower corner textures.
							maxy = UnityEngine.Screen.height - maxy;
							miny = UnityEngine.Screen.height - miny;
							GUI.DrawTexture(new UnityEngine.Rect(minx - 16, miny - 16, 32,32), llcTexture);
							GUI.DrawTexture(new UnityEngine.Rect(minx - 16, maxy - 16, 32,32), ulcTexture);
							GUI.DrawTexture(new UnityEngine.Rect(maxx - 16, miny - 16, 32,32), lrcTexture);
							GUI.DrawTexture(new UnityEngine.Rect(maxx - 16, maxy - 16, 32,32), urcTexture);
						}
						else
						{
							// In front but off screen: the arrow is clamped to the screen edge,
							// with a 32-pixel inset at the top, bottom and right and none at the
							// left.
							onScreen = false;
							if (newPosY < 0)
								newPosY = 32;
							if (newPosY > UnityEngine.Screen.height)
								newPosY = UnityEngine.Screen.height - 32;
							if (newPosX < 0)
								newPosX = 0;
							if (newPosX > UnityEngine.Screen.width)
								newPosX = UnityEngine.Screen.width - 32;
						}
					}
					// An on-screen target also gets a reticle centred 1.3 units above the
					// container origin.
					if (onScreen)
						GUI.DrawTexture(new UnityEngine.Rect(newPosX - 16, newPosY - 16, 32, 32), reticleTexture);
					else
					{
						// The rotation pivots on the arrow's centre, since the arrow is drawn from
						// its top-left corner 16 pixels away.
						UnityEngine.GUIUtility.RotateAroundPivot(angle, new UnityEngine.Vector2(newPosX + 16, newPosY + 16));
						GUI.DrawTexture(new UnityEngine.Rect(newPosX, newPosY, 32, 32), arrowTexture);
					}
				}
			}
		}
	}
	
	public virtual void ManageLists() {
	}
}

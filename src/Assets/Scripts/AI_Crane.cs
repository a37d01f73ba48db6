/*
 * Drives a crane without a human operator by writing cart, hook and shift commands into the
 * CraneControl on the same object. Start builds a job for the root object "/Ship1", splits it into
 * one-container CraneTasks and hands them to the CraneSM coroutine. CraneSM unfolds the crane,
 * aligns it with the ship row, and then runs CraneLoadSM or CraneUnloadSM for each task until that
 * task sets done. Both state machines advance curState about every 0.1 s, calling ImplementSubtask
 * to steer the hook and moving on once it is close enough. Raycasts supply container positions,
 * stack heights and free ground rows. Any collider outside layers 8–10 in the work area is treated
 * as a vehicle and parks the machine in WaitForNoVehicles, which later resumes the state saved in
 * lastStateBeforeWait.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

/*
Basic operation: execute tasks (in a queue)
until no more containers to be transferred.
Loading tasks:
	1) Select container to be loaded:  base this on fastest
	expected decomposition time, among next 4 closest.  (Approximated this as distance).
	2) Pick up container
	3) Plan path :  means move in straight lines, but moving both
	things at once.  
	End is hook positioned next to ship.

	4) Drop container onto ship
Unloading:
	1) Select container to pick up.
	2) Drive close to ship:  moving in straight line as before
	3) Lower onto it
	4) Pick up container
	5) Plan path
	6) Drop it.
*/
[System.Serializable]
public class AI_Crane : MonoBehaviour
{
	/// <summary>
	/// Fetched in Start from the same GameObject; every method here reads its transforms (theCrane,
	/// wholeCart, hookCenter) or writes its controls, so none of them may run before Start.
	/// </summary>
	public CraneControl controlScript;

	public CraneJob theJob;

	/// <summary>
	/// Filled by Start from the decomposition and worked strictly in index order by CraneSM; each
	/// entry carries shipStack.num of 1, so one pass through a state machine finishes it.
	/// </summary>
	public CraneTask[] theTasks;

	public int currTask;

	/// <summary>
	/// Shared by whichever state machine is running and read from outside through IsClear; it keeps
	/// its last value after a task ends.
	/// </summary>
	public CraneOpStates curState;
	
	// prepare move for loading container onto ship:
	// list of tasks includes # of containers and row
	
	// This function finds the closest container from the
	// list of containers to be loaded.  "Closeness" is determined
	// as horizontal distance.
	public Transform FindClosestContainerOnGround() {
		// Casts four downward rays, each starting 20 units above a crane-local x offset (8.5, 2.3,
		// -3.5, -9.8) and reaching 19.7 units. It keeps the hit whose name starts with "Container"
		// and whose world x is nearest the cart: with the cart at x 10 and containers hit at x 4
		// and 12, the distances are 6 and 2, so the one at 12 wins. closest is only assigned
		// together with a smaller dist, so when nothing qualifies dist stays at 99999.9 and the
		// final check returns null.
		int yvec = 20;
		RaycastHit hit;
		float dist = 99999.9f;
		Transform closest = null;
		float cartX = controlScript.wholeCart.position.x;
		Vector3 toCheck = new Vector3(8.5f,yvec,0);
		if (Physics.Raycast(controlScript.theCrane.TransformPoint(toCheck),
			-Vector3.up, out hit, yvec-0.3f)
		) {
			if (hit.transform.name.Substring(0,9) == "Container") {
				if (Mathf.Abs(cartX-hit.transform.position.x) < dist) {
					dist = Mathf.Abs(cartX-hit.transform.position.x);
					closest = hit.transform;
				}
			}
		}

		toCheck = new Vector3(2.3f,yvec,0);
		if (Physics.Raycast(controlScript.theCrane.TransformPoint(toCheck),
			-Vector3.up, out hit, yvec-0.3f)
		) {
			if (hit.transform.name.Substring(0,9) == "Container") {
				if (Mathf.Abs(cartX-hit.transform.position.x) < dist) {
					dist = Mathf.Abs(cartX-hit.transform.position.x);
					closest = hit.transform;
				}
			}
		}

		toCheck = new Vector3(-3.5f,yvec,0);
		if (Physics.Raycast(controlScript.theCrane.TransformPoint(toCheck),
			-Vector3.up, out hit, yvec-0.3f)
		) {
			if (hit.transform.name.Substring(0,9) == "Container") {
				if (Mathf.Abs(cartX-hit.transform.position.x) < dist) {
					dist = Mathf.Abs(cartX-hit.transform.position.x);
					closest = hit.transform;
				}
			}
		}

		toCheck = new Vector3(-9.8f,yvec,0);
		if (Physics.Raycast(controlScript.theCrane.TransformPoint(toCheck),
			-Vector3.up, out hit, yvec-0.3f)
		) {
			if (hit.transform.name.Substring(0,9) == "Container") {
				if (Mathf.Abs(cartX-hit.transform.position.x) < dist) {
					dist = Mathf.Abs(cartX-hit.transform.position.x);
					closest = hit.transform;
				}
			}
		}
		return (dist <= 999 ? closest : null);
	}

	// checks whether hook could be damaged, which lets vehicle operator
	// gain more control.
	public bool IsClear() {
		// True only in three loading states (finding a container, lowering onto the ship, rising
		// after dropping); every unloading state and WaitForNoVehicles give false.
		bool clr = false;
		switch (curState) {
			case CraneOpStates.Load_FindCont :
				clr = true;
				break;
			case CraneOpStates.Load_LowerOntoShip :
				clr = true;
				break;
			case CraneOpStates.Load_RaiseAfterDropping :
				clr = true;
				break;
			default :
				clr = false;
				break;
		}
		return clr;
	}

	/// <summary>
	/// Sweeps a grid of downward rays from crane-local height 13.6: the zmin..zmax bounds step
	/// local x from -12 to 12 by 24/(Margin+4) = 2.4, and the xmin..xmax bounds step local z from
	/// -8 to 7 by 15/Margin = 2.5. The inverted mask 7 &lt;&lt; 8 ignores layers 8, 9 and 10, so
	/// the first unlimited-length hit on any other layer returns true at once; false means every
	/// ray missed.
	/// </summary>
	public bool CheckForVehicles() {
		Vector3 obstacle = new Vector3(0,0,0);
		RaycastHit hit;
		float Margin;
		float zmin = -12;
		float zmax = 12;
		float xmin = -8;
		float xmax = 7;
		int layerMask = 7 << 8;
		layerMask = ~layerMask;
		Margin = 6;
		obstacle.y = 13.6f;
		obstacle.x = zmin;
		while (obstacle.x <= zmax) {
			obstacle.z = xmin;
			while (obstacle.z <= xmax) {
				if (Physics.Raycast(controlScript.theCrane.TransformPoint(obstacle),
					-Vector3.up, out hit, Mathf.Infinity, layerMask)
			) { 
					return true;
				}
				obstacle.z += (xmax - xmin)/Margin;
			}
			obstacle.x += (zmax - zmin)/(Margin+4);
		}

		return false;
	}
	/// <summary>
	/// Probes the same four crane-local offsets as FindClosestContainerOnGround, but in the fixed
	/// order -9.8, -3.5, 2.3, 8.5, with unlimited rays limited to layer 9. It returns the world x
	/// of the first probe with nothing on layer 9 below it, so probe order, not distance to the
	/// cart, decides. -999 means all four are taken, which the unloading machine tests as tx &gt;
	/// -998.
	/// </summary>
	public float FindClosestEmptyRow() {
		int yvec = 20;
		RaycastHit hit;
		int layerMask = 1 << 9;
		Vector3 rowTop = controlScript.theCrane.TransformPoint(new Vector3(-9.8f,yvec,0));
		if (!Physics.Raycast(rowTop, -Vector3.up, out hit, Mathf.Infinity, layerMask))
			return rowTop.x;
		rowTop = controlScript.theCrane.TransformPoint(new Vector3(-3.5f,yvec,0));
		if (!Physics.Raycast(rowTop, -Vector3.up, out hit, Mathf.Infinity, layerMask))
			return rowTop.x;
		rowTop = controlScript.theCrane.TransformPoint(new Vector3(2.3f,yvec,0));
		if (!Physics.Raycast(rowTop, -Vector3.up, out hit, Mathf.Infinity, layerMask))
			return rowTop.x;
		rowTop = controlScript.theCrane.TransformPoint(new Vector3(8.5f,yvec,0));
		if (!Physics.Raycast(rowTop, -Vector3.up, out hit, Mathf.Infinity, layerMask))
			return rowTop.x;
		return -999;
	}

	/// <summary>
	/// One tick of proportional steering: sets cartMovement from the horizontal error and
	/// hookMovement from the vertical error between hookCenter and the subtask target. It returns
	/// true once the squared distance is below distSq, so .0025 means within 0.05 units and .0225
	/// within 0.15. The commands stay set after it returns, so a caller that wants the hook still
	/// must zero them itself.
	/// </summary>
	public bool ImplementSubtask(CraneSubTask sb, float distSq, bool dbg) {

		float curPosx = controlScript.hookCenter.position.x;
		float curPosy = controlScript.hookCenter.position.y;
		float err = curPosx - sb.targX;
		float errY = curPosy - sb.targY;

		// these numbers MUST match those in CtrlServoAny
		float ctrl;
		float gainFar = 5.0f;
		float maxErr = 10;
		float minErr = 1.5f;
		float startDampingAt = 0.55f;
		float slowD = (0.6f*gainFar)/maxErr;
		float fastD = gainFar/maxErr;
		float thresh = 0.013f;

		// Horizontal gain by error size: below 0.013 none, up to 1.5 a flat 0.55, from 1.5 to 10 a
		// smooth rise from slowD 0.3 to fastD 0.5, above 10 a fixed 0.5. For err 5.75 the blend
		// point is (5.75-1.5)/8.5 = 0.5, SmoothStep gives 0.4, and the command is 0.4*5.75 = 2.3.
		float dv = Mathf.Abs(err);
		if (dv < thresh)
			ctrl = 0;
		else if (dv > minErr) {
			if (dv > maxErr)
				ctrl = fastD;
			else
				ctrl = Mathf.SmoothStep(slowD,fastD,(dv-minErr)/(maxErr-minErr));
		}
		else
			ctrl = startDampingAt;
		// The command takes the sign of err (hook minus target). Any nonzero command smaller than
		// 0.05 in size is raised to 0.05 so the cart keeps creeping, and the result is then
		// limited to ±5.
		ctrl *= err;
		if (ctrl < 0 && ctrl > -0.05f)
			ctrl = -0.05f;
		if (ctrl > 0 && ctrl < 0.05f)
			ctrl = 0.05f;
		controlScript.controls.cartMovement = Mathf.Clamp(ctrl,
		-gainFar, gainFar);

		// What vertical controls are comparable?
		// ideally, the hook should not go outside of
		// the ship's width.  There is no requirement
		// for it to go inside.
		// around 20 meters horizontally, 2.25 verticall
		thresh = 0.01f;
		gainFar = 1.85f;
		maxErr = 10;
		minErr = 1;
		// Vertical gains work out to startDampingAt 0.13875, slowD 0.17575 and fastD 0.185.
		startDampingAt = 0.75f*gainFar/maxErr;
		slowD = (0.95f*gainFar)/maxErr;
		fastD = gainFar/maxErr;

		// Same banding for height, but the dead zone is applied after multiplying, and the minimum
		// size depends on sign: 0.4 for negative commands, 0.25 for positive. For errY -2 the
		// blend point is 1/9, the gain about 0.176 and the raw command about -0.35, which is
		// raised to -0.4.
		dv = Mathf.Abs(errY);
		if (dv > minErr) {
			if (dv > maxErr)
				ctrl = fastD;
			else
				ctrl = Mathf.SmoothStep(slowD,fastD,(dv-minErr)/(maxErr-minErr));
		}
		else
			ctrl = startDampingAt;
		ctrl *= errY;
		if (Mathf.Abs(errY) < thresh)
			ctrl = 0;
		else {
			if (ctrl < 0 && ctrl > -0.4f)
				ctrl = -0.4f;
			if (ctrl > 0 && ctrl < 0.25f)
				ctrl = 0.25f;
		}

		// The limit is asymmetric: down to -2.22 (1.2 × 1.85) but only up to 1.85.
		controlScript.controls.hookMovement = Mathf.Clamp(ctrl,
			-gainFar*1.2f,gainFar);

		if (dbg) {
			print("*CurX = "+curPosx+", targX = "+sb.targX+", err = "+err+", cmd="+controlScript.controls.cartMovement);
			print("*CurY = "+curPosy+", targY = "+sb.targY+", err = "+errY+", cmd="+controlScript.controls.hookMovement);
		}

		// Both axes count together: err 0.03 and errY 0.03 give 0.0018, which passes .0025 but not
		// .0016.
		return (err*err + errY*errY < distSq);

	}
	
	// load is from ground to ship
	// 99 % cribbed by editing state machine for unload.
	public IEnumerator CraneLoadSM(CraneTask task) {
		// One load cycle runs from Load_FindCont through pickup, a climb, a planned high path onto
		// the ship, lowering, the drop and a return to x 100. It then decrements
		// task.shipStack.num and repeats until num reaches zero. Only the four states up to and
		// including Load_MoveOntoShip check for vehicles.
		bool errFlag;
		Vector3 lpos;
		Vector3 gpos;
		RaycastHit hit;
		// Holds the container chosen in Load_FindCont so Load_PickCont can keep steering to it
		// across ticks.
		Transform cont2PickFromGround = null;
		// Carries, between states, the current target, the final drop point, the highest obstacle
		// seen and the state to resume after a vehicle wait.
		CraneSubTask curSubtask = new CraneSubTask();
		print("CraneLoadUnload");

		curState = CraneOpStates.Load_FindCont;

		while (true) {
			if (curState == CraneOpStates.Load_FindCont) {
				// The search runs before the vehicle check. With no container in reach, the
				// controls are zeroed and the state repeats after 1.5 s plus the 0.1 s tick.
				cont2PickFromGround = FindClosestContainerOnGround();
				if (CheckForVehicles()) {
					print("Seeing vehicles");
					controlScript.controls.cartMovement = 0;
					controlScript.controls.hookMovement = 0;
					curState = CraneOpStates.WaitForNoVehicles;
					// The state to come back to is saved before waiting; WaitForNoVehicles
					// restores it once CheckForVehicles turns false.
					curSubtask.lastStateBeforeWait = CraneOpStates.Load_FindCont;
					yield return new WaitForSeconds(1.5f);
					continue;
				} else if (cont2PickFromGround == null) {
					controlScript.controls.cartMovement = 0;
					controlScript.controls.hookMovement = 0;
					yield return new WaitForSeconds(1.5f);
				} else {
					print("Best container is at: "+cont2PickFromGround.position);
					curState = CraneOpStates.Load_PickCont;
				}
			} else if (curState == CraneOpStates.Load_PickCont) {
				if (CheckForVehicles()) {
					print("Seeing vehicles");
					controlScript.controls.cartMovement = 0;
					controlScript.controls.hookMovement = 0;
					curState = CraneOpStates.WaitForNoVehicles;
					curSubtask.lastStateBeforeWait = CraneOpStates.Load_PickCont;
					yield return new WaitForSeconds(1.5f);
					continue;
				} else {
					curSubtask.targX = cont2PickFromGround.position.x;
					// Aims 2.4 above the container origin and needs the hook within 0.04 units
					// before trying the pickup. A failed pickup leaves the state unchanged, so the
					// next tick steers and tries again.
					curSubtask.targY = cont2PickFromGround.position.y + 2.4f;
					if (ImplementSubtask(curSubtask,.0016f,false)) {
						controlScript.AttemptContainerPickup();
						if (controlScript.CarriedContainer != null) {
							yield return new WaitForSeconds(0.5f);
							print("Raising container");
							curState = CraneOpStates.Load_RaiseAfterPickup;
							// Climbs 8 units from the pickup height; the next state accepts
							// anything within 2 units (distSq 4).
							curSubtask.targY += 8;
						}
						else
							print("Pickup failed.  Now what ?");
				}
				}
			} else if (curState == CraneOpStates.Load_RaiseAfterPickup) {
				if (CheckForVehicles()) {
					print("Seeing vehicles");
					controlScript.controls.cartMovement = 0;
					controlScript.controls.hookMovement = 0;
					curState = CraneOpStates.WaitForNoVehicles;
					curSubtask.lastStateBeforeWait = CraneOpStates.Load_RaiseAfterPickup;
					yield return new WaitForSeconds(1.5f);
					continue;
				}
				else {
					bool errFl = ImplementSubtask(curSubtask,4.0f,false);
					if (errFl ) {
						// safety precaution
						float y1 = -1;
						float y2 = -1;
						float xt;
						float safeY;
						float ySpaceAbove = 3.0f;
						// Floor for the travel height. maxObstacleY starts at 41, and only a hit
						// above 41 replaces it with 50 - hit.distance, which equals hit.point.y
						// because each ray starts at height 50 and points straight down.
						curSubtask.maxObstacleY = 41;
						int maxCol;
						// Scans the target column and every higher-numbered column of the row, up
						// to 12 in row 1 and 13 otherwise.
						if (task.shipStack.row == 1)
							maxCol = 12;
						else 
							maxCol = 13;
						for (int col = task.shipStack.col; col <= maxCol; ++col) {
							lpos = task.shipScript.ContainerPosition(task.shipStack.row,col,1);
							gpos = task.ship.transform.TransformPoint(lpos);
							Vector3 ori = new Vector3(gpos.x,50.0f,gpos.z);
							print ("Column "+col+", casts from "+ori);
							if (Physics.Raycast(ori, -Vector3.up, out hit)) {
								// Each column's safe height is its top surface plus 3; a column
								// with no hit counts as 60.
								safeY = hit.point.y + ySpaceAbove;
								if (hit.point.y > curSubtask.maxObstacleY)
									curSubtask.maxObstacleY = 50 - hit.distance;
							}
							else {
								print ("Nothing at destination point ???");
								safeY = 60.0f;
							}
							// The target column gives y2 and the final drop point, whose height is
							// its top surface; the other columns only contribute the highest safe
							// height, y1.
							if (col == task.shipStack.col) {
								y2 = safeY;
								xt = gpos.x;
								curSubtask.finalTargX = gpos.x;
								curSubtask.finalTargY = safeY - ySpaceAbove;
							}
							else {
								if (safeY > y1) {
									y1 = safeY;
									curSubtask.targX = gpos.x;
								}
							}
						}
						// Travel height is the largest of y1, y2 and maxObstacleY, plus 0.25. A
						// target top of 39 and another column top of 43 give y2 42, y1 46 and
						// maxObstacleY 43, so targY becomes 46.25 and finalTargY 39.
						if (y1 > y2)
							curSubtask.targY = y1;
						else
							curSubtask.targY = y2;
						if (curSubtask.maxObstacleY > curSubtask.targY)
							curSubtask.targY = curSubtask.maxObstacleY;
						// because origin is on the ground
						curSubtask.targY += 0.25f;
						// only go 90% of the way
						curSubtask.targX = 90.0f;
						print("Safe elev before = "+y1+", at destination = "+y2);
						print("Targ X,Y: "+curSubtask.targX+", "+curSubtask.targY);
						print ("Moving to edge of ship");
						curState = CraneOpStates.Load_MoveOntoShip;
					}
				}
			} else if (curState == CraneOpStates.Load_MoveOntoShip) {
				if (CheckForVehicles()) {
					print("Seeing vehicles");
					controlScript.controls.cartMovement = 0;
					controlScript.controls.hookMovement = 0;
					curState = CraneOpStates.WaitForNoVehicles;
					curSubtask.lastStateBeforeWait = CraneOpStates.Load_MoveOntoShip;
					yield return new WaitForSeconds(1.5f);
					continue;
				}
				else {
					// Accepts x and y within 1 unit, but also demands height within 0.05 before
					// moving sideways over the target column.
					bool errFlag2 = ImplementSubtask(curSubtask,1.0f,false);
					// y control is slower, need to wait until it gets
					// to target y height, or else it will bump()
					if (errFlag2)
						if (Mathf.Abs(controlScript.hookCenter.position.y - curSubtask.targY) < 0.05f) {
							print("Moving on top of target position");
							// The x target becomes the world x of the target column's first slot,
							// approached at the travel height.
							lpos = task.shipScript.ContainerPosition(task.shipStack.row,task.shipStack.col,1);
							curSubtask.targX = task.ship.transform.TransformPoint(lpos).x;
							curState = CraneOpStates.Load_MoveOntopOfTarget;
						}
				}
			} else if (curState == CraneOpStates.Load_MoveOntopOfTarget) {
				errFlag = ImplementSubtask(curSubtask,.0025f,false);
				if (errFlag) {
					curSubtask.targX = curSubtask.finalTargX;
					// Lowers to the top surface plus 2.41, then drops. The following 1.5 rise is
					// lifted to maxObstacleY + 1.5 when obstacles stand higher.
					curSubtask.targY = curSubtask.finalTargY + 2.41f;
					print ("Lowering");
					curState = CraneOpStates.Load_LowerOntoShip;
				}
			} else if (curState == CraneOpStates.Load_LowerOntoShip) {
				// is container supposed to drop onto target ?
				// yup
				errFlag = ImplementSubtask(curSubtask,.0025f,false);
				if (errFlag) {
					controlScript.DropContainer();
					curSubtask.targY += 1.5f;
					if (curSubtask.maxObstacleY > curSubtask.targY) {
						curSubtask.targY = curSubtask.maxObstacleY + 1.5f;
					}
					curState = CraneOpStates.Load_RaiseAfterDropping;
				}
			} else if (curState == CraneOpStates.Load_RaiseAfterDropping) {
				errFlag = ImplementSubtask(curSubtask,.25f,false);
				if (errFlag) {
					// Heads toward x 100 at the post-drop height; the next state also ends when
					// the hook x is within 1 of 100, whatever the height.
					curSubtask.targX = 100; // there's a + 2 between target and center
					curState = CraneOpStates.Load_MoveBackToLand;
				}
			} else if (curState == CraneOpStates.Load_MoveBackToLand) {
				errFlag = ImplementSubtask(curSubtask,.25f,false);
				if (errFlag || (Mathf.Abs(controlScript.hookCenter.position.x - curSubtask.targX) < 1)) {
					// Each task starts with num 1, so the first finished cycle sets done and
					// breaks out, ending this coroutine; CraneSM is polling done.
					--(task.shipStack.num);
					if (task.shipStack.num == 0) {
						print ("DONE!");
						task.done = true;
						break;
					}
					print("Finished move, num now = "+task.shipStack.num);
					curState = CraneOpStates.Load_FindCont;
				}
			} else if (curState == CraneOpStates.WaitForNoVehicles) {
				if (!CheckForVehicles()) {
					print("Clear");
					curState = curSubtask.lastStateBeforeWait;
				}
				else
					yield return new WaitForSeconds(1.5f);
			}
			// Every pass, after any other wait, also yields 0.1 s, giving about ten control steps
			// per second.
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Estimates how many containers a ship stack holds by casting down on layer 9 from 13 above
	/// the stack's first slot. The height of the hit above that slot is divided by 2.6 and
	/// truncated: a hit 5.2 above gives (5.2+0.15)/2.6 = 2.06, so 2, and a miss gives 0.
	/// </summary>
	public int ContainersInStack(GameObject ship, int row, int col) {
		FillContainer shipScript = ship.GetComponent<FillContainer>();
		Vector3 lpos = shipScript.ContainerPosition(row,col,1);
		Vector3 wpos = ship.transform.TransformPoint(lpos);
		RaycastHit hit;
		Vector3 startPos = new Vector3(wpos.x,wpos.y+13,wpos.z);
		int layerMask = 1 << 9;
		if (!Physics.Raycast(startPos, -Vector3.up, out hit, Mathf.Infinity, layerMask)) {
			// should not happen.
			return 0;
		}
		else {
			return (int)((hit.point.y - wpos.y + 0.15f)/2.6f);
		}
		
	}
	/// <summary>
	/// Plans one single-container task per container, up to theJob.numCont or until the counted row
	/// is empty. Each task takes the column that currently holds the most containers (the first on
	/// ties) and lowers its count before the next pick. Counts 2, 3, 3 give columns 2, then 3, then
	/// 1.
	/// </summary>
	public Array DecomposeUnloadingTask(CraneJob theJob) {
		int sz;
		// This Array is UnityScript.Lang.Array; Start converts it with ToBuiltin.
		Array tasks = new Array();
		if (theJob.row == 1)
			sz = 12;
		else
			sz = 13;
		int[] containersInStack = new int[sz];
		int containersInShip = 0;
		for (int i = 1;i <= sz;++i) {
			containersInStack[i-1] = ContainersInStack(theJob.ship,theJob.row,i);
			containersInShip += containersInStack[i-1];
		}
		int bestCount;
		CraneTask newTask;
		// unloading:  make a task for each container
		for (int j=0;j<theJob.numCont;++j) {
			if (containersInShip == 0)
				break;
			newTask = new CraneTask();
			newTask.loading = false;
			// the theJob data is changed at some point
			newTask.ship = theJob.ship;
			newTask.shipScript = theJob.script;
			newTask.shipStack = new ShipStackType();
			newTask.done = false;
			newTask.shipStack.row = theJob.row;
			// maximize # of containers in stack currently
			newTask.shipStack.num = 1;
			bestCount = -1;
			for (int i=1;i<=sz;++i)
				if (containersInStack[i-1] > bestCount) {
					bestCount = containersInStack[i-1];
					newTask.shipStack.col = i;
			}
			--(containersInStack[newTask.shipStack.col-1]);
			--containersInShip;
			tasks.Push(newTask);
		}
		return tasks;
	}
	/// <summary>
	/// Mirrors the unloading plan but picks the column with the fewest containers (the first on
	/// ties) and raises its count after each pick, spreading containers evenly. Counts 1, 0, 0 give
	/// columns 2, 3, then 1. It stops early when the total reaches the row capacity.
	/// </summary>
	public Array DecomposeLoadingTask(CraneJob theJob) {
		int sz;
		Array tasks = new Array();
		if (theJob.row == 1)
			sz = 12;
		else
			sz = 13;
		int[] containersInStack = new int[sz];
		// Actually, it's one container
		// per bay, because a bay can only be taken care
		// of at a time.
		int containersInShip = 0;
		// Also, loading is not restricted to a stack in the same
		// row.  In this implementation, though, it is.
		for (int i = 1;i <= sz;++i) {
			containersInStack[i-1] = ContainersInStack(theJob.ship,theJob.row,i);
			containersInShip += containersInStack[i-1];
		}
		int bestCount;
		CraneTask newTask;
		// loading:  make a task for each container
		for (int j=0;j<theJob.numCont;++j) {
			// a full row: stacks hold 3 on rows 1 and 2, 6 on the others (ContainerPosition)
			if (containersInShip == sz * (theJob.row < 3 ? 3 : 6))
				break;
			newTask = new CraneTask();
			newTask.loading = true;
			// the theJob data is changed at some point
			newTask.ship = theJob.ship;
			newTask.shipScript = theJob.script;
			newTask.shipStack = new ShipStackType();
			newTask.done = false;
			newTask.shipStack.row = theJob.row;
			newTask.shipStack.num = 1;
			bestCount = 99;
			for (int i=1;i<=sz;++i)
				// want to load into stack with min # of containers.
				if (containersInStack[i-1] < bestCount) {
					bestCount = containersInStack[i-1];
					newTask.shipStack.col = i;
				}
			++(containersInStack[newTask.shipStack.col-1]);
			++containersInShip;
			tasks.Push(newTask);
		}
		return tasks;
	}

	/// <summary>
	/// Draws two 18-unit lines along world x, 12.2 apart along world z, starting from the
	/// crane-local point (-9, 0.05, -6.1). The offsets are added in world axes.
	/// </summary>
	public void OnDrawGizmos() {
		Vector3 pt = transform.TransformPoint(new Vector3(-9,0.05f,-6.1f));
		Vector3 pt2 = pt;
		pt2.x += 18;
		Gizmos.DrawLine(pt,pt2);
		pt2.z += 12.2f;
		pt.z += 12.2f;
		Gizmos.DrawLine(pt,pt2);
	}

	/// <summary>
	/// Sets up a fixed job: loading is true, so DecomposeLoadingTask runs, with 10 containers and
	/// the row from CraneControl.loadRow. Setting isAIControlled is what lets CraneUnloadSM act.
	/// </summary>
	public void Start() {
		GameObject shipObj = GameObject.Find("/Ship1");
		controlScript = GetComponent<CraneControl>();
		controlScript.isAIControlled = true;
		theJob = new CraneJob();
		theJob.loading = true;
		theJob.ship = shipObj;
		theJob.script = shipObj.GetComponent<FillContainer>();
		theJob.row = controlScript.loadRow;
		theJob.numCont = 10;
		Array lst;
		if (theJob.loading)
			lst = DecomposeLoadingTask(theJob);
		else
			lst = DecomposeUnloadingTask(theJob);
		// theTasks must be set before CraneSM starts, since CraneSM reads it at once after
		// unfolding.
		theTasks = (CraneTask[])lst.ToBuiltin(typeof(CraneTask));
		StartCoroutine(CraneSM());
	}

	/// <summary>
	/// Unload cycle: homes at (100, 50), plans the path as the loading machine does, lowers onto
	/// the stack top, picks up, climbs and returns toward x 99. It then finds a free ground row,
	/// sets the container down at height 34.55 and climbs 1. While controlScript.isAIControlled is
	/// false, nothing advances and it polls every 0.5 s.
	/// </summary>
	public IEnumerator CraneUnloadSM(CraneTask task) {
		bool errFlag;
		Vector3 lpos;
		Vector3 gpos;
		float xt;
		RaycastHit hit;
		CraneSubTask curSubtask = new CraneSubTask();
		bool shortcut;
		curSubtask.targX = 100.0f;
		curSubtask.targY = 50.0f;
		curState = CraneOpStates.Unload_HomePos;
		while(true) {
			if (controlScript.isAIControlled) {
				if (curState == CraneOpStates.Unload_HomePos) {
					if (CheckForVehicles()) {
						print("Seeing vehicles");
						controlScript.controls.cartMovement = 0;
						controlScript.controls.hookMovement = 0;
						curState = CraneOpStates.WaitForNoVehicles;
						curSubtask.lastStateBeforeWait = CraneOpStates.Unload_HomePos;
						yield return new WaitForSeconds(1.5f);
						continue;
					}
					
					errFlag = ImplementSubtask(curSubtask,1.5f,false);
					if (errFlag) {
						float y1 = -1;
						float y2 = -1;
						float safeY;
						// Only 0.2 clearance above stacks here, against 3 when loading.
						float ySpaceAbove = 0.2f;
						// calculate which path to take.  Since we only
						// move it in two dimensions, calculate the height
						// and skip the first X units (i.e. meters).
						// Take either lowest elevation of it or highest.
						curSubtask.maxObstacleY = 41;
						int maxCol;
						if (task.shipStack.row == 1)
							maxCol = 12;
						else 
							maxCol = 13;
						for (int col = task.shipStack.col; col <= maxCol; ++col) {
							lpos = task.shipScript.ContainerPosition(task.shipStack.row,col,1);
							gpos = task.ship.transform.TransformPoint(lpos);
							Vector3 ori = new Vector3(gpos.x,50.0f,gpos.z);
							if (Physics.Raycast(ori, -Vector3.up, out hit)) {
								// I'm pretty sure it would hit at least the container.
								// Stop us from turning over containers
								print ("  Hit "+hit.transform.name.Substring(0,System.Math.Min(9,hit.transform.name.Length))+", elev="+hit.point.y);
								safeY = hit.point.y + ySpaceAbove;
								if (hit.point.y > curSubtask.maxObstacleY)
									curSubtask.maxObstacleY = 50 - hit.distance;
							}
							else {
								print ("Nothing at destination point ???");
								safeY = 60.0f;
							}
							if (col == task.shipStack.col) {
								y2 = safeY;
								xt = gpos.x;
								curSubtask.finalTargX = gpos.x;
								// The lowering target is the hit surface itself, with no offset.
								curSubtask.finalTargY = hit.point.y;
							}
							else {
								if (safeY > y1) {
									y1 = safeY;
									curSubtask.targX = gpos.x;
								}
							}
						}
						if (y1 > y2)
							curSubtask.targY = y1;
						else
							curSubtask.targY = y2;
						if (curSubtask.maxObstacleY > curSubtask.targY)
							curSubtask.targY = curSubtask.maxObstacleY;
						// because origin is on the ground
						curSubtask.targY += 0.25f;
						// only go 90% of the way
						curSubtask.targX = 90.0f;
						curState = CraneOpStates.Unload_MoveOntoShip;
					}
				} else if (curState == CraneOpStates.Unload_MoveOntoShip) {
					errFlag = ImplementSubtask(curSubtask,1.0f,false);
					// y control is slower, need to wait until it gets
					// to target y height, or else it will bump()
					if (errFlag)
						if (Mathf.Abs(controlScript.hookCenter.position.y - curSubtask.targY) < 0.05f) {
							lpos = task.shipScript.ContainerPosition(task.shipStack.row,task.shipStack.col,1);
							curSubtask.targX = task.ship.transform.TransformPoint(lpos).x;
							curState = CraneOpStates.Unload_MoveOntopOfTarget;
						}
				} else if (curState == CraneOpStates.Unload_MoveOntopOfTarget) {
					errFlag = ImplementSubtask(curSubtask,.0025f,false);
					if (errFlag) {
						curSubtask.targX = curSubtask.finalTargX;
						curSubtask.targY = curSubtask.finalTargY;
						print ("Lowering");
						curState = CraneOpStates.Unload_LowerOntoShip;
					}
				} else if (curState == CraneOpStates.Unload_LowerOntoShip) {
					errFlag = ImplementSubtask(curSubtask,.01f,false);
					if (errFlag) {
						controlScript.controls.cartMovement = 0;
						controlScript.controls.hookMovement = 0;
						// Zeroing the controls and pausing lets the hook settle before
						// AttemptContainerPickup.
						yield return new WaitForSeconds(0.5f);
						controlScript.AttemptContainerPickup();
						if (controlScript.CarriedContainer != null) {
							yield return new WaitForSeconds(0.7f);
							// Climbs 2.9, or to 2.7 above maxObstacleY when that is higher.
							curSubtask.targY += 2.9f;
							if (curSubtask.maxObstacleY+2.4f > curSubtask.targY)
								curSubtask.targY = curSubtask.maxObstacleY + 2.4f + 0.3f;
							curState = CraneOpStates.Unload_RaiseAfterPickup;
							print("Raising container to "+curSubtask.targY);
						}
						else
							print("Pickup failed.  Now what ?");
					}
				} else if (curState == CraneOpStates.Unload_RaiseAfterPickup) {
					errFlag = ImplementSubtask(curSubtask,.0225f,false);
					if (errFlag) {
						// move back towards land, but only go far enough
						// to put the crane over the middle of the truck.
						curSubtask.targX = 99;
						curState = CraneOpStates.Unload_MoveBackToLand;
					}
				} else if (curState == CraneOpStates.Unload_MoveBackToLand) {
					if (CheckForVehicles()) {
						print("Seeing vehicles");
						controlScript.controls.cartMovement = 0;
						controlScript.controls.hookMovement = 0;
						curState = CraneOpStates.WaitForNoVehicles;
						curSubtask.lastStateBeforeWait = CraneOpStates.Unload_MoveBackToLand;
						yield return new WaitForSeconds(1.5f);
						continue;
					}
					// When the hook is still below target height but already past x 90, it starts
					// looking for a free row without waiting for both axes to match.
					shortcut = (curSubtask.targY > controlScript.hookCenter.position.y && controlScript.hookCenter.position.x > 90);
					if (ImplementSubtask(curSubtask,.0225f,false) || shortcut) {
						float tx = FindClosestEmptyRow();
						if (tx > -998) {
							curState = CraneOpStates.Unload_MoveOverEmptyRow;
							curSubtask.targX = tx;
							// Uses fixed world heights: 36.95 for travelling over the row and
							// 34.55 for the set-down.
							curSubtask.targY = 36.95f;
						}
						else {
							yield return new WaitForSeconds(2.0f);
							print("Waiting for empty row");
						}
					}
				} else if (curState == CraneOpStates.Unload_MoveOverEmptyRow) {
					if (CheckForVehicles()) {
						print("Seeing vehicles");
						controlScript.controls.cartMovement = 0;
						controlScript.controls.hookMovement = 0;
						curState = CraneOpStates.WaitForNoVehicles;
						curSubtask.lastStateBeforeWait = CraneOpStates.Unload_MoveOverEmptyRow;
						yield return new WaitForSeconds(1.5f);
						continue;
					}
					if (ImplementSubtask(curSubtask,.0225f,false)) {
						print("Will lower to ground");
						curState = CraneOpStates.Unload_LowerToGround;
						curSubtask.targY = 34.55f;
					}
				} else if (curState == CraneOpStates.Unload_LowerToGround) {
					if (CheckForVehicles()) {
						print("Seeing vehicles");
						controlScript.controls.cartMovement = 0;
						controlScript.controls.hookMovement = 0;
						curState = CraneOpStates.WaitForNoVehicles;
						curSubtask.lastStateBeforeWait = CraneOpStates.Unload_LowerToGround;
						yield return new WaitForSeconds(1.5f);
						continue;
					}
					if (ImplementSubtask(curSubtask,.01f,false)) {
						// again, reduce inertia, so that the drop will be more
						// on target.
						controlScript.controls.cartMovement = 0;
						controlScript.controls.hookMovement = 0;
						yield return new WaitForSeconds(0.7f);
						controlScript.DropContainer();
						yield return new WaitForSeconds(0.5f);
						// Rises 1 after the drop. It then either ends the task or resets the
						// target to (100, 40) and goes home.
						curSubtask.targY += 1;
						curState = CraneOpStates.Unload_RaiseAfterDropof;
					}
				} else if (curState == CraneOpStates.Unload_RaiseAfterDropof) {
					if (CheckForVehicles()) {
						print("Seeing vehicles");
						controlScript.controls.cartMovement = 0;
						controlScript.controls.hookMovement = 0;
						curState = CraneOpStates.WaitForNoVehicles;
						curSubtask.lastStateBeforeWait = CraneOpStates.Unload_RaiseAfterDropof;
						yield return new WaitForSeconds(1.5f);
						continue;
					}
					if (ImplementSubtask(curSubtask,.0225f,false)) {
						// update the # countainers in the stack
						--(task.shipStack.num);
						if (task.shipStack.num == 0) {
							print ("DONE unloading");
							task.done = true;
							break;
						}
						// rest the location back to the standard standard position
						print("Finished move, going on to next");
						curSubtask.targX = 100.0f;
						curSubtask.targY = 40.0f;
						// move back to initial state
						curState = CraneOpStates.Unload_HomePos;
					}
				} else if (curState == CraneOpStates.WaitForNoVehicles) {
					if (!CheckForVehicles()) {
						print("Clear");
						curState = curSubtask.lastStateBeforeWait;
					}
					else
						yield return new WaitForSeconds(1.5f);
				}
				yield return new WaitForSeconds(0.1f);
			}
			else
				yield return new WaitForSeconds(0.5f);
		}
	}
	

	// top-level.
	public IEnumerator CraneSM() {
		// Sets foldDrive 0.025 and polls every 0.15 s until fold reaches 4.95. Then, for each task
		// in order, it aligns the crane, starts the matching state machine and polls its done flag
		// once a second, so only one state machine runs at a time.
		controlScript.controls.foldDrive = 0.025f;

		while (controlScript.controls.fold < 4.95f) {	
			yield return new WaitForSeconds(0.15f);
		}
		for (int taskNum = 0;taskNum < theTasks.Length;++taskNum) {
			print ("Top SM: working task "+taskNum);
			float del = 1;
			// force it to move to offset from middle of ship
			while (Mathf.Abs(del) > 0.015f) {
				float craneZ = controlScript.theCrane.position.z;
				Vector3 cont1 = theTasks[taskNum].shipScript.ContainerPosition(
					theTasks[taskNum].shipStack.row,1,1); 
				Vector3 ship1 = theTasks[taskNum].ship.transform.TransformPoint(cont1);
				del = craneZ - ship1.z;
				// want to move it in the opposite direction, so
				// ctrl has the opposite sign of the offset
				float ctrl = -del*0.45f;
				if (ctrl < 0 && ctrl > -0.1f)
					ctrl = -0.2f;
				if (ctrl > 0 && ctrl < 0.1f)
					ctrl = 0.2f;
				controlScript.controls.shift = Mathf.Clamp(ctrl,-2.5f,2.5f);
				if (Mathf.Abs(del) < 0.015f)
					controlScript.controls.shift = 0;
				yield return new WaitForSeconds(0.15f);
			}
			if (theTasks[taskNum].loading) {
				print("Top SM: done shifting, switching to load");
				StartCoroutine(CraneLoadSM(theTasks[taskNum]));
			}
			else {
				print("Top SM: done shifting, switching to unload");
				StartCoroutine(CraneUnloadSM(theTasks[taskNum]));
			}
			while (!theTasks[taskNum].done) {
				yield return new WaitForSeconds(1);
			}
		}
		// Runs after the last task finishes and stops every motion command.
		controlScript.controls.shift = 0;
		controlScript.controls.cartMovement = 0;
		controlScript.controls.hookMovement = 0;
		controlScript.controls.hookShift = 0;
	}

	public void Update () {
	}
	public void Main() {
		
	}
}

/*
 * Once the simulation has initialised, collects the scene's straddle vehicles, gives each a random
 * block and row, and starts them loading from the yard. Awake creates both lists and Start
 * launches StraddleManager. StraddleManager polls SimInit once a second, sends each straddle
 * through AddStraddle and GiveAssignment, then sets its StraddleAI states.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LoadCoordinator : MonoBehaviour {
	public UnityScript.Lang.Array yardtocranestraddles;
	public UnityScript.Lang.Array trucktoyardstraddles;

	
	
	public virtual void Update () { }
	
	
	// Use this for initialization
	public virtual void Start () {
		StartCoroutine(StraddleManager());
	}
	
	/// <summary>
	/// Awake runs before Start, so both lists exist before the coroutine or any caller of
	/// AddStraddle adds to them.
	/// </summary>
	public virtual void Awake () {
		yardtocranestraddles = new UnityScript.Lang.Array();
		trucktoyardstraddles = new UnityScript.Lang.Array();
	}
	
	public virtual System.Collections.IEnumerator StraddleManager () {
		
		//Wait until Globals register it
		while(!((SimInit)GetComponent(typeof(SimInit))).initfinished)
			yield return new WaitForSeconds(1);
		
		//Add all Straddles here.. currently operating on the idea that all straddles outside initial ones will be spawned
		var Vehicles = ((Globals)GetComponent(typeof(Globals))).getVehicles();
		foreach(GameObject veh in Vehicles) {
			if(((GlobalInterface)veh.GetComponent(typeof(GlobalInterface))).VehicleType == "Straddle") {
				AddStraddle(veh.transform);
			}
		}
										     
		// Every straddle found so far is put in the YardPickup high-level state, the Transition
		// operation state and loading mode.
		foreach(Transform strad in yardtocranestraddles) {
			((StraddleAI)strad.GetComponent(typeof(StraddleAI))).HighState = HighLevelStates.YardPickup;
			((StraddleAI)strad.GetComponent(typeof(StraddleAI))).OpState = StraddleOpStates.Transition;
			((StraddleAI)strad.GetComponent(typeof(StraddleAI))).Loading = true;
		}
		
		MonoBehaviour.print("Found "
			+ (yardtocranestraddles.length + trucktoyardstraddles.length)
			+ " Straddles");
		
		// Keeps the coroutine alive, waking once per second without doing any work.
		for(;;) {
			yield return new WaitForSeconds(1);
			
		}
		
	}
	
	public virtual void AddStraddle (Transform straddle) {
		yardtocranestraddles.Add(straddle);
		GiveAssignment(straddle);
	}
	
	/// <summary>
	/// Random.value*3+1 truncates to a block number, e.g. 0.7 gives 3.1 and then 3; a draw of
	/// exactly 1 gives 4, which the check resets to 1.
	/// </summary>
	public virtual void GiveAssignment (Transform straddle) {
		((StraddleAI)straddle.GetComponent(typeof(StraddleAI))).block = (int)(Random.value * 3 + 1);
		if(((StraddleAI)straddle.GetComponent(typeof(StraddleAI))).block<1 || ((StraddleAI)straddle.GetComponent(typeof(StraddleAI))).block>3)
			((StraddleAI)straddle.GetComponent(typeof(StraddleAI))).block = 1;
		((StraddleAI)straddle.GetComponent(typeof(StraddleAI))).row = (int)(Random.value * 14 + 1);
	}
}

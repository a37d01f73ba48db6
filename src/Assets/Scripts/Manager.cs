/*
 * Runs an endless coroutine that draws exponential road-truck interarrival times and waits each
 * one out, and keeps the list that AddRoadTruck appends to.
 */
using UnityEngine;
using System.Collections;

using UnityScript.Lang;


[System.Serializable]
public class Manager : MonoBehaviour {
	public Transform[] RoadTruckTemplate;
	public Transform[] SecurityTruckTemplate;
	public float RoadTruckInterarrival;
	public int MaxRoadTrucks;
	public Array RoadTrucks;
	
	
	
	public float Interarrival;
	
	
	public virtual void Update () { }
	
	public virtual void Start () {
		GetComponent(typeof(Globals));
		StartCoroutine(RoadTruckManager());
	}
	
	public virtual void Awake () { RoadTrucks = new Array(); }
	
	public virtual IEnumerator RoadTruckManager () {
		while(true) {
			Interarrival = GetExponential(1/RoadTruckInterarrival);
			MonoBehaviour.print("Interarrival: " + Interarrival);
			yield return new WaitForSeconds(Interarrival);
		}
	}

	public virtual void AddRoadTruck (Transform newTruck) {
		RoadTrucks.Add(newTruck);
	}
	
	/// <summary>
	/// Inverse-transform sampling: a mean of 5 seconds gives lambda 0.2, and a draw of 0.5 gives
	/// -ln(0.5)/0.2, about 3.47 seconds; a draw of 1 becomes 0 so Log never gets 0.
	/// </summary>
	public virtual float GetExponential (float lambda) {
		float num = Random.value;
		if(num == 1)
			num = 0;
		return -1*Mathf.Log(1-num)/lambda;
	}
}

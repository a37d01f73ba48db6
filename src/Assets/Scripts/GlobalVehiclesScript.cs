using UnityEngine;
using UnityScript.Lang;
[System.Serializable]
public class GlobalVehiclesScript : MonoBehaviour {
	public Array Cranes;
	public Array Vehicles;
	public GameObject[] BuiltinCranes;
	public GameObject[] BuiltinVehicles;
//must be the first script and called once
	public virtual void Awake(){
		Vehicles = new Array();
		Cranes = new Array();		
	}
	// Use this for initialization
	public virtual void Start () {
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
	}
	public virtual void addCrane(Transform crane)
	{
		Cranes.Add(crane.gameObject);
		
	}
	public virtual void addVehicle(Transform vehicle){
	
		Vehicles.Add(vehicle.gameObject);
	}
	public virtual void Init(){
		
		BuiltinCranes = Cranes.ToBuiltin(typeof(GameObject)) as GameObject[];
		BuiltinVehicles = Vehicles.ToBuiltin(typeof(GameObject)) as GameObject[];
	}	//end init
	public virtual bool IsVehicle(GameObject pv)
	{
		foreach (var item in Vehicles){
			if ((item as GameObject).GetInstanceID() == pv.GetInstanceID())
				return true;
		}
		return false;
	}		//end isVehicle
	
	//return the next crane. going forward this should take a vector as a
	public virtual GameObject GetNextCrane(Vector3 loc, int dir){
		//returns the nextCrane after the specified position
		GameObject tmpCrane = null;
		foreach (GameObject c in Cranes){
			if ((loc.z+10) < c.transform.position.z){
				if (tmpCrane != null){
					if (tmpCrane.transform.position.z > c.transform.position.z)
						tmpCrane = c;
				}else{
					tmpCrane = c;
				}	//end else
	}
		}	//end for
		return tmpCrane;

	}	//end get next crane
}

using UnityEngine;
using UnityScript.Lang;
[System.Serializable]
public class Globals : MonoBehaviour
{
	public static float g_Throttle;
    public static float g_Brake;
	public static float g_Steer;
	public static int g_Direction;
	public static float g_ImplHeight;
	public static Camera g_MainCam;
	public static Camera g_TopRightCam;
	public static Camera g_BotRightCam;
	public Array Cranes;
	public Array Vehicles;
	public Array g_Cont;
	public virtual void addCrane(Transform crane)
	{
		Cranes.Add(crane.gameObject);
	}
	public virtual void addVehicle(Transform vehicle){
	
		Vehicles.Add(vehicle.gameObject);
	}	//end addVehicle
	public virtual Array getVehicles() {

			return Vehicles;
		}	//end getVehiles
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
	public virtual void Awake() {
			Vehicles = new Array();
			Cranes = new Array();		

	}	//end awake

	// Use this for initialization         
	public virtual void Start() {
		GameObject Cam = GameObject.Find("Cam_Main");
	  //  Cam_Main = Main func Camera
	    Cam = GameObject.Find("Cam_TopRight");
    //   Cam_TopRight = Rear Destination Area Corner of yard
            
		
	}	//end start
	public virtual Quaternion CalcContainerOrientation(int b, int r, int c)
	{
		Quaternion tmpq = new Quaternion();
		if (b==10)
			tmpq = Quaternion.Euler(0,0,0);
		else
			tmpq = Quaternion.Euler(0,90,0);
		
	return tmpq;
	}	//end CalcContainerOrientation
	public virtual Vector3 CalcContainerPosition(int b, int r, int c, int l)
	{
		Vector3 Loc = new Vector3();
		float startX=0;
	    float startY=0;
		float contWidth = 12.44f;
		float contHeight = 3.97f;
		//block c / 4 will hold 44, and 52 container from front and 44 wides
		//also blocks 7,8,9 will hold 52 and 42 high with 48, 36, and 44 
		
		//starting at the front it is 9,7,5,3,1
		//            and in the middle 8,6,4,2
		//need to reverse start location for the other groups|
		Loc.x = 0;
		Loc.y = 0;
		Loc.z = 0;
		if (b == 1){
			startX = 213.7f;
			startY = 674.6f;}
		else if (b == 2){
			startX = 213.7f;
			startY = 549.6f;}	//end else if
		else if (b == 3){
			startX = 213.7f;
			startY = 424.62f;}	//end else if
		
		else if (b == 4){
			startX = 291;
			startY = 798.16f;
			startY = 674.6f;}	//end else if
		
		else if (b == 5){
			startX = 291;
			startY = 673.2f;
			startY = 549.6f;}	//end else if
		
		else if (b == 6){
			startX = 291;
			startY = 548.18f;
			startY = 424.62f;}	//end else if
		
		else if (b == 7){
			startX = 405;
			startY = 674.6f;}	//end else if
		
		else if (b == 8){
			startX = 405;
			startY = 673.2f;
			startY = 549.6f;}	//end else if
		
		else if (b == 9){
			startX = 405;
			startY = 424.62f;}	
		else if (b==10){	//this is the new container location,
		                    //behind block 3
			startX = 425.8f;
			startY = 361.9f;
			startY = 251;
		}    
		if (b ==10){
			contWidth = 2.68f;
    		contHeight = 12.40f;
			Loc.x = startX + (c - 1) * contWidth;
			Loc.z = startY +(r-1) *contHeight;
			Loc.y = 32.00f + (l - 1) * 2.61f;
		}else{
		//offset
			Loc.x = startX + (c - 1) * contWidth;
			Loc.z = startY +(r-1) *contHeight;
			Loc.y = 32.00f + (l - 1) * 2.61f;
		}
		return Loc;
	}	//end CalcContainerPosition
	
	// Update is called once per frame
	public virtual void Update () {
		
	}

}	//end Class Globals

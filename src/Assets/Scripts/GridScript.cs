using UnityEngine;

[System.Serializable]
public class GridScript : MonoBehaviour
{
	public Transform[] gridpoints;
public int numpoints;
public int currentgridpoint;
	public virtual void Update(){
	}	//end Update

	// Use this for initialization
	public virtual void Start(){
		
		numpoints = 16;
	}
	//return the nearest point
public virtual int GetNearestNode(Vector3 Loc){
		//point 1 nearest node
		int nnode = 0;
		
		for ( int node = 0; node < numpoints;node ++){
				if ((gridpoints[node].position - Loc).magnitude < (gridpoints[nnode].position-Loc).magnitude)
			{
					nnode = node;
				}
		
			}
				return nnode;
}	//end GetNearestNode
	//get the next point
	public virtual Vector3 GetNextPoint(Vector3 myLocation,Vector3 targetlocation){
			// isOnGrid also sets currentgridpoint, which the step below relies on.
			if (isOnGrid(myLocation)){
				//return the currentgrid if target loc close
				int newtarget;
				newtarget = currentgridpoint;
				//find which grid is closest to targetlocation?
				newtarget = findclosestadjacent(currentgridpoint,targetlocation);
				return gridpoints[newtarget].position;
				
			}	//endif
			else
			{
				//return the nearest adjacen pt if not on the grid
				return gridpoints[GetNearestNode(myLocation)].position;
			}
			
	}	//end 	
	//check if loc is on grid, or close enough

	//return true if on the grid, in a sloppy way
	public virtual bool isOnGrid(Vector3 Loc){
	bool onnode = false;
		
		for (int node = 0; node < numpoints; node++){
      	if (Mathf.Abs(gridpoints[node].position.z- Loc.z) < 5 ){
		if (Mathf.Abs(gridpoints[node].position.x- Loc.x) < 5 ){
			currentgridpoint = node;
			onnode = true;
			
		}	//end if 
		}	//end if
		}	//end for
		return onnode;
	}	//end isOnGrid
	/// <summary>
	/// Treats the points as a 4x4 grid with index = row*4 + col. Plus or minus 4 moves a row, plus
	/// or minus 1 moves a column, and the edge checks keep 3 and 4 from counting as neighbours.
	/// E.g. 5 checks 1, 9, 4 and 6. Returns cgp if no neighbour is closer to tl.
	/// </summary>
	public virtual int findclosestadjacent(int cgp, Vector3 tl){
		int t;
		t = cgp;
		//look at the node below me

		 
			//if off the top. don't change to that node
		if ((cgp-4) >=0){
			if ((gridpoints[cgp].position-tl).magnitude > (gridpoints[cgp-4].position-tl).magnitude){
				t = cgp-4;
				}		//end if	
		}	//end if
			//if off bottom. Don't chage to that node
		 if ((cgp+4) < 16){
			if ((gridpoints[t].position - tl).magnitude > (gridpoints[cgp+4].position-tl).magnitude){
				t = cgp+4;
				}	//end if
		}	//end if
		
		//look at the nodes on the same level
		if ((cgp-1)>= 0 && cgp != 0 && cgp != 4 && cgp != 8 && cgp != 12)
			if ((gridpoints[t].position - tl).magnitude > (gridpoints[cgp-1].position-tl).magnitude)
				t = cgp-1;
		if ((cgp+1) < 16 && cgp != 3 && cgp != 7 && cgp != 11 && cgp != 15)
			if ((gridpoints[t].position - tl).magnitude > (gridpoints[cgp+1].position-tl).magnitude)
				t = cgp+1;
		
			
		return t;	
	}	//end findclosesetadjacent
}	//end class GridScript

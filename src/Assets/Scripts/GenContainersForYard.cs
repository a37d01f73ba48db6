using UnityEngine;

using System;
using UnityScript.Lang;

[System.Serializable]
public class GenContainersForYard : MonoBehaviour
{
    public Transform liveContPreFab1;
    public Transform liveContPreFab2;
    public Transform liveContPreFab3;
    public Transform liveContPreFab4;
    public Transform liveContPreFab5;
    public Transform contPreFab1;
    public Transform contPreFab2;
    public Transform contPreFab3;
    public Transform contPreFab4;
    public Transform contPreFab5;
    public GameObject liveGo;
    public GameObject deadGo;
    public int[] numLiveContainers;
    public int[] numContainers;
    /// <summary>
    /// Maps block b (1-9), row r, column c and level l, all counted from 1, to a local position.
    /// E.g. b=2, r=3, c=2, l=2 gives x=213.7+12.44=226.14, z=549.6+2*3.97=557.54, y=32+2.61=34.61.
    /// A block outside 1-9 starts at 0,0.
    /// </summary>
    public virtual Vector3 CalcContainerPosition(int b, int r, int c, int l)
    {
        Vector3 Loc = new Vector3();
        float startX = 0;
        float startY = 0;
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

        if (b == 1)
        {
            startX = 213.7f;
            startY = 674.6f;
        }
        else if (b == 2)
        {
            startX = 213.7f;
            startY = 549.6f;
        }	//end else if
        else if (b == 3)
        {
            startX = 213.7f;
            startY = 424.62f;
        }	//end else if

        else if (b == 4)
        {
            startX = 291;
            startY = 798.16f;
            startY = 674.6f;
        }	//end else if

        else if (b == 5)
        {
            startX = 291;
            startY = 673.2f;
            startY = 549.6f;
        }	//end else if

        else if (b == 6)
        {
            startX = 291;
            startY = 548.18f;
            startY = 424.62f;
        }	//end else if

        else if (b == 7)
        {
            startX = 405;
            startY = 674.6f;
        }	//end else if

        else if (b == 8)
        {
            startX = 405;
            startY = 673.2f;
            startY = 549.6f;
        }	//end else if

        else if (b == 9)
        {
            startX = 405;
            startY = 424.62f;
        }
        //offset
        Loc.x = startX + (c - 1) * contWidth;
        Loc.z = startY + (r - 1) * contHeight;
        Loc.y = 32.00f + (l - 1) * 2.61f;
        return Loc;
    }	//end CalcContainerPosition
    public virtual void Start(){
        int nl;
        int nc;
		
		print(numContainers.Length);

		// Blocks are numbered 1-9 while the arrays are 0-based. A short array is allowed, and any
		// missing entry counts as 0 containers.
		for (int i = 1; i<=9; i++){
		
		if (numLiveContainers.Length >=i)
			nl = numLiveContainers[(i-1)];
		else
			nl = 0;
		if (numContainers.Length>=i)
			nc = numContainers[(i-1)];
		else
			nc =0;
			
			GenContainersInBlock(i, nl, nc);
		}
		// Added only after every block is built, so all dead containers are already parented under
		// deadGo.
		deadGo.AddComponent("CombineChildren");
	}	// end Start 
	/// <summary>
	/// Walks the 22 rows by NumColInRow columns in order and places live containers until countLive
	/// is reached, then dead ones until countDead. Once both are reached the remaining cells stay
	/// empty. Counts above the cell count (88 or 154 per level) are never placed.
	/// </summary>
	public virtual void GenContainersInBlock(int block, int countLive, int countDead){ 

		int countLiveOfCurType = 0;
		int countDeadOfCurType = 0;
		int i;
		int c;
		int r;
		int NumColInRow;
		Vector3 pos;
		int numConType;
		int numRow;
		if ((countLive == 0) && (countDead== 0))
			return;
			
		//for closest to road set it to 4, and the up to 7.
		if (block <= 3){
			NumColInRow = 4;}	//end if
			
		else{
			NumColInRow = 7;}

		Quaternion tmpq = new Quaternion();
		object tmpgo;
		UnityEngine.Vector3 ev ;
    

		//rotate the entire block to the orientation you want.
		tmpq = Quaternion.identity;
		// Every container gets the same 90 degree turn about y.
		ev = new Vector3(0,90,0);
		tmpq.eulerAngles = ev;
		//iterate each row and col, randomly putting a container down
		for (i = 1; i<=22;i++){		//this is the row system
			for (c= 1; c<=NumColInRow;c++){	//go along the x axis
				numRow = Mathf.FloorToInt(UnityEngine.Random.value * 3);
				numRow = 1;
				for (r = 1; r<=numRow;r++){	//if this turns out positive build a pile on top of this one	
						
				pos = CalcContainerPosition(block,i,c,r);
				// CalcContainerPosition gives local coordinates, so the yard moves with this
				// object.
				pos = transform.TransformPoint(pos);
				// Random.value can be 1.0, so this yields 0 to 5. Both 0 and 5 fall to the last
				// branch, giving prefab 5 about twice the share of the others.
				numConType = Mathf.FloorToInt( UnityEngine.Random.value * 5);
					
				if (countLiveOfCurType < countLive){
					if (numConType == 1)
					{	
						tmpgo =Instantiate(liveContPreFab1, pos, tmpq); (tmpgo as Transform).parent = liveGo.transform;}
					else if (numConType == 2)
					{	
						tmpgo =Instantiate(liveContPreFab2, pos, tmpq);(tmpgo as Transform).parent = liveGo.transform;}
					else if (numConType == 3)
					{	
						tmpgo =Instantiate(liveContPreFab3, pos, tmpq);(tmpgo as Transform).parent = liveGo.transform;}
					else if (numConType == 4)
					{				tmpgo =Instantiate(liveContPreFab4, pos, tmpq);(tmpgo as Transform).parent = liveGo.transform;}
					else
					{
				tmpgo =Instantiate(liveContPreFab5, pos, tmpq);
						(tmpgo as Transform).parent = liveGo.transform;
					}
						// These counts cover the whole block, not a single row.
						countLiveOfCurType++;
				}
				else if (countDeadOfCurType < countDead){
					if (numConType == 1)
					{	tmpgo =Instantiate(contPreFab1, pos, tmpq);(tmpgo as Transform).parent = deadGo.transform;}
					else if (numConType == 2)
					{	tmpgo =Instantiate(contPreFab2, pos, tmpq);(tmpgo as Transform).parent = deadGo.transform;}
					else if (numConType == 3)
					{	tmpgo =Instantiate(contPreFab3, pos, tmpq);(tmpgo as Transform).parent = deadGo.transform;}
					else if (numConType == 4)
					{	tmpgo =Instantiate(contPreFab4, pos, tmpq);(tmpgo as Transform).parent = deadGo.transform;}
					else
					{	tmpgo =Instantiate(contPreFab5, pos, tmpq);(tmpgo as Transform).parent = deadGo.transform;}
					countDeadOfCurType++;
				}

				}
			}
		}
	}
}

using UnityEngine;
// StraddleAI
//
// This script aids the straddle with movment to target locations.
//
[System.Serializable]
public class StraddleAI : MonoBehaviour {
public Transform TargetContainer;                   //Given a container, position crane accordingly
public float SpeedLimit;                            //in Meters per sec
public HighLevelStates HighState;
public StraddleOpStates OpState;
private Vector3 AlignmentPoint;
private Vector3 TargetPoint;                        //Point that the object is targeting
private Vector3 TP1;
private Vector3 TPMid;
public int NumWaypoints;                            //Number Of waypoints
public int CurrentWaypoint;                         //Index of currently targeted waypoint
public Vector3[] WayPoints;                         //A series of points, intended to move the straddle smoothly along the ground to the correct location
public Transform TrackPiont;                        //Returns the track points of the suspension
public GameObject CraneEntry;
public Vector3 NetworkTarget;
private float StoppingSpeed;
public float myVelocity;
public string myCrane;                              //Working row of the straddle.  Has to be closest crane to current position
public Transform theCrane;
public Globals GlobalsScript;
public NetworkScript StraddleNetwork;
public bool Loading;
//Local Variables for Various Functions
public DriveStraddle DriveScript;                   //DriveVehicle Script attached to straddle
private float GasLevel;
public GameObject TargetTruck;                      //Vehicle to park next to
public int mtcwp =0;                                //MoveToCrane Waypoint
public float d2;
public int lane=2;                                  //Lanes for crane positioning
public Vector3 LaneOffset;
public Vector3 DropPoint;
public bool OnNetwork;
public int NetworkWPsIndex;
public UnityScript.Lang.Array NetworkWPs;
public float tts;
public float dist;
public TargetStack myTarget;                        //Container Structure
public int block =2; public int row =5;

// -------------------------------------------------- //
// Function :Awake
// Initial states and defaults
// --------------------------------------------------//
public virtual void  Awake (){
      // These override inspector values, so FindTarget searches block 2 row 5 unless they are set
      // after Awake.
      HighState                  = HighLevelStates.Park;
      OpState                    = StraddleOpStates.Idle;
      lane                       = 2;
      block                      = 2;
      row                        = 5;
}

// -------------------------------------------------- //
// Function :Start
// Input once : args, start up variables / locations
// --------------------------------------------------//
public virtual void  Start (){
      
      GameObject GlobalVehicle   = GameObject.Find("GlobalVehicles");
      GasLevel                   = 1.0f;
      // Start overwrites SpeedLimit, so 4 m/s applies whatever the inspector held.
      SpeedLimit                 = 4.0f;
      StoppingSpeed              = 5f;
      OnNetwork = false;
      AlignmentPoint             = transform.position;
      TargetPoint                = transform.position;
      CurrentWaypoint            = 0;
      NumWaypoints               = 0;
      // The 50 slots hold the 40 spline samples plus the appended alignment point.
      WayPoints                  = new Vector3[50];
      CraneEntry                 = GameObject.Find("CraneEntry");
      NetworkTarget              = new Vector3(0,0,0);
      mtcwp                      = 0;
      DriveScript                = (DriveStraddle) GetComponent(typeof(DriveStraddle));
      // This requires a scene object named StraddleNetwork that carries a NetworkScript.
      StraddleNetwork            = (NetworkScript) GameObject.Find("StraddleNetwork").GetComponent(typeof(NetworkScript));
}

public virtual void  SetCrane ( Transform newCrane  ){
      theCrane = newCrane; //set the current crane
}

// ---------------------------------------------------------------------//
// Function: Update
//  Collision handler causes issues with isControlled
// ---------------------------------------------------------------------//
public virtual void  Update (){
      // The else binds to the inner if, so the collision text is only set when the straddle is not
      // under operator control. When CollisionHandler returns false it has already cut the gas and
      // braked, so HandleAI is skipped for that frame.
      if(!((GlobalInterface)GetComponent(typeof(GlobalInterface))).isControlled) if(CollisionHandler()) HandleAI();
             else((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "Avoiding a Collision";
      myVelocity = ((Rigidbody)GetComponent(typeof(Rigidbody))).velocity.magnitude;      
}

// ------------------------------------------------ //
// Function: HandleAI
// ------------------------------------------------ //
public virtual void  HandleAI (){
      switch (HighState)
    {
        case HighLevelStates.YardPickup:
            if(YardPickup()){
                  // After a pickup, the straddle goes to the crane when Loading and to the truck
                  // otherwise. Both branches later return to YardPickup.
                  if(!Loading) HighState = HighLevelStates.MoveToTruck;
                     else HighState = HighLevelStates.CraneDrop;
                  OpState = StraddleOpStates.Transition;
            }; 
            break;
        case HighLevelStates.CraneDrop:
            CraneDrop();
            break;
        case HighLevelStates.MoveToTruck:
            MoveToTruck();
            break;
        case HighLevelStates.PickUpFromTruck:
            PickUpFromTruck();
            break;
        case HighLevelStates.Park:
            ((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "Park";
            break;
    }
    	
}

// ---------------------------------------------------------------------//
// Function: PickUpFromTruck
// Inputs: none
// Output: Pick Up Container From Truck
// ---------------------------------------------------------------------//
public virtual void  PickUpFromTruck (){
      switch (OpState)
    {
        case StraddleOpStates.Transition: OpState = StraddleOpStates.AlignAtTruck; break;
        case StraddleOpStates.AlignAtTruck:
            ((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "AlignAtTruck";
            if(AlignAtTruck()){};
            break;
    }	
}

// ---------------------------------------------------- //
// Function: AlignAtTruck
// Input: Truck is in start position
// Result: Aligns with Container On Truck
// ---------------------------------------------------- //
public virtual bool  AlignAtTruck (){
      if(TargetContainer == null) TargetContainer = FindTargetContainerOnTruck(); //target is on truck
      // Returning true with no container ends the alignment instead of retrying.
      if(TargetContainer == null) return true; //It didn't find the container on the truck... bail
      Vector3 a;
      Vector3 b;
      a = transform.position;
      b = TargetContainer.position;
      a.y= 0;
      b.y = 0;
      dist = (a-b).magnitude;
      // Distance is measured from transform.position, while MoveToPointDirect steers the track
      // point toward a spot 5 m along +x from the container. Alignment ends within 0.2 m.
      if(dist > 0.2f) MoveToPointDirect(TargetContainer.position + new Vector3(5,0,0),true); else return true;
      return false;
}

// ------------------------------------------------------ //
// Function: FindTargetContainerOnTruck
// Input: MovetoTruck operation complete. Truck in position
// Output: Container transform on truck
// ------------------------------------------------------ //
public virtual Transform  FindTargetContainerOnTruck (){
      GetTruck(); //initialize truck
      print("Finding TargetContainer On Truck");
      RaycastHit hit; //Get the container transform      
      Transform t; 
      // The ray starts 5 m above and 5 m behind the truck pivot and is 3 m long, so only hits
      // between 2 and 5 m above the pivot count. This needs a scene object named RoadTruck_1.
      if(Physics.Raycast(TargetTruck.transform.position + new Vector3(0,5,0) + (TargetTruck.transform.forward * -5), -1 * Vector3.up, out hit,3)){
           t = hit.transform;
      }else{
          print("Raycast Failed");
          t =null;
      }    
      return t;
}

// ------------------------------------------------ //
// Function: CollisionHandler
// ------------------------------------------------ //
public virtual bool  CollisionHandler (){
      VehicleCollision vc = (VehicleCollision)GetComponentInChildren(typeof(VehicleCollision));
      // Returning false makes Update skip HandleAI for this frame.
      if(vc.collisionStatus){ //member variable
           DriveScript.SetGas(0); //cut the motor
           DriveScript.Brake();
           return false;
      }else return true;
}

// ---------------------------------------------------------------------//
// Function: MoveToTruck
// Inputs: none
// Output: Move straddle in position next to truck & drop off container
// ---------------------------------------------------------------------//
public virtual void  MoveToTruck (){
      Vector3 p;
      switch (OpState)
    {
        case StraddleOpStates.Transition:
            NetworkTarget = new Vector3(0,0,0);
            NumWaypoints = 0;
            OpState = StraddleOpStates.NetworkMove;
            GetTruck(); //get the truck
            break;
        case StraddleOpStates.NetworkMove:
            //// Bring the straddle to the target ////
            if(NetworkMove2(new Vector3(850-270,32,614.5f))){
                  OnNetwork = false;
                  OpState = StraddleOpStates.Drop_On_Truck;                 
                  NetworkTarget = new Vector3(0,0,0);
                  mtcwp =0; //MoveToCraneWay Point
            }
            ((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "NetWorkMove";
            break;
        case StraddleOpStates.Drop_On_Truck:
            ((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "Dropping Container on Truck";
            if(DropOnTruck()){
                  HighState = HighLevelStates.YardPickup;
                  OpState = StraddleOpStates.Transition;
            }
            break;
    }
}

// ---------------------------------------------- //
// Function: GetTruck
// ---------------------------------------------- //
public virtual void  GetTruck (){
       TargetTruck =  GameObject.Find("RoadTruck_1");
}

// -------------------------------------------------------------------------//
// Function: DropOnTruck()
// Inputs: Straddle Alignment Origin
// Output: Moving to position and ready to drop off container
//         returns true when in position.
// -------------------------------------------------------------------------//
public virtual bool  DropOnTruck (){
      Vector3 p;
      // With no truck found, the drop is treated as finished.
      if(TargetTruck==null) return true;
      p = GameObject.Find("StraddleTarget").transform.position;
      // The else pairs with the distance test: drive to within 1 m of StraddleTarget, then lower
      // and release. Both phases can run in the same frame once the container is released.
      if(DriveScript.CarriedContainer != null)
      if(Vector3.Distance(TrackPiont.position, p) > 1) MoveToPointDirect(p,true);
      else DropContainer(4); //constant
      if(DriveScript.CarriedContainer == null){ //await the operator dropping the container
             // The backup point is 30 m opposite the truck's forward. Within 5 m of it, the truck
             // is released with OkToGo and the drop counts as done.
             p = p + ((TargetTruck.transform.forward *(-30)));
             if(Vector3.Distance(TrackPiont.position, p) > 5) BackUpToPoint(p, true);
             else{
                  ((AIRoadTruck)TargetTruck.GetComponent(typeof(AIRoadTruck))).OkToGo = true;
                  return true;
             }
      } 
      return false;
}

// ---------------------------------------------------------------------//
// Function: CraneDrop()
// Put the Container On the Ground
// Put the Container On The Truck
// Object is on the network
// ---------------------------------------------------------------------//
public virtual void  CraneDrop (){
      switch (OpState)
    {
        case StraddleOpStates.Transition:
            OpState = StraddleOpStates.NetworkMove;
            NetworkTarget = new Vector3(0,0,0);
            ((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "Transition";  
            break;
        case StraddleOpStates.NetworkMove:
            //// Bring the straddle to the crane ////
            //Input the point in the road for the straddle to use the network to move to ////
            if(NetworkMove2(new Vector3(150,32,400))){
                  OnNetwork = false;
                  OpState = StraddleOpStates.MoveToCrane;
                  NetworkTarget = new Vector3(0,0,0);
                  mtcwp = 0; //MoveToCraneWay Point
            }
            
             ((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "NetWorkMove";           
            break;
        case StraddleOpStates.MoveToCrane: 
            if(MoveToCrane()){
                  OpState = StraddleOpStates.Transition;
                  HighState =HighLevelStates.YardPickup; //Back to Yard Pickup mode
             }
            ((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "MoveToCrane";
            break;
        case StraddleOpStates.Idle: 
            ((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "Idle";
            break;            
    }
}

// ---------------------------------------------------------------------//
// Function: GetLaneOffset
// Inputs: Lane Number
// Outputs: returns offset for lanes from start point
// ---------------------------------------------------------------------//
public virtual Vector3  GetLaneOffset ( int lane  ){
      switch (lane)
    {
        case 1: return new Vector3(0,0,0); break;
        // Lanes lie roughly 6 m apart along -x: 0, -6.2, -12, -17.8. Any other lane number maps to
        // the lane 1 offset.
        case 2: return new Vector3(-6.2f,0,0);break;
        case 3: return new Vector3(-12,0,0); break;
        case 4: return new Vector3(-17.8f,0,0); break;
        default: return new Vector3(0,0,0); break;
    }//end of switch statement
   
}

// ---------------------------------------------------------------------//
// Function: GetDropPoint
// Inputs: NA
// Outputs: Drop point
//Positions are set to crane specs, edit if needed
// ---------------------------------------------------------------------//
public virtual Vector3  GetDropPoint (){
      Vector3 v;
      // theCrane must be set through SetCrane before this runs. x is fixed at 121 plus the lane
      // offset, so lane 2 gives (114.8, 32, crane z + 4.3).
      v = new Vector3(121 ,32 ,theCrane.position.z + 4.3f); //Adjusted pos
      v += LaneOffset;
      return v;
}

// ---------------------------------------------------------------------//
// Function: MoveToCrane
// Inputs: none
// Output: Returns TRUE when the Crane is clear and the Leg Straddle is ready to move
// Locations are specific to a hard-coded crane path.  
// Moves Straddle and container into position
// Restrictions: If the crane is anywhere near the Straddle, Straddle will not move!  Task is to be interpreted as to move the 
// straddle out of the way, with the proper container to Crane Lane 'X'.
//Note: there should be a constant distance maintained, this method moves the Crane Control demarkation in the events of a change in conditions.
// ---------------------------------------------------------------------//
public virtual bool  MoveToCrane (){
      VehicleCollision vc = (VehicleCollision)GetComponentInChildren(typeof(VehicleCollision));
      Vector3 v1;
      // mtcwp steps through 0 to 7. Step 0 picks the lane and drop point; steps 1 to 5 pass P1 to
      // P5 shifted by the lane offset, each within 2 m; step 6 waits, drops, then heads to P6. Any
      // value past 6 returns true. mtcwp must be 0 before a new run, which CraneDrop ensures.
      switch (mtcwp)
    {
        case 0: 
            lane = GetLane();
            LaneOffset = GetLaneOffset(lane); //get the offset value
            DropPoint = GetDropPoint(); //set the drop point, based on offset
            mtcwp+=1;
            break;
        case 1:
            v1 = GameObject.Find("P1").transform.position + LaneOffset;
            d2 = (TrackPiont.position - v1).magnitude;
            if(d2 > 2.0f) MoveToPointDirect(v1,false); else mtcwp+=1;
            break;
        case 2:
            v1 = GameObject.Find("P2").transform.position + LaneOffset;
            d2 = (TrackPiont.position - v1).magnitude;
            if(d2 > 2.0f) MoveToPointDirect(v1,false); else mtcwp+=1;
            break;
        case 3:
            v1 = GameObject.Find("P3").transform.position + LaneOffset;
            d2 = (TrackPiont.position - v1).magnitude;
            if(d2 > 2.0f) MoveToPointDirect(v1,false); else mtcwp+=1;
            break;
        case 4:
            v1 = GameObject.Find("P4").transform.position + LaneOffset;
            d2 = (TrackPiont.position - v1).magnitude;
            if(d2 > 2.0f) MoveToPointDirect(v1,false); else mtcwp+=1;
            break;
        case 5:
            v1 = GameObject.Find("P5").transform.position + LaneOffset;
            d2 = (TrackPiont.position - v1).magnitude;
            if(d2 > 2.0f) MoveToPointDirect(v1,false); else mtcwp+=1;
            break;            
        case 6:
            // A crane that is not clear, or a collision in progress, stops the straddle before any
            // movement or drop happens this frame.
            if(!IsCraneClear()){ //halt while the crane is not clear
                  ((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "Crane Is Not Clear";
                  DriveScript.SetGas(0);
                  DriveScript.Brake();
                  return false;
            }
            if(vc.collisionOverallStatus){ //either trip a collision or wait
                  DriveScript.SetGas(0); //cut the motor
                  DriveScript.Brake();
                  return false;
            } 
            // Once CarriedContainer reads null after the release, the straddle drives to P6. mtcwp
            // then passes 6 and MoveToCrane returns true.
            if(DriveScript.CarriedContainer ==null){
                  v1 = GameObject.Find("P6").transform.position + LaneOffset;
                  d2 = (TrackPiont.position - v1).magnitude;
                  if(d2 > 2.0f) MoveToPointDirect(v1,true); else mtcwp+=1;
                  return false;
            }else{
                  v1 = DropPoint;
                  d2 = (TrackPiont.position - v1).magnitude;
                  if(d2 > 0.2f) MoveToPointDirect(v1,true); else DropContainer(2.65f);//Constant
            }
            
            break;
        default: return true; break;
    }
     return false;
}

// ---------------------------------------------------------------------//
// Function: SetGlobals
// Inputs: Global Variables
// Output: Sets Global Variables in Various Scripts
// ---------------------------------------------------------------------//
public virtual void  SetGlobals ( Globals gs  ){
      GlobalsScript = gs;
      VehicleCollision vc = (VehicleCollision)GetComponentInChildren(typeof(VehicleCollision));
      vc.GlobalsScript = gs;
}

// ---------------------------------------------------------------------//
// Function: IsCraneClear()
// Returns true when there is no next crane, it is at least 30 m away,
// or it reports itself clear
// Arg Zero: NA
// ---------------------------------------------------------------------//
public virtual bool  IsCraneClear (){
      GameObject c = null;
      c = GlobalsScript.GetNextCrane(transform.position,1);
      // No crane found, or one 30 m or more away, counts as clear. Otherwise the crane's own
      // IsClear decides, converted with Boo's runtime truth rules.
      return (c !=null ? ((transform.position - c.transform.position).magnitude >= 30 ? true : ( Boo.Lang.Runtime.RuntimeServices.ToBool( ((CraneControl)c.GetComponent(typeof(CraneControl))).IsClear())) ?true : false ) : true);
      
}

// ---------------------------------------------------------------------/
// Function: DropContainer
// Inputs: dropheight - vertical height to place container down
// Output: lowers the implement, then drops the container
// ---------------------------------------------------------------------/
public virtual void  DropContainer ( float dropheight  ){
      DriveScript.Brake(); //Stop Immediately
      DriveScript.SetGas(0);
      DriveScript.SetSteer(0);
     // The implement lowers 0.2 per call until ImplementPos is at or below dropheight, then the
     // container is released. Callers pass 4 at the truck and 2.65 at the crane.
     if(DriveScript.ImplementPos > dropheight ) DriveScript.MoveImplement(-0.2f); //lower the implement
        else DriveScript.DropContainer(); //DROP THE CONTAINER!
}

// ---------------------------------------------------------------------//
// Function: GetLane
// Returns a Lane value depending on load
// ---------------------------------------------------------------------//
public virtual int  GetLane (){
      // Random.value can be exactly 1, which gives 5. The next line folds that, and anything else
      // outside 1 to 4, back to lane 1, so lane 1 comes up slightly more often.
      lane = (int) (UnityEngine.Random.value * 4 + 1);
      if(lane <1 | lane >4) lane=1;
      return lane;
}

// ---------------------------------------------------------------------/
// Function: YardPickup
// Inputs: none
// Output: Returns true when the container is moved to the exit point
// This function will multiplex functions below.
// ---------------------------------------------------------------------/
public virtual bool  YardPickup (){
      switch (OpState)
    {
        case StraddleOpStates.Transition:
            ((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "Transition";
            FindTarget();//Get row/col/block
            NetworkTarget = new Vector3(0,0,0);
            NumWaypoints = 0;
            if(myTarget.Container != null) OpState = StraddleOpStates.NetworkMove;
            break;
        case StraddleOpStates.NetworkMove:
            //// Bring the straddle to the container ////
            //Input the point in the road for the straddle to use the network to move to ////
            ((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "Network Move";
            if(NetworkMove2(myTarget.StartPoint)){
                  OpState = StraddleOpStates.MoveToPoint;
                  OnNetwork = false;
            }
            // This leaves the network early once x is less than 15 m short of the alignment point,
            // for example between 189.7 and 204.7 for AlignmentPoint x 204.7. OnNetwork is cleared
            // so that the next NetworkMove2 call plans a fresh path.
            if(transform.position.x < myTarget.AlignmentPoint.x && (transform.position.x >( myTarget.AlignmentPoint.x -15))
                 )  {OpState = StraddleOpStates.MoveToPoint;OnNetwork = false;}
            break;
        case StraddleOpStates.MoveToPoint:
            ((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "Moving to Container";
             MoveToWayPoint();
             break;
        case StraddleOpStates.PickUpContainer:
            ((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "Picking Up Container";
            PickUpContainer();
            break;
        case StraddleOpStates.AlignAtPoint:
            AlignAtPoint();
            break;
        case StraddleOpStates.MoveToExit:
            ((GlobalInterface)GetComponent(typeof(GlobalInterface))).ObjectText = "Exiting Container Row";
            if(MoveToExit()) return true;
            break; 
    }
    return false;
}


// ---------------------------------------------------------------------/
// Function: NetworkMove2
// Inputs: Destination in meters
// Outputs: returns true when destination is reached
// ---------------------------------------------------------------------/
public virtual bool  NetworkMove2 ( Vector3 dest  ){
      if(!OnNetwork){ //this is the start of the operation
            NetworkWPs = StraddleNetwork.FindPath(transform.position, dest);
            // A null path is reported as arrival, so the caller moves to its next state without
            // driving.
            if(NetworkWPs ==null) return true;
            OnNetwork = true;
            NetworkWPsIndex = 0;
      } else {
      // isEnd is true only on the final network waypoint, so only the last leg brakes toward its
      // goal.
      if(Vector3.Distance(TrackPiont.position, (Vector3)NetworkWPs[NetworkWPsIndex]) > 2.0f)  MoveToPointDirect((Vector3)NetworkWPs[NetworkWPsIndex], (NetworkWPsIndex == NetworkWPs.length -1)); 
      else{
            NetworkWPsIndex+=1;
            // OnNetwork is cleared so the next call plans a new path.
            if(NetworkWPsIndex == NetworkWPs.length) {
                  OnNetwork = false;
                  return true;
            }
      }
      }
      return false; //keep going until at end of network
}

// ---------------------------------------------------------------------/
// Function: MoveToExit
// Inputs: none
// Output: Returns true when the straddle has made it to the exit point
// ---------------------------------------------------------------------/
public virtual bool  MoveToExit (){
      Vector3 v1;
      Vector3 v2;
      v1 = TrackPiont.position;
      v1.y = 0;
      v2 = myTarget.ExitPoint;
      v2.y = 0;
      dist = (v1-v2).magnitude;
      if(dist > 2) MoveToPointDirect(myTarget.ExitPoint,true);
      else return true;
      return false;
}

// ---------------------------------------------------------------------/
// Function: PickUpContainer
// Inputs: none
// Output: Moves the implement up and down to the correct height and attempts
// to attached a container.  When the container is attached and raised, the state moves to MoveToExit.
// ---------------------------------------------------------------------/
public virtual void  PickUpContainer (){
      DriveScript.Brake();
      DriveScript.SetGas(0);
      DriveScript.SetSteer(0);
      // The implement height is taken as ImplementPos + 32 against world y. Pickup needs the
      // container y to lie in a 0.1 m band: ImplementPos+29.35 < y < ImplementPos+29.45. For a
      // level-two container at y 34.61, ImplementPos must be between 5.16 and 5.26. Only one of
      // these two moves can apply in a frame.
      if (DriveScript.ImplementPos + 32 - 2.55f < myTarget.Container.position.y ) DriveScript.MoveImplement(0.2f);
      if (DriveScript.ImplementPos + 32 - 2.65f > myTarget.Container.position.y ) DriveScript.MoveImplement(-0.2f);
      if ((DriveScript.ImplementPos + 32 - 2.65f) < myTarget.Container.position.y &&
            (DriveScript.ImplementPos + 32 - 2.55f) > myTarget.Container.position.y){
            print("Attempting Pickup");
            DriveScript.AttemptContainerPickup();
      }     
      // Once a container is attached, the implement rises to 8.3 before the state moves to
      // MoveToExit.
      if(DriveScript.CarriedContainer != null)
            if(DriveScript.ImplementPos < 8.3f)  DriveScript.MoveImplement(0.2f);
            else OpState = StraddleOpStates.MoveToExit;
}

// ---------------------------------------------------------------------//
// Function: BackUpToPoint()
// Input Destination point,
// Output:  makes the straddle behave like a truck to get to the alignment point
// ---------------------------------------------------------------------//
public virtual void  BackUpToPoint ( Vector3 targetpoint , bool isEnd  ){
      // Reversing uses a fixed straight steer, so the straddle must already be lined up with the
      // point.
      DriveScript.SetDirection(-1);            //Drive in reverse to make a truck behavior model
      Vector3 v1;
      Vector3 v2;
      v1 = TrackPiont.position;
      v1.y = 0;
      v2= targetpoint;
      v2.y = 0;
      dist = (v1 - v2).magnitude; //dist in meters to next waypoint
      float v = 0;
      v = ((Rigidbody)GetComponent(typeof(Rigidbody))).velocity.magnitude;
      tts = dist / (v*v); //calculates the time to stop at current velocity      
      if((tts <2  && isEnd == true) || v > SpeedLimit) {
            GasLevel =0;
            DriveScript.Brake();
        } else { //ok to start moving
            DriveScript.ResetBrake();
            GasLevel += 0.01f;
        }
        DriveScript.SetSteer(0); //0 deg Turning Radius is Straight Forward
        DriveScript.SetGas(GasLevel);
}

// ---------------------------------------------------------------------/
// Function: MoveToPointDirect
// Input Destination point,
// Output:  makes the straddle move to the alignment point
// ---------------------------------------------------------------------/
public virtual void  MoveToPointDirect ( Vector3 targetpoint , bool isEnd  ){
      DriveScript.SetDirection(1);            //normal direction
      Vector3 v1;
      Vector3 v2;
      v1 = TrackPiont.position;
      v1.y = 0;
      v2= targetpoint;
      v2.y = 0;
      dist = (v1 - v2).magnitude; //dist in meters to next waypoint
      float v = 0;
      v = ((Rigidbody)GetComponent(typeof(Rigidbody))).velocity.magnitude;
      // tts is distance divided by speed squared, not a true stopping time. At 8 m and 2 m/s it is
      // 2; at 8 m and 3 m/s it is about 0.89. At zero speed the float division gives infinity, so
      // a stationary straddle never brakes on this test.
      tts = dist / (v*v); //calculates the time to stop at current velocity      
      // The near-goal brake only applies when isEnd is set, so intermediate points are passed
      // without slowing. Going over SpeedLimit brakes on any leg and zeroes GasLevel, so the
      // throttle ramps up again from nothing.
      if((tts <2  && isEnd == true) || v > SpeedLimit) {
            GasLevel =0;
            DriveScript.Brake();
        } else { //ok to start moving
            DriveScript.ResetBrake();
            // GasLevel is not capped here. It grows by 0.01 per unbraked frame and reaches 1.0
            // after 100 frames.
            GasLevel += 0.01f;
        }
        DriveScript.SetSteer(SteerControl(targetpoint,1));
        DriveScript.SetGas(GasLevel);
}

// ---------------------------------------------------------------------/
// Function: MoveToWayPoint
// Input Destination point, makes the straddle strafe to the alignment point
// ---------------------------------------------------------------------/
public virtual void  MoveToWayPoint (){
      if(NumWaypoints == 0){
        CreateWaypoints();
        // CreateWaypoints fills indices 0 to 39, so the alignment point lands at index 40 and
        // NumWaypoints becomes 41, which fits in the 50 slots allocated in Start. YardPickup's
        // Transition resets NumWaypoints to 0, which forces a new path for each container.
        WayPoints[NumWaypoints++] = myTarget.AlignmentPoint; 
      }      
      Vector3 v1;
      Vector3 v2;
      v1 = TrackPiont.position;
      v1.y = 0;
      v2 = WayPoints[CurrentWaypoint];
      v2.y = 0;
      dist = (v1 - v2).magnitude; //dist in meters to next waypoint
      // NumWaypoints - 2 is index 39, the last spline sample. The appended alignment point at 40
      // is not steered to here; AlignAtPoint takes over within 1 m.
      if(CurrentWaypoint == NumWaypoints -2){ //last waypoint
             MoveToPointDirect(WayPoints[CurrentWaypoint],true);
             if(dist < 1.00f) OpState = StraddleOpStates.AlignAtPoint; //Align with container
       } else {
             // Intermediate points advance at 2 m, but the last point needs 1 m, and only the last
             // point brakes.
             if(dist < 2.0f) CurrentWaypoint++;
             MoveToPointDirect(WayPoints[CurrentWaypoint],false);
       }
       // The implement is raised toward 8.3 while driving.
       if(DriveScript.ImplementPos < 8.3f)  DriveScript.MoveImplement(0.2f);
}

// ---------------------------------------------------------------------/
// Function: MoveToContainer
// Input Destination point, makes the straddle strafe to the alignment point
// ---------------------------------------------------------------------/
public virtual void  MoveToContainer (){
}

// ---------------------------------------------------------------------/
// Function: AlignAtPoint
// Input: NA
// Output: NA
// ---------------------------------------------------------------------/
public virtual void  AlignAtPoint (){
      Vector3 a;
      Vector3 b;
      a = transform.position;
      b = myTarget.Container.position;
      a.y= 0;
      b.y = 0;
      dist = (a-b).magnitude;
      // Same rule as AlignAtTruck: the aim is 5 m along +x from the container, and the state moves
      // on within 0.2 m of transform.position.
      if(dist > 0.2f) MoveToPointDirect(myTarget.Container.position + new Vector3(5,0,0),true); else OpState = StraddleOpStates.PickUpContainer;
}

// ---------------------------------------------------------------------/
// Function: CreateWaypoints()
// Given the Container, the Straddle will move specific to which row
// of containers it is in from the Gantry Crane t
// Arg Zero: NA
// ---------------------------------------------------------------------/
public virtual void  CreateWaypoints (){
      Vector3 sp;       Vector3 tDest;      Vector3 AlignTest;
      Vector3 TP1;      Vector3 AlignPos;   Vector3 TP2;
      Vector3 TP3;      Vector3 TPMid;      int dir =1; //sign dir from even/odd container row
      // dir is +1 when approaching from lower z and -1 from higher z, which mirrors the bend in z.
      if(transform.position.z > myTarget.AlignmentPoint.z) dir =-1; else dir =1;
            sp = transform.position;
            tDest = transform.position + (transform.forward *10);
            AlignPos = myTarget.AlignmentPoint;
            AlignTest = (myTarget.AlignmentPoint +new Vector3(-6,0,0));
            TP2 = AlignTest + new Vector3(-4,0,0 + (0*dir)); //3.97
            TP3 = TP2 + new Vector3(-3,0,( -2)*dir);
            // The chain sums to AlignmentPoint + (-16, 0, -11*dir). These are the same offsets
            // SetTarget uses for StartPoint, so TP1 matches where the network move ended when dir
            // comes out the same.
            TP1 = TP3 + new Vector3(-3,0,(-9)*dir);
            TPMid = (tDest + TP1)/2; //Midpoint
            CurrentWaypoint = 0;           
            ((CustomSplineController)GetComponent(typeof(CustomSplineController))).Reset(); //start fresh
            ((CustomSplineController)GetComponent(typeof(CustomSplineController))).AddPoint(tDest); //our destination point from approach vector
            ((CustomSplineController)GetComponent(typeof(CustomSplineController))).AddPoint(TPMid);
            ((CustomSplineController)GetComponent(typeof(CustomSplineController))).AddPoint(TP1);
            ((CustomSplineController)GetComponent(typeof(CustomSplineController))).AddPoint(TP3);
            ((CustomSplineController)GetComponent(typeof(CustomSplineController))).AddPoint(TP2);
            ((CustomSplineController)GetComponent(typeof(CustomSplineController))).AddPoint(AlignTest);
            ((CustomSplineController)GetComponent(typeof(CustomSplineController))).AddPoint(AlignPos);
            Vector3 cp = myTarget.Container.position;
            cp.y = 32;
            ((CustomSplineController)GetComponent(typeof(CustomSplineController))).AddPoint(cp);
            ((CustomSplineController)GetComponent(typeof(CustomSplineController))).Begin(); //go to work           
            // Exactly 40 samples are taken, however many points were added. CurrentWaypoint was
            // reset above.
            for(int i =0; i<40; i++){
                WayPoints[i] =  ((CustomSplineController)GetComponent(typeof(CustomSplineController))).GetWaypoint(i); 
                NumWaypoints = i + 1; //Number of waypoints
            }
              //commit waypoints to array
}

// ---------------------------------------------------------------------/
//    Function: OnDrawGizmos () Draw Object markers in Editor
//    Arg Once: NA
// ---------------------------------------------------------------------/
public virtual void  OnDrawGizmos (){
      for(int i = 0; i < NumWaypoints; i++){
            UnityEngine.Gizmos.DrawSphere(WayPoints[i],0.1f);
      }          
}

// ----------------------------------------------------------------------//
// Function: Steer Control()
// Inputs: Target vector and the direction the vehicle is going... forward or reverse
// Outputs: Steering Command
// ----------------------------------------------------------------------//
public virtual float  SteerControl ( Vector3 targ , int dir  ){
      Vector3 toTarg;  Vector3 trackPos;  Vector3 normVec;
      float mag;        float gainP   =.8f;  float hc;
      float sc;               float cosVal;
      targ.y = 0;
      trackPos = TrackPiont.position;
      trackPos.y = 0;
      toTarg = targ - trackPos;
      mag = toTarg.magnitude;
      toTarg.Normalize();
      // Clamping keeps rounding from pushing the dot product outside Acos's domain, where it would
      // return NaN.
      cosVal = Mathf.Clamp(Vector3.Dot(toTarg,(dir  * transform.forward)),-1,1);
      // Acos returns radians, and dividing by Deg2Rad turns them into degrees, so the gain works
      // on degrees. A target 30 degrees off gives 24; one 90 degrees off gives 72, which is
      // clamped to 45.
      float ac = Mathf.Acos(cosVal)/Mathf.Deg2Rad ; //precomputed radians to dec
      float error = ac;
      // The sign of the cross product's y chooses left or right. When the track point sits on the
      // target, toTarg normalizes to zero, the angle reads 90 and the result is -45.
      if(Vector3.Cross(dir  * transform.forward, toTarg).y > 0) hc = gainP*(ac); else  hc = -gainP*ac;
      return Mathf.Clamp(hc,-45f,45f); // 45 deg is the max steering ability per truck
      
}

// ---------------------------------------------------------------------//
// Function: FindTarget()
// Zero Args
// Makes an arbeitrary choice
// Returns the target when it finds a non-null instance of the container
// ---------------------------------------------------------------------//
public virtual void  FindTarget (){
      myTarget.Container =null; //init to zero
      Vector3 pc;
      // Columns are scanned from 7 down to 1, and the first hit above 33 wins, meaning something
      // standing higher than the level-one base of 32. If no column qualifies, Container stays
      // null and YardPickup stays in Transition, retrying every frame.
      for(int t = 7; t > 0; t--){ //arbitrary start point
            pc = CalcContainerPosition(block,row ,t,1); //calc the Y
            pc += new Vector3(0,30,0);
            RaycastHit hit;
            if (Physics.Raycast (pc, -Vector3.up, out hit)){
                  if(hit.point.y > 33){
                       SetTarget(block,row,t);
                       break;
                   }
            }
      }
}

// ---------------------------------------------------------------------//
// Function: SetTarget()
// Sets the target structure
// ---------------------------------------------------------------------//
public virtual void  SetTarget ( int block , int row , int col  ){
      Vector3 pc;
      myTarget.block = block;
      myTarget.row = row;
      myTarget.col = col;
      myTarget.AlignmentPoint = CalcContainerPosition(myTarget.block,myTarget.row ,1,1); //Calc the Y
      Vector3 tlc = CalcContainerPosition(myTarget.block,1 ,1,1); //to first container
      Vector3 trc = CalcContainerPosition(myTarget.block,20 ,1,1); //to last container
      // AlignmentPoint uses column 1 of the target row shifted 9 m back in x, whatever col was
      // chosen. Block 2 row 5 gives (204.7, 32, 565.48).
      myTarget.AlignmentPoint += new Vector3(-9,0,0); //target is under the straddle
      if(myTarget.block > 3)
      myTarget.ExitPoint = myTarget.AlignmentPoint + new Vector3(95,0,0); else myTarget.ExitPoint = myTarget.AlignmentPoint + new Vector3(70,0,0);
      myTarget.BackUpPoint = myTarget.AlignmentPoint + new Vector3(-15,0,-15);
      pc = CalcContainerPosition(block,row,col ,1); //calc the Y
      pc += new Vector3(0,30,0);
            RaycastHit hit;
            // The ray starts 30 m above level-one height. If nothing is hit, Container and
            // StackHeight keep the values they had.
            if (Physics.Raycast (pc, -Vector3.up, out hit)){
                  myTarget.Container = hit.transform;
                  myTarget.StackHeight = hit.point.y; //point is used for a second time
            }
      //Approach Vector
      int dir =1; //sign dir from even/odd container row
      if(transform.position.z > myTarget.AlignmentPoint.z) dir =-1;
            Vector3 enteringPoint = myTarget.AlignmentPoint; //guard position - what is infront of the straddle first?
            Vector3 sp = myTarget.AlignmentPoint + new Vector3(-6,0,0); //next
            Vector3 tp1 =  sp + new Vector3(-4,0,0 + (0*dir));
            Vector3 tp2 =  tp1 + new Vector3(-3,0,( -2)*dir);
            Vector3 tp3 =  tp2 + new Vector3(-3,0,(-9)*dir);
            // StartPoint is AlignmentPoint + (-16, 0, -11*dir). With dir 1 and AlignmentPoint
            // (204.7, 32, 565.48), that is (188.7, 32, 554.48).
            myTarget.StartPoint = tp3; //normalize to sine wave start

      
}

// ---------------------------------------------------------------------//
// Function: CalcContainerPosition()
// This function calculates all the position info for a specific container
// Block - block num
// r - row within block
// c - col within row
// level - within col
// ---------------------------------------------------------------------//
public virtual Vector3  CalcContainerPosition ( int b , int r , int c , int l  ){
      Vector3 blockpos;             float d1 = 0;   float d2 = 0;       float ds;   float dc;
      blockpos.x = 0;               blockpos.y = 0;             blockpos.z = 0;
      dc = 12.44f;                  ds = 3.97f;
      //Parition to the row that block is set
      if(b == 1) {d1= 213.7f; d2 = 674.6f; }
      else if (b == 2) {d1= 213.7f; d2 = 549.6f; }
      else if (b == 3) {d1= 213.7f; d2 = 424.62f; }
      else if (b == 4) {d1= 291; d2 = 798.16f; d2 = 674.6f;}
      else if (b == 5) {d1= 291; d2 = 673.2f; d2 = 549.6f;}
      else if (b == 6) {d1= 291; d2 = 548.18f; d2 = 424.62f;}
      else if (b == 7) {d1= 405; d2 = 674.6f;}
      else if (b == 8) {d1= 405; d2 = 673.2f; d2 = 549.6f;}
      else if (b == 9) {d1= 405; d2 = 424.62f; }
      //Calc the X position of the container
      blockpos.x = d1 + (c-1) * dc; //22 containers max
      //Calc the Z position of the container
      blockpos.z = d2 + (r-1) * ds; //7 containers max
      //Calc the height
      blockpos.y = 32 + (l-1)*2.61f;
      // x = d1 + (c-1)*12.44, z = d2 + (r-1)*3.97, y = 32 + (l-1)*2.61. Block 2, row 5, col 1,
      // level 1 gives (213.7, 32, 565.48).
      return blockpos;
      
}
public virtual void  Main (){
}
}

using UnityEngine;
using System;
using UnityScript.Lang;
[System.Serializable]
public class GlobalCameraControl : MonoBehaviour
{
	/// <summary>
	/// CurrentDrivable -1 means the free global camera is active, not a drivable.
	/// </summary>
	public Transform[] Drivables;
	public int CurrentDrivable;
	public GameObject GlobalCamera;
	public int SelectedDrivable;
	public bool menuMode;
	// Use this for initialization
	public virtual void Start(){
		CurrentDrivable = -1;
		SelectedDrivable = -1;
		GlobalCamera.active = true; 
		menuMode = false;
	}	//end start
	// Update is called once per frame
	public virtual void Update(){
		// Each press moves global -> 0 -> 1 -> ... and returns to global after the last entry or
		// at the first null slot.
		if (Input.GetButtonUp("ToggleDriveable"))
		{
			print("Change Camera View");
			if (CurrentDrivable == -1)
				GlobalCamera.active = false;
			else
			{
				(Drivables[CurrentDrivable].GetComponent(typeof (GlobalInterface)) as GlobalInterface).isCameraActive = false;
				(Drivables[CurrentDrivable].GetComponent(typeof (GlobalInterface)) as GlobalInterface).isControlled = false;
				
			}
				
			CurrentDrivable++;

			if (CurrentDrivable < Drivables.Length && Drivables[CurrentDrivable] != null)
			{
				(Drivables[CurrentDrivable].GetComponent(typeof (GlobalInterface)) as GlobalInterface).isCameraActive = true;
				(Drivables[CurrentDrivable].GetComponent(typeof (GlobalInterface)) as GlobalInterface).isControlled = true;
			}	//end if
			else{
				CurrentDrivable = -1;
				GlobalCamera.active = true;		//turn on global camera
			}
	 	}	 //end 
		//should really be comparing the last time this has been called.
	 	if (Input.GetMouseButtonUp(0))
	 	    FindSelected();

	}	//end update
	public virtual void OnGUI(){
			

		// The info panel is shown only for a selected drivable that is not already being driven.
		if ((SelectedDrivable >=0) && ( SelectedDrivable != CurrentDrivable)) {
			
			GUI.Box(new Rect(10,10,300,200),Drivables[SelectedDrivable].name);
				
				GUI.Label(new Rect(20, 40, 260, 50), 
            (Drivables[SelectedDrivable].GetComponent(typeof(GlobalInterface)) as GlobalInterface).ObjectText);
				
				if (GUI.Button(new Rect(20,100,260,20),"Drive Me!"))
					ChangeDrivable();

		
	}	//endif
else if ((GUI.Button(new Rect(10,10,60,20),"Free View"))){
		SelectedDrivable = -1;
		ChangeDrivable();}	//endelse
	int myGUIPosVar = 10;
	if (Screen.fullScreen)	//now test this out for uberresolutions
	{
		Resolution[] resolutions = Screen.resolutions;

		if (GUI.Button(new Rect((Screen.width - 100),myGUIPosVar,90,20),"Best Res"))
		{
			// Uses the last listed resolution, which is the highest because Screen.resolutions
			// lists them from lowest to highest.
			Screen.SetResolution (resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length-1].height, true);
		}  // end GUI.button("
	}	//end if fullscreen

}	//end OnGUI
	/// <summary>
	/// Switches to SelectedDrivable. A value of -1, or a null slot, falls back to the global
	/// camera.
	/// </summary>
	public virtual void ChangeDrivable(){
		if (CurrentDrivable == -1)
			GlobalCamera.active = false;
		else
		{
			(Drivables[CurrentDrivable].GetComponent(typeof (GlobalInterface)) as GlobalInterface).isCameraActive = false;
			(Drivables[CurrentDrivable].GetComponent(typeof (GlobalInterface)) as GlobalInterface).isControlled = false;
		}	//end else
		
		CurrentDrivable = SelectedDrivable;
		if (CurrentDrivable >= 0 && Drivables[CurrentDrivable] != null)
		{
			(Drivables[CurrentDrivable].GetComponent(typeof (GlobalInterface)) as GlobalInterface).isCameraActive = true;
			(Drivables[CurrentDrivable].GetComponent(typeof (GlobalInterface)) as GlobalInterface).isControlled = true;
		}
		else
		{
			CurrentDrivable = -1;
			GlobalCamera.active = true;		//turn on global camera
		}
		
	}	//end ChangeDrivable
	//A way to query each vehicle or "dirvable" for it's location
	//this needs to be on the O/N set to differeniate what has been selected.
	public virtual void FindSelected(){
		double current_time;
		int i;
		current_time = Time.realtimeSinceStartup;
		print("Finding Selected");
		for (i = 0; i < Drivables.Length && Drivables[i]!=null; i++)
		{
		
	 		if ((((Drivables[i].GetComponent(typeof (GlobalInterface)) as GlobalInterface)).SelectedTime + (Time.deltaTime*2))  > current_time)
			{
							SelectedDrivable = i;
							(Drivables[i].GetComponent(typeof (GlobalInterface)) as GlobalInterface).isSelected = true;
			}

		}	//end for

	}	//end FindSelected
}	//end Class GlobalCameraControl

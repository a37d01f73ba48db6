using UnityEngine;
using System;

[System.Serializable]
public class GlobalInterface : MonoBehaviour
{
	public bool isCameraActive;
	public bool isControlled;
	public bool isSelected;
	public String ObjectText;
	public double SelectedTime;
	
	public float extendAxis;
	public float implementAxis;
	public float verticalAxis;
	public float hookAxis;
	public float moveAxis;
	public string VehicleType;
	// Use this for initialization
	public virtual void Start(){
	}	//end start
	public virtual void Awake(){
		ObjectText = "Default Object Text " + this.name;
		VehicleType = "Unknown";
		isCameraActive = false;
		isControlled = false;
		isSelected = false;
	}	//end awake
	// Update is called once per frame
	public virtual void Update(){
	}	//end update
	public virtual void OnMouseEnter(){
	}	//end On MouseEnter
	public virtual void OnMouseUp(){
		SelectedTime = Time.realtimeSinceStartup;}
}	//end class GlobalInterface

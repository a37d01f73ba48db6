/*
 * Declares the enums for crane high-level modes, low-level motions and crane and hoist safety
 * limits. It also declares plain serializable data holders for ship stacks, crane jobs, crane
 * tasks and crane sub-task targets; none of them contain any logic.
 */
using System;
using UnityEngine;

public enum CraneHighLevel {Idle, Hoist, changeRow, changeCol};

public enum CraneLowLevel {Transition, Hoist_Down, Hoist_Up, GantryBackward, GantryForward, TrolleyRight, TrolleyLeft, Wait};

public enum CraneSafetyStates {Safe, MaxGantry, MaxTrolley, MaxHoist};
public enum HoistSafetyStates {Safe, Top, Bottom, Obstacle};


/// <summary>
/// Serializable lets Unity save these classes and show them in the Inspector when they are used as
/// fields of a component.
/// </summary>
[Serializable]
public class ShipStackType {
	public int row;
	public int col;
	public int num;
}

[Serializable]
public class CraneJob {
	public bool loading;
	public GameObject ship;
	public FillContainer script;
	public int row;
	public int numCont;
}

[Serializable]
public class CraneTask {
	public bool loading;
	
	//added ship var for unloading ships and keep track
	public GameObject ship;
	
	public FillContainer shipScript;
	
	public ShipStackType shipStack;
	
	public bool done;
}


[Serializable]
public class CraneSubTask {
	public float targX;
	public float targY;
	public float maxObstacleY;
	public float finalTargX;
	public float finalTargY;
	public CraneOpStates lastStateBeforeWait;
}

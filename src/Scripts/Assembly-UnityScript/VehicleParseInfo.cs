/*
 * Serializable data holder for a vehicle's starting position and heading value.
 */
using System;

using UnityEngine;

[Serializable]
public class VehicleParseInfo
{
	public Vector3 initPos;
	
	public float initHdg;
}

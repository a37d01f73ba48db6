/*
 * Serializable data holder grouping the truck's gas, steer, brake and integer direction values.
 */
using System;
using UnityEngine;

#pragma warning disable 168, 219, 626

[Serializable]
public class RoadTruckControls
{
    public float gas;
    public float steer;
    public float brake;
    public int direction;
}

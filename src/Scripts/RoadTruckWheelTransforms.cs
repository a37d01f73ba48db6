/*
 * Serializable holder of Transform references: each front wheel has two slots, one for steering
 * and one for rotation, plus one rear slot.
 */
using System;
using UnityEngine;

#pragma warning disable 168, 219, 626

[Serializable]
public class RoadTruckWheelTransforms
{
    public Transform frontRightWheel_steer;
    public Transform frontRightWheel_rot;
    public Transform frontLeftWheel_steer;
    public Transform frontLeftWheel_rot;
    public Transform rear;
}

/*
 * Transforms for wheels 1 to 4 on each side; WheelColliders holds colliders for only wheels 1 and
 * 4.
 */
using System;
using UnityEngine;

#pragma warning disable 168, 219, 626

[Serializable]
public class WheelTransforms
{
    public Transform left1Wheel;
    public Transform left2Wheel;
    public Transform left3Wheel;
    public Transform left4Wheel;
    public Transform right1Wheel;
    public Transform right2Wheel;
    public Transform right3Wheel;
    public Transform right4Wheel;
}

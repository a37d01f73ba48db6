/*
 * Colliders for only wheels 1 and 4 on each side, against WheelTransforms' eight wheels.
 */
using System;
using UnityEngine;

#pragma warning disable 168, 219, 626

[Serializable]
public class WheelColliders
{
    public WheelCollider left1Coll;
    public WheelCollider left4Coll;
    public WheelCollider right1Coll;
    public WheelCollider right4Coll;
}

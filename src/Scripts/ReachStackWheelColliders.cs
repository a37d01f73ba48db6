/*
 * Four corner wheel colliders; being [Serializable], a component's public field of this type is
 * filled when the component is added.
 */
using System;
using UnityEngine;

#pragma warning disable 168, 219, 626

[Serializable]
public class ReachStackWheelColliders
{
    public WheelCollider frontRightColl;
    public WheelCollider frontLeftColl;
    public WheelCollider rearRightColl;
    public WheelCollider rearLeftColl;
}

/*
 * Wheel transforms: plain front wheels, while each rear wheel has separate steer and rot
 * transforms.
 */
using System;
using UnityEngine;

#pragma warning disable 168, 219, 626

[Serializable]
public class ReachStackWheelTransforms
{
    public Transform frontRightWheel;
    public Transform frontLeftWheel;
    public Transform rearRightWheel_steer;
    public Transform rearRightWheel_rot;
    public Transform rearLeftWheel_steer;
    public Transform rearLeftWheel_rot;
}

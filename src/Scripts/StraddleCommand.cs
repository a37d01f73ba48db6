/*
 * A target velocity and a target position, held together as one command.
 */
using System;
using UnityEngine;

#pragma warning disable 168, 219, 626

[Serializable]
public class StraddleCommand
{
    public float targVel;
    public Vector3 targPos;
}

/*
 * Gas, steer and brake inputs for a straddle, as one serializable group.
 */
using System;
using UnityEngine;

#pragma warning disable 168, 219, 626

[Serializable]
public class StraddleControls
{
    public float gas;
    public float steer;
    public float brake;
}

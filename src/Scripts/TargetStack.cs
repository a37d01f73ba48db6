using System;
using UnityEngine;

/// <summary>
/// Serializable lets Unity save these public fields and show them in the Inspector when this class
/// is a component's field.
/// </summary>
[Serializable]
public class TargetStack
{
    public int block;

    public int row;

    public int col;

    public float StackHeight;

    public Vector3 StartPoint;

    public Vector3 AlignmentPoint;

    public Vector3 ExitPoint;

    public Vector3 BackUpPoint;

    public Transform Container;

    public Vector3 rep1;

    public Vector3 rep2;
}

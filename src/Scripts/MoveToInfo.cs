/*
 * Serializable data holder pairing the untyped traj object with the integer nextPtIdx.
 */
using System;

[Serializable]
public class MoveToInfo
{
    public int nextPtIdx;

    public object traj;
}

/*
 * One frame's inputs: gas, steer and brake as floats, and direction and four boom motions as ints.
 */
using System;
using UnityEngine;

#pragma warning disable 168, 219, 626

[Serializable]
public class ReachStackerControls
{
    public float gas;
    public float steer;
    public float brake;
    public int direction;
    public int boomRaise;
    public int boomExtend;
    public int boomWiden;
    public int boomRotate;
}

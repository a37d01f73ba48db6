/*
 * Lists the commands TugboatBehavior.Update dispatches on; Nothing matches none of its branches.
 */
using System;
using UnityScript.Lang;

[Serializable]
public enum TugCommand
{
    Idle,
    DriveOnRightSide,
    DriveOnLeftSide,
    MoveTo,
    StayFixedRel,
    Kinematic,
    Nothing
}

/*
 * Serializable enum of ship drive states numbered from zero in declared order, so Prompt is the
 * default and later members compare greater.
 */
using System;
using UnityScript.Lang;

[Serializable]
public enum ShipDriveState
{
    Prompt,
    Start1,
    DriveToOuterRing,
    WaitForHarborPilot,
    PulledStraightPre,
    WaitForTugToPull,
    PulledStraight1,
    PulledStraight2,
    RotateToDock1,
    RotateToDock2,
    RotateToDock3,
    RotateToDock4,
    RotateToDock5,
    Tugboat
}

/*
 * Serializable enum of crane operation steps, numbered from zero in declared order, so a
 * default-initialized field holds Start; the Load_ and Unload_ prefixes group two step sequences.
 */
using System;
using UnityScript.Lang;

[Serializable]
public enum CraneOpStates
{
    Start,
    Shift,
    WaitForNoVehicles,
    Load_FindCont,
    Load_PickCont,
    Load_RaiseAfterPickup,
    Load_MoveOntoShip,
    Load_MoveOntopOfTarget,
    Load_LowerOntoShip,
    Load_RaiseAfterDropping,
    Load_MoveBackToLand,
    Unload_HomePos,
    Unload_MoveOntoShip,
    Unload_MoveOntopOfTarget,
    Unload_LowerOntoShip,
    Unload_RaiseAfterPickup,
    Unload_MoveBackToLand,
    Unload_MoveOverEmptyRow,
    Unload_LowerToGround,
    Unload_RaiseAfterDropof
}

/*
 * Serializable enum of straddle operation states; Load_FindCont is zero and therefore the default
 * value.
 */
using System;
using UnityScript.Lang;

[Serializable]
public enum StraddleOpStates
{
    Load_FindCont,
    MoveToPoint,
    PickUpContainer,
    Drop_On_Truck,
    Load_MoveToDest,
    Load_DropContainer,
    AlignAtPoint,
    MoveToExit,
    NetworkMove,
    MoveToCrane,
    Transition,
    Idle,
    AlignAtTruck
}

/*
 * Serializable enum of three truck operation states, defaulting to NetworkMove.
 */
using System;
using UnityScript.Lang;

[Serializable]
public enum TruckOpStates
{
    NetworkMove,
    Transition,
    Idle
}

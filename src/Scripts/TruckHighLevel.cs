/*
 * Serializable enum of five truck high-level states, defaulting to MoveToLoad.
 */
using System;
using UnityScript.Lang;

[Serializable]
public enum TruckHighLevel
{
    MoveToLoad,
    WaitForContainer,
    MoveToExit,
    MoveToCrane,
    Idle
}

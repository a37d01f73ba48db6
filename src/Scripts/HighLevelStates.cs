/*
 * Serializable enum of seven high-level states; a default-initialized field holds YardPickup.
 */
using System;
using UnityScript.Lang;

[Serializable]
public enum HighLevelStates
{
    YardPickup,
    CraneDrop,
    MoveToTruck,
    CrankPickup,
    YardDrop,
    PickUpFromTruck,
    Park
}

/*
 * Serializable enum of three tug states; DriveOnSide is zero and the default.
 */
using System;
using UnityScript.Lang;

[Serializable]
public enum TugState
{
    DriveOnSide,
    DriveOnSide1,
    DriveOnSide2
}

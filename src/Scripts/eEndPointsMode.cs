/*
 * Serializable enum of three end-point modes, whose default value is AUTO.
 */
using System;
using UnityScript.Lang;

[Serializable]
public enum eEndPointsMode
{
    AUTO,
    AUTOCLOSED,
    EXPLICIT
}

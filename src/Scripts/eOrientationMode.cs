/*
 * Serializable two-value orientation mode enum whose default value is NODE.
 */
using System;
using UnityScript.Lang;

[Serializable]
public enum eOrientationMode
{
    NODE,
    TANGENT
}

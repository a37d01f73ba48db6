/*
 * Serializable two-value wrap mode enum whose default value is ONCE.
 */
using System;
using UnityScript.Lang;

[Serializable]
public enum eWrapMode
{
    ONCE,
    LOOP
}

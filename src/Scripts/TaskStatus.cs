/*
 * Serializable three-value task status enum whose default, zero value is NoTask.
 */
using System;
using UnityScript.Lang;

[Serializable]
public enum TaskStatus
{
    NoTask,
    InProgress,
    Done
}

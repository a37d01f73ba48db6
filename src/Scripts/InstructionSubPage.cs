/*
 * Serializable enum ISubPage with three values; its default value is Instructions.
 */
using System;
using UnityScript.Lang;

[Serializable]
public enum ISubPage
{
    Instructions,
    Keyboard,
    Joystick
}

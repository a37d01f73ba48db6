/*
 * Serializable enum of pages; None is zero and so the default.
 */
using System;
using UnityScript.Lang;

[Serializable]
public enum Page
{
    None,
    Main,
    Options,
    Instructions,
    GameOver
}

/*
 * Serializable data holder for a crane's model number (default 0), starting position and name.
 */
using System;

using UnityEngine;

[Serializable]
public class CraneParseInfo
{
	public int model = 0;
	public Vector3 initPos;
	public string name;
}

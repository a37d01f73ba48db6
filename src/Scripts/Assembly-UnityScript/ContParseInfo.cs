/*
 * Holds four integer arrays as plain serializable data, with no behavior.
 */
using System;

using UnityEngine;

/// <summary>
/// Without this attribute, Unity would not serialize instances of this class.
/// </summary>
[Serializable]
public class ContParseInfo
{
	public int[] blocks;
	
	public int[] rows;
	
	public int[] cols;
	
	public int[] types;
}

/*
 * Serializable record pairing a scene node with a visited flag, predecessor and distance.
 */
using UnityEngine;
[System.Serializable]
public class DJKNode {
	public Transform node;
	public bool visited;
	public Transform previous;
	public float dist;
	
}

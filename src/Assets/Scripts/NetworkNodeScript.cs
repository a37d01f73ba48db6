/*
 * Marks a scene object as a node with links to other objects. It copies those links into a dynamic
 * array on wake, flags itself as an exit when its first link is missing, and draws the links as
 * editor gizmos.
 */
using UnityScript.Lang;
using UnityEngine;
[System.Serializable]
public class NetworkNodeScript : MonoBehaviour {
	public GameObject[] Adjacent;
	public Array Adjacents;
	public bool isEntry;
	public bool isExit;
	
	public virtual void Update () {
	}
	
	public virtual void Awake () {
		this.Adjacents = new UnityScript.Lang.Array((System.Collections.IEnumerable)Adjacent);
	}
	
	public virtual void Start () {
		// A null first slot counts as having no links, so the node becomes an exit and not an
		// entry.
		if (Adjacent.Length == 0 || Adjacent[0] == null)
		{
			this.isEntry = false;
			this.isExit = true;
		}
	}
	
	public virtual void OnDrawGizmos () {
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(gameObject.transform.position, 2);
		Gizmos.color = Color.blue;
		Vector3 arrowPos = new Vector3();
		// Drawing stops at the first null slot, so links after a gap are not shown.
		for (int i = 0; i < Adjacent.Length && Adjacent[i] != null; i++)
		{
			Gizmos.DrawLine(gameObject.transform.position, Adjacent[i].transform.position);
			// The cube sits 2 units from the linked node, back toward this one, which marks the
			// far end of each link.
			arrowPos = Adjacent[i].transform.position + (gameObject.transform.position - Adjacent[i].transform.position).normalized * 2;
			Gizmos.DrawCube(arrowPos, new Vector3(1,1,1));
		}
	}
}

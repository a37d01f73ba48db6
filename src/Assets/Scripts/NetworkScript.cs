/*
 * Builds a graph from every transform below this object, runs Dijkstra's shortest-path search
 * between two world positions, and turns the resulting node chain into a list of positions for
 * movement and gizmo drawing. Start fills Nodes, and it must run before FindPath, because the
 * search, the lookups and both closest-node queries all read that list. FindPath resets each
 * node's dist and previous, runs the search, walks back from the end node to build thePath, then
 * asks CustomSplineController for splinePath. StartPoint, EndPoint, thePath and splinePath persist
 * after each search so OnDrawGizmos can show the most recent result.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NetworkScript : MonoBehaviour
{
	public Transform StartPoint;
	public Transform EndPoint;
	/// <summary>
	/// Array copy of Nodes made at the end of Start; only GetIdx reads it.
	/// </summary>
	public DJKNode[] DJKNodes;
	/// <summary>
	/// One DJKNode per descendant transform; FindPath, GetNode and both closest-node queries read
	/// this list, and it stays null until Start runs.
	/// </summary>
	public UnityScript.Lang.Array Nodes;
	public int numNodes;
	public Transform[] bpath;
	public UnityScript.Lang.Array thePath;
	public UnityScript.Lang.Array splinePath;

	public NetworkScript()
	{
	}

	public virtual void Start()
	{
		Nodes = new UnityScript.Lang.Array();
		thePath = new UnityScript.Lang.Array();
		// GetComponentsInChildren returns this object's own transform and all descendants at any
		// depth, not just direct children.
		object[] componentsInChildren = this.GetComponentsInChildren(typeof(Transform));
		DJKNode node = null;
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(componentsInChildren);
		while (enumerator.MoveNext())
		{
			Transform child = (Transform)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
			// The network's own transform is excluded so it never becomes a graph node.
			if (child != this.transform)
			{
				node = new DJKNode();
				node.node = child;
				UnityRuntimeServices.Update(enumerator, child);
				Nodes.Add(node);
			}
		}
		DJKNodes = (DJKNode[])Nodes.ToBuiltin(typeof(DJKNode));
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Returns a list of Vector3 positions, or null if Start has not run yet.
	/// </summary>
	public virtual UnityScript.Lang.Array FindPath(Vector3 Origin, Vector3 Destination)
	{
		thePath = new UnityScript.Lang.Array();
		// The start must be a node flagged isEntry, while the end may be any node.
		StartPoint = FindClosestEntry(Origin);
		EndPoint = FindClosest(Destination);
		int index = 0;
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Nodes, null))
		{
			return null;
		}
		object o;
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Nodes);
		while (enumerator.MoveNext())
		{
			o = enumerator.Current;
			Boo.Lang.Runtime.RuntimeServices.SetProperty(o, "previous", null);
			UnityRuntimeServices.Update(enumerator, o);
			// 9999 acts as infinity: a node still at 9999 when it is picked has not been reached
			// from the start.
			Boo.Lang.Runtime.RuntimeServices.SetProperty(o, "dist", 9999);
			UnityRuntimeServices.Update(enumerator, o);
			Boo.Lang.Runtime.RuntimeServices.SetProperty(o, "visited", false);
			UnityRuntimeServices.Update(enumerator, o);
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(o, "node"), StartPoint))
			{
				Boo.Lang.Runtime.RuntimeServices.SetProperty(o, "dist", 0);
				UnityRuntimeServices.Update(enumerator, o);
			}
		}
		// CopyNodes is the unvisited set; it holds the same DJKNode objects, so dist updates are
		// seen through Nodes and GetNode.
		UnityScript.Lang.Array CopyNodes = new UnityScript.Lang.Array((System.Collections.IEnumerable)Nodes);

		DJKNode p = null;
		DJKNode q = null;
		index = 0;
		int u;
		u = 0;
		NetworkNodeScript nodeScript = null;
		u = -1;
		while (CopyNodes.length > 0)
		{
			p = null;
			index = 0;
			// Linear scan for the smallest dist; on ties the earlier index wins, e.g. dists [0, 5,
			// 5] pick index 0, then [5, 5] picks the first 5.
			while (index < CopyNodes.length)
			{
				q = (DJKNode)Boo.Lang.Runtime.RuntimeServices.Coerce(CopyNodes[index], typeof(DJKNode));
				if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(p, null))
				{
					if (!(p.dist <= q.dist))
					{
						p = q;
						u = index;
					}
				}
				else
				{
					p = q;
					u = index;
				}
				index++;
			}
			// Every remaining node is unreachable, so the search ends early.
			if (p.dist == 9999)
			{
				break;
			}
			if (u == -1 || u >= CopyNodes.length)
			{
				break;
			}
			CopyNodes.RemoveAt(u);
			index = 0;
			DJKNode t = null;
			// Each node's transform must carry a NetworkNodeScript whose Adjacent array lists its
			// neighbours; null entries are skipped.
			nodeScript = (NetworkNodeScript)Boo.Lang.Runtime.RuntimeServices.Coerce(p.node.GetComponent(typeof(NetworkNodeScript)), typeof(NetworkNodeScript));
			object distToNext = null;
			while (index < nodeScript.Adjacent.Length)
			{
				if (nodeScript.Adjacent[index] == null)
				{
					index++;
					continue;
				}
				// Edge weight is straight-line distance, e.g. p.dist 10 and a neighbour 4 units
				// away give 14, which replaces a neighbour dist of 9999 and records p as its
				// predecessor.
				distToNext = p.dist + Vector3.Distance(nodeScript.Adjacent[index].transform.position, p.node.transform.position);
				// The neighbour must be one of this network's descendant nodes for GetNode to find
				// it.
				t = GetNode(nodeScript.Adjacent[index].transform);
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", t.dist, distToNext)))
				{
					t.dist = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(distToNext);
					t.previous = p.node;
				}
				index++;
			}
		}
		DJKNode x = null;
		// Walks previous links back from the end, inserting at the front so thePath runs start to
		// end; an unreachable end yields a path of just EndPoint.
		x = GetNode(EndPoint.transform);
		thePath.Unshift(EndPoint.transform);
		while (x.previous != null)
		{
			x = GetNode(x.previous);
			thePath.Unshift(x.node);
		}
		splinePath = new UnityScript.Lang.Array();
		// Two or more nodes are smoothed into four waypoints per node, e.g. 3 nodes request 12; a
		// single node is passed through as its position.
		if (thePath.length > 1)
		{
			splinePath = (UnityScript.Lang.Array)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityRuntimeServices.Invoke(this.GetComponent(typeof(CustomSplineController)), "GetWPList", new object[2]
			{
				thePath,
				thePath.length * 4
			}, typeof(MonoBehaviour)), typeof(UnityScript.Lang.Array));
		}
		else
		{
			object c;
			System.Collections.IEnumerator enumerator3 = UnityRuntimeServices.GetEnumerator(thePath);
			while (enumerator3.MoveNext())
			{
				c = enumerator3.Current;
				splinePath.Add(UnityRuntimeServices.GetProperty(c, "position"));
				UnityRuntimeServices.Update(enumerator3, c);
			}
		}
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(splinePath, null))
		{
			MonoBehaviour.print("Error -- No Path");
		}
		else
		{
			MonoBehaviour.print(Boo.Lang.Runtime.RuntimeServices.op_Addition("Found Path of length ", splinePath.length));
		}
		return splinePath;
	}

	/// <summary>
	/// Scans only the first numNodes entries of DJKNodes and returns 0 when nothing matches, the
	/// same as a match on the first node.
	/// </summary>
	public virtual int GetIdx(Transform xform)
	{
		int i = 0;
		while (i < numNodes)
		{
			if (DJKNodes[i].node == xform)
			{
				return i;
			}
			i++;
		}
		return 0;
	}

	/// <summary>
	/// Linear search over Nodes by transform; returns null when no entry matches.
	/// </summary>
	public virtual DJKNode GetNode(Transform xform)
	{
		object q;
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Nodes);
		while (enumerator.MoveNext())
		{
			q = enumerator.Current;
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(q, "node"), xform))
			{
				return (DJKNode)Boo.Lang.Runtime.RuntimeServices.Coerce(q, typeof(DJKNode));
			}
		}
		return null;
	}

	/// <summary>
	/// Considers only nodes whose NetworkNodeScript has isEntry set; the first such node seeds the
	/// search, and a later node replaces it only if strictly closer, so ties keep the earlier one.
	/// Returns null when no node is an entry.
	/// </summary>
	public virtual Transform FindClosestEntry(Vector3 loc)
	{
		Transform target = null;
		float newDist = 0.0f;
		float closeDist = 0.0f;
		NetworkNodeScript nns = null;
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Nodes, null))
		{
			return null;
		}
		object n;
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Nodes);
		while (enumerator.MoveNext())
		{
			n = enumerator.Current;
			nns = (NetworkNodeScript)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(n, "node"), "GetComponent", new object[1]
			{
				typeof(NetworkNodeScript)
			}, typeof(MonoBehaviour)), typeof(NetworkNodeScript));
			UnityRuntimeServices.Update(enumerator, n);
			if (!nns.isEntry)
			{
				continue;
			}
			if (target == null)
			{
				target = (Transform)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(n, "node"), typeof(Transform));
				UnityRuntimeServices.Update(enumerator, n);
				continue;
			}
			newDist = Vector3.Distance((Vector3)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(n, "node"), "position"), loc);
			UnityRuntimeServices.Update(enumerator, n);
			closeDist = Vector3.Distance(target.position, loc);
			if (!(newDist >= closeDist))
			{
				target = (Transform)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(n, "node"), typeof(Transform));
				UnityRuntimeServices.Update(enumerator, n);
			}
		}
		return target;
	}

	/// <summary>
	/// Same nearest-node search as FindClosestEntry, without the entry filter, so any node can be
	/// returned.
	/// </summary>
	public virtual Transform FindClosest(Vector3 loc)
	{
		Transform target = null;
		float newDist = 0.0f;
		float closeDist = 0.0f;
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Nodes, null))
		{
			return null;
		}
		object n;
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Nodes);
		while (enumerator.MoveNext())
		{
			n = enumerator.Current;
			if (target == null)
			{
				target = (Transform)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(n, "node"), typeof(Transform));
				UnityRuntimeServices.Update(enumerator, n);
				continue;
			}
			newDist = Vector3.Distance((Vector3)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(n, "node"), "position"), loc);
			UnityRuntimeServices.Update(enumerator, n);
			closeDist = Vector3.Distance(target.position, loc);
			if (!(newDist >= closeDist))
			{
				target = (Transform)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(n, "node"), typeof(Transform));
				UnityRuntimeServices.Update(enumerator, n);
			}
		}
		return target;
	}

	/// <summary>
	/// Draws the node path in green and the spline path in cyan, then marks the start in yellow and
	/// the end in magenta. The zero vector stands for no previous point, so the first point gets
	/// only a sphere, and any point lying at the world origin also gets no line leading into it.
	/// </summary>
	public virtual void OnDrawGizmos()
	{
		Vector3 lastPos = new Vector3(0, 0, 0);
		Gizmos.color = Color.green;
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(thePath, null))
		{
			object n;
			System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(thePath);
			while (enumerator.MoveNext())
			{
				n = enumerator.Current;
				if (lastPos != new Vector3(0, 0, 0))
				{
					Gizmos.DrawLine(lastPos, (Vector3)UnityRuntimeServices.GetProperty(n, "position"));
					UnityRuntimeServices.Update(enumerator, n);
				}
				Gizmos.DrawSphere((Vector3)UnityRuntimeServices.GetProperty(n, "position"), 3);
				UnityRuntimeServices.Update(enumerator, n);
				lastPos = (Vector3)UnityRuntimeServices.GetProperty(n, "position");
				UnityRuntimeServices.Update(enumerator, n);
			}
		}
		lastPos = new Vector3(0, 0, 0);
		Gizmos.color = Color.cyan;
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(splinePath, null))
		{
			object n;
			System.Collections.IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(splinePath);
			while (enumerator2.MoveNext())
			{
				n = enumerator2.Current;
				if (lastPos != new Vector3(0, 0, 0))
				{
					Gizmos.DrawLine(lastPos, (Vector3)n);
					UnityRuntimeServices.Update(enumerator2, n);
				}
				Gizmos.DrawSphere((Vector3)n, 3);
				UnityRuntimeServices.Update(enumerator2, n);
				lastPos = (Vector3)n;
				UnityRuntimeServices.Update(enumerator2, n);
			}
		}
		Gizmos.color = Color.green;
		if (StartPoint != null && EndPoint != null)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(StartPoint.transform.position, 3.5f);
			Gizmos.color = Color.magenta;
			Gizmos.DrawSphere(EndPoint.transform.position, 3.5f);
		}
	}

	public virtual void Main()
	{
	}
}

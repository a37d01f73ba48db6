using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

// A Catmull-Rom spline through the points it is given: NetworkScript turns a path of network nodes
// into waypoints with it, StraddleAI its approach to a container.
[System.Serializable]
public class CustomSplineController : MonoBehaviour
{
	public eWrapMode WrapMode = eWrapMode.ONCE;
	public eEndPointsMode EndPointsMode = eEndPointsMode.AUTO;
	private const int NumWaypoints = 40;
	private List<Vector3> points = new List<Vector3>();
	private List<Vector3> controlPoints = new List<Vector3>();
	private Vector3[] waypoints = new Vector3[0];

	public virtual void Reset()
	{
		points.Clear();
		controlPoints.Clear();
		waypoints = new Vector3[0];
	}

	public virtual void AddPoint(Vector3 p)
	{
		points.Add(p);
	}

	public virtual void Begin()
	{
		controlPoints = new List<Vector3>(points);
		int n = points.Count;
		if (n < 2)
		{
			waypoints = points.ToArray();
			return;
		}
		if (WrapMode == eWrapMode.LOOP || EndPointsMode == eEndPointsMode.AUTOCLOSED)
		{
			controlPoints.Insert(0, points[n - 1]);
			controlPoints.Add(points[0]);
			controlPoints.Add(points[1]);
		}
		else if (EndPointsMode == eEndPointsMode.AUTO || n < 4)
		{
			controlPoints.Insert(0, points[0]);
			controlPoints.Add(points[n - 1]);
		}
		waypoints = new Vector3[NumWaypoints];
		for (int i = 0; i < NumWaypoints; i++)
			waypoints[i] = Sample((float)i / (NumWaypoints - 1));
	}

	public virtual Vector3 GetWaypoint(int i)
	{
		if (waypoints.Length == 0)
			return Vector3.zero;
		return waypoints[System.Math.Clamp(i, 0, waypoints.Length - 1)];
	}

	// the path through the positions of the given node transforms, as count points
	public virtual Array GetWPList(Array nodes, int count)
	{
		Reset();
		foreach (object node in nodes)
			AddPoint(((Transform)node).position);
		Begin();
		Array wp = new Array();
		for (int i = 0; i < count; i++)
			wp.Add(points.Count < 2 ? GetWaypoint(0) : Sample(count > 1 ? (float)i / (count - 1) : 0));
		return wp;
	}

	// the point at fraction f (0..1) of the spline's segments (at least two points)
	private Vector3 Sample(float f)
	{
		int segments = controlPoints.Count - 3;
		float u = f * segments;
		int k = System.Math.Min(Mathf.FloorToInt(u), segments - 1);
		float t = u - k;
		Vector3 p0 = controlPoints[k], p1 = controlPoints[k + 1], p2 = controlPoints[k + 2], p3 = controlPoints[k + 3];
		return 0.5f * ((2 * p1) + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (t * t) + (3 * p1 - p0 - 3 * p2 + p3) * (t * t * t));
	}
}

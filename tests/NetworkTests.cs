using System.Linq;
using UnityEngine;
using Xunit;

// Routes over the road networks (NetworkScript, NetworkNodeScript, CustomSplineController) and the yard grid (GridScript).
public class NetworkTests
{
	static Vector3 At(string node) => Game.Find(node).transform.position;
	static string[] Path(NetworkScript net) => net.thePath.Cast<Transform>().Select(t => t.name).ToArray();
	static string[] Nodes(string net, params int[] ids) => ids.Select(i => net + i).ToArray();
	static bool Near(Vector3 a, Vector3 b) => (a - b).magnitude < 0.01f;

	/// <summary>
	/// Both ends lie a few metres off their nodes, so the route must snap to the nearest nodes at
	/// each end.
	/// </summary>
	static Vector3[] Route(NetworkScript net, string from, string to) =>
		net.FindPath(At(from) + new Vector3(3, 0, 2), At(to) + new Vector3(-2, 0, 3)).Cast<Vector3>().ToArray();

	[Fact]
	public void StraddleNetwork_FindsShortestRoute_AsSplineWaypoints()
	{
		Game.Start(5);
		Game.Frames(1);
		NetworkScript net = Game.Get<NetworkScript>("StraddleNetwork");
		string[] n = Nodes("StraddleNetworkNode", 0, 1, 2, 3, 4, 5, 6, 7, 8, 9);
		// Node 9 to node 2 has two routes through node 4; the shorter one, via node 5, must win.
		Vector3[] wp = Route(net, n[9], n[2]);   // 9-4-5-2 (177 m) beats 9-4-1-2 (192 m)
		Assert.Equal(new[] { n[9], n[4], n[5], n[2] }, Path(net));
		// Four waypoints a node: 4 nodes give 16, the 6 nodes of the next route 24.
		Assert.Equal(16, wp.Length);   // four a node, through the nodes
		Assert.True(Near(At(n[9]), wp[0]) && Near(At(n[4]), wp[5]) && Near(At(n[5]), wp[10]) && Near(At(n[2]), wp[15]));
		// along the straight road x = 188 the spline stays on it and runs forward
		wp = Route(net, n[3], n[8]);
		Assert.Equal(new[] { n[3], n[4], n[5], n[6], n[7], n[8] }, Path(net));
		Assert.Equal(24, wp.Length);
		Assert.All(wp, p => Assert.True(Near(p, new Vector3(188, 32, p.z))));
		// Z must rise strictly along the route, so the spline never doubles back between nodes.
		for (int i = 1; i < wp.Length; i++) Assert.True(wp[i].z > wp[i - 1].z);
		Assert.True(Near(At(n[3]), wp[0]) && Near(At(n[8]), wp[23]));
	}

	[Fact]
	public void TruckNetwork_RoutesStartAtEntries_EndNodeIsExit()
	{
		Game.Start(2);
		Game.Frames(1);
		NetworkScript net = Game.Get<NetworkScript>("TruckNetwork");
		NetworkNodeScript last = Game.Get<NetworkNodeScript>("TruckNode4");
		// Node 4 is the last node, so it alone is the exit.
		Assert.True(last.isExit && !last.isEntry && !Game.Get<NetworkNodeScript>("TruckNode3").isExit);   // no node after 4
		// nodes 0-2 are the entries: a truck near node 3 starts at the nearest of them
		Route(net, "TruckNode3", "TruckNode4");
		Assert.Equal(Nodes("TruckNode", 2, 3, 4), Path(net));
		// the one-way road leads on from it but never back
		Vector3[] wp = Route(net, "TruckNode2", "TruckNode0");
		// With no road back from node 2 to node 0 the path holds the goal alone, and the route is
		// a single point at it.
		Assert.Equal(Nodes("TruckNode", 0), Path(net));   // the goal node alone
		Assert.True(Near(At("TruckNode0"), Assert.Single(wp)));
	}

	// level 5's grid: 4 x 4 points, x 150/188/262/340 by column, z 420/500/580/660 by row (index = 4 row + column)
	[Fact]
	public void GridScript_NextPoint_JoinsTheGridThenStepsToTarget()
	{
		Game.Start(5);
		Game.Frames(1);
		GridScript grid = Game.Get<GridScript>("Grid");
		// (200, 431) is off the grid; its nearest point is 1, at column 1, row 0: (188, 420).
		Vector3 p = grid.GetNextPoint(new Vector3(200, 32, 431), At("GridPoint15"));   // off the grid: nearest point
		Assert.Equal(At("GridPoint1"), p);
		// From 1 to 15 the walk moves one row or column per call, 1, 5, 9, 10, 14, 15, and stays
		// at 15 once there.
		foreach (int n in new[] { 5, 9, 10, 14, 15, 15 })
		{
			p = grid.GetNextPoint(p, At("GridPoint15"));
			Assert.Equal(At("GridPoint" + n), p);
		}
	}

	[Fact]
	public void GridScript_NearestOnGridAndAdjacentAtEdgesAndCorners()
	{
		Game.Start(5);
		Game.Frames(1);
		GridScript grid = Game.Get<GridScript>("Grid");
		Assert.Equal(16, grid.numpoints);
		Assert.Equal(10, grid.GetNearestNode(new Vector3(250, 32, 560)));
		Assert.Equal(15, grid.GetNearestNode(new Vector3(900, 32, 900)));
		// 2.9 off in x and 4.9 off in z are inside 5 of point 10 at (262, 580); 5.1 off in either
		// is outside.
		Assert.True(grid.isOnGrid(new Vector3(264.9f, 32, 575.1f)));   // within 5 in x and z
		// Testing a point that is on the grid also records its index in currentgridpoint.
		Assert.Equal(10, grid.currentgridpoint);
		Assert.False(grid.isOnGrid(new Vector3(267.1f, 32, 580)) || grid.isOnGrid(new Vector3(262, 32, 585.1f)));
		Assert.Equal(9, grid.findclosestadjacent(5, At("GridPoint9")));
		Assert.Equal(1, grid.findclosestadjacent(5, new Vector3(188, 32, 300)));
		Assert.Equal(0, grid.findclosestadjacent(0, new Vector3(0, 32, 0)));        // corners: nothing outside
		Assert.Equal(15, grid.findclosestadjacent(15, new Vector3(400, 32, 700)));
		// Index 3 is the end of row 0, so it is no neighbour of 4, the start of row 1, though the
		// indices are adjacent.
		Assert.Equal(0, grid.findclosestadjacent(4, new Vector3(150, 32, 200)));    // left edge: not back to 3
		Assert.Equal(11, grid.findclosestadjacent(7, new Vector3(150, 32, 700)));   // right edge: not on to 8
		Assert.Equal(2, grid.findclosestadjacent(3, new Vector3(150, 32, 500)));
	}
}

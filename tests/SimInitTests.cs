/*
 * Checks the level-5 scene setup that SimInit builds from its text config: yard stacks, the ship's
 * loaded slots, cranes, drivables and vehicles. It then covers the parser's error codes, the
 * per-section readers and the two container generators. Each test restarts with Game.Start and
 * inspects Engine.SceneObjects, mostly by parent (Kids) and by position within 1 cm (Near). Sim
 * replaces the config text on the existing SimInit of "Sim", so it is only meaningful after
 * Game.Start and before ParseConfigFile or Awake.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Array = UnityScript.Lang.Array;

// SimInit (level 5 from a config file), the yard and ship container generators
public class SimInitTests
{
	/// <summary>
	/// Returns direct children only, found by scanning every scene object for a matching parent;
	/// grandchildren are left out and order follows Engine.SceneObjects.
	/// </summary>
	static List<Transform> Kids(Transform t) => Engine.SceneObjects.Where(g => g.transform.parent == t).Select(g => g.transform).ToList();
	/// <summary>
	/// Positions come from float products, so anything within a centimetre counts as equal instead
	/// of exact comparison.
	/// </summary>
	static bool Near(Vector3 a, Vector3 b) => (a - b).magnitude < 0.01f;
	static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
	/// <summary>
	/// Wraps config lines in the UnityScript Array type the parse methods take.
	/// </summary>
	static Array A(params object[] lines) => new Array(lines);

	/// <summary>
	/// Reuses the SimInit already on "Sim" and replaces only myFile, so state left by an earlier
	/// parse or Awake stays in place.
	/// </summary>
	static SimInit Sim(string config)
	{
		SimInit init = Game.Get<SimInit>("Sim");
		init.myFile = new TextAsset { text = config };
		return init;
	}

	[Fact]
	public void SimInit_Level5Config_PlacesYardShipCranesAndVehicles()
	{
		Game.Start(5);
		Globals G = Game.Get<Globals>("Sim");
		// yard: blocks 1-3, rows 1-14, cols 1-2, stacks of 1..3 as counted in g_Cont
		List<Transform> yard = Kids(Game.Find("LiveContainers").transform);
		int total = 0;
		for (int b = 1; b <= 3; b++)
			for (int r = 1; r <= 14; r++)
				for (int c = 1; c <= 2; c++)
				{
					// g_Cont nests blocks, then rows, then cols, with each col entry holding a
					// stack height; the 1-based loop counters are shifted to 0-based indices here.
					int n = (int)((ContRow)((ContBlock)G.g_Cont[b - 1]).rows[r - 1]).cols[c - 1];
					Assert.InRange(n, 1, 3);
					total += n;
					// Assert.Single needs exactly one container per level, so a duplicate at a
					// position fails as surely as a missing one.
					for (int z = 1; z <= n; z++) Assert.Single(yard, t => Near(t.position, G.CalcContainerPosition(b, r, c, z)));
				}
		// Three blocks of 14 rows by 2 cols give 84 stacks, so a total above 84 proves a stack of
		// two or more. Equality with yard.Count means nothing else hangs under LiveContainers.
		Assert.True(yard.Count == total && total > 84);   // some stacks higher than one
		// Ship1 (heading 90: no turn) with row 1 cols 1-12 and row 3 cols 1-13, one layer
		Transform ship = Game.Find("Ship1").transform;
		Assert.True(Near(ship.position, V(75, 30, 450)));
		FillContainer fc = ship.GetComponent<FillContainer>();
		// Ship containers are counted as root-level clones whose names start with Container, not
		// as children of the ship.
		var onShip = Engine.SceneObjects.Where(g => g.transform.parent == null && g.name.StartsWith("Container") && g.name.EndsWith("(Clone)")).ToList();
		// 25 is the 12 slots of row 1 plus the 13 of row 3.
		Assert.Equal(25, onShip.Count);
		// Each slot is ContainerPosition in ship-local space carried to world by TransformPoint,
		// so the check holds whatever the ship's pose.
		foreach (var (r, cols) in new[] { (1, 12), (3, 13) })
			for (int c = 1; c <= cols; c++) Assert.Single(onShip, g => Near(g.transform.position, ship.TransformPoint(fc.ContainerPosition(r, c, 1))));
		// cranes on the quay line, model -> brand; drivables, then vehicles, in config order
		for (int i = 0; i < 2; i++)
		{
			CraneControl cc = Game.Get<CraneControl>("Crane" + "AB"[i]);
			// Both cranes share x 112.7 and y 32 and differ only in z. Crane A has brand 0 and
			// load row 1, and crane B has brand 1 and load row 3, the two loaded ship rows.
			Assert.True(Near(cc.transform.position, V(112.7f, 32, i == 0 ? 496.3f : 470.3f)) && cc.brandSelect == i && cc.loadRow == 1 + 2 * i && cc.mustLoad);
		}
		Transform[] drv = Game.Get<GlobalCameraControl>("GlobalCameraControl").Drivables;
		// Two cranes come first, then the vehicles in config order; the last of the eight slots
		// stays null.
		Assert.Equal(new[] { "CraneA", "CraneB", "ReachStacker", "Tractor", "Straddle", "Straddle", "Straddle", null },
			drv.Select(d => d?.name.Replace("(Clone)", "")));
		// G.Vehicles holds the same five objects, in the same order, as drivables 2 to 6.
		Assert.Equal(drv.Skip(2).Take(5).Select(d => d.gameObject), G.Vehicles.Cast<GameObject>());
		Assert.True(Near(drv[2].position, V(250, 32, 470)) && Near(drv[3].position, V(180, 32, 470)));
		Assert.Equal(90, drv[2].eulerAngles.y, 2);   // heading 0 looks along +x
		Assert.Equal(0, drv[3].eulerAngles.y, 2);    // heading 90 along +z
		// The chassis stands 30 m short of the tractor in z, at 440 against 470.
		Assert.True(Near(Game.Find("Chassis(Clone)").transform.position, V(180, 32, 440)));
		for (int i = 0; i < 3; i++)
		{
			StraddleAI ai = drv[4 + i].GetComponent<StraddleAI>();
			// i % 2 alternates the three straddles between the cranes (A, B, A), and theCrane is
			// the very drivable transform of that crane.
			Assert.True(ai.myCrane == "Crane" + "AB"[i % 2] && ai.theCrane == drv[i % 2]);
		}
	}

	[Fact]
	public void ParseConfigFile_BrokenSections_AnswerTheirErrorCodes()
	{
		Game.Start(5);
		// Each section breaks one field, and its name says which; BadCount and BadSpec also show
		// that a malformed number list is refused.
		SimInit init = Sim("Ship BadPos\nPosition 1 2\nEnd\nShip BadHdg\nHeading\nEnd\nShip BadCount\nContainers 1 2\nEnd\n" +
			"Ship BadSpec\nContainerSpec ... 3\nEnd\nCrane BadCrane\nPosition\nEnd\nCrane BadModel\nModel 1 2\nEnd\n" +
			"ReachStacker BadRS\nPosition 1 2\nEnd\nPortTractor BadTr\nHeading 1 2\nEnd\nChassis BadCh\nPosition 1\nEnd\nStraddle BadSt\nHeading\nEnd\n");
		// Seven empty lists, one per section kind, are filled in parameter order.
		Array[] l = Enumerable.Range(0, 7).Select(i => new Array()).ToArray();
		// The file as a whole still returns 0; a failing section is only printed with its code.
		Assert.Equal(0, init.ParseConfigFile(l[0], l[1], l[2], l[3], l[4], l[5], l[6]));
		foreach (string line in new[] { "Ship parsing failed for BadPos code=-2", "BadHdg code=-3", "BadCount code=-1", "Error1", "BadSpec code=-1",
			"Crane parse failed for BadCrane code=-2", "BadModel code=-2", "BadRS code=-2", "BadTr code=-3", "BadCh code=-2", "Parse error in straddle carrier" })
			Assert.True(Game.Printed(line), line);
		// The counts match two Crane sections, four Ship sections and one each of ReachStacker,
		// PortTractor, Chassis and Straddle. So a section is appended even when its own parse
		// fails, and the last list gets none.
		Assert.Equal(new[] { 2, 4, 1, 1, 1, 1, 0 }, l.Select(a => a.length).ToArray());
		// a section header without a name, or on the last line, fails the file
		Assert.Equal(-1, Sim("Crane\nPosition 500\nEnd\n").ParseConfigFile(A(), A(), A(), A(), A(), A(), A()));
		// A header on the final line has no following lines to read, which also fails the file.
		Assert.Equal(-1, Sim("Ship Last").ParseConfigFile(A(), A(), A(), A(), A(), A(), A()));
	}

	[Fact]
	public void SimInit_Sections_ReadRangesDefaultsAndClampCranes()
	{
		Game.Start(5);
		SimInit init = Game.Get<SimInit>("Sim");
		ShipParseInfo s = new ShipParseInfo();
		// A "..." between two numbers expands to the whole range, so "4 ... 6" gives 4, 5, 6 and
		// "1 ... 3" gives 1, 2, 3.
		Assert.Equal(0, init.ParseShip("S", A("Containers 7", "Position 1 2 3", "ContainerSpec 2 4 ... 6 1 ... 3 2", "End"), s));
		Assert.True(s.numContainers == 7 && s.initPos == V(1, 2, 3) && s.initHdg == -0.1f);   // no Heading: -0.1
		ShipContSpec spec = Assert.Single(s.contSpecs);
		Assert.Equal(new[] { 2, 4, 5, 6, 1, 2, 3, 2 }, spec.contRows.Concat(spec.contCols).Concat(spec.contHei).Concat(spec.contTypes));
		ContParseInfo c = new ContParseInfo();
		// "x" in Col is skipped, leaving col 2, and the "Block 9" after End is not read, so blocks
		// hold only 3.
		init.ParseContainers("Y", A("Block 3", "Row 1 4 ... 6", "Col x 2", "Type 0 ... 2", "End", "Block 9"), c);
		Assert.Equal(new[] { 3, 1, 4, 5, 6, 2, 0, 1, 2 }, c.blocks.Concat(c.rows).Concat(c.cols).Concat(c.types));
		// crane position clamped to the quay 410..820, model 1..5 -> brand 0..4
		Sim("Crane Low\nPosition 300\nModel 0\nEnd\nCrane High\nPosition 900\nModel 9\nEnd\nCrane Mid\nPosition 600\nModel 3\nEnd\n").Awake();
		foreach (var (name, z, brand) in new[] { ("Low", 410f, 0), ("High", 820f, 4), ("Mid", 600f, 2) })
		{
			Assert.True(Near(Game.Find(name).transform.position, V(112.7f, 32, z)), name);
			Assert.Equal(brand, Game.Get<CraneControl>(name).brandSelect);
		}
		// yard and ship containers of several listed types take those types' templates
		int Clones(int n) => Engine.SceneObjects.Count(g => g.name == "Container" + n + "(Clone)");
		// Counts are taken first because the earlier Awake calls already left clones in the scene.
		int c1 = Clones(1), c3 = Clones(3);
		Sim("Containers Y\nBlock 3\nRow 1 ... 6\nCol 1\nType 1 2\nEnd\nShip S\nContainerSpec 1 1 ... 6 1 1 ... 2\nEnd\n").Awake();
		// With types 1 and 2 listed, no Container1 clone is added while Container3 clones grow, so
		// a type number does not name the template of the same number.
		Assert.True(Clones(1) == c1 && Clones(3) > c3);
	}

	[Fact]
	public void GenContainersForYard_FillsRowsOfItsBlock()
	{
		Game.Start(5);
		// After one frame the generator has already filled liveGo.
		Game.Frames(1);
		GenContainersForYard gen = Game.Get<GenContainersForYard>("YardGenerator");
		List<Transform> live = Kids(gen.liveGo.transform);   // six of block 7: row 1, columns 1..6
		Assert.Equal(6, live.Count);
		// Columns lie 12.44 apart in x from 405, and row 1 sits at z 674.6.
		for (int c = 0; c < 6; c++) Assert.Single(live, t => Near(t.position, V(405 + c * 12.44f, 32, 674.6f)));
		// blocks 1-3 have 4 columns a row, the others 7; positions follow the generator
		gen.transform.position = V(10, 0, 0);
		foreach (var (block, x0, perRow) in new[] { (2, 213.7f, 4), (8, 405f, 7) })
		{
			gen.liveGo = new GameObject("Probe");
			gen.GenContainersInBlock(block, 9, 0);
			live = Kids(gen.liveGo.transform);
			Assert.Equal(9, live.Count);
			// Block 2, k = 5, four per row gives column 1, row 2: x = 10 + 213.7 + 12.44 = 236.14,
			// z = 549.6 + 3.97 = 553.57.
			for (int k = 0; k < 9; k++) Assert.Single(live, t => Near(t.position, V(10 + x0 + k % perRow * 12.44f, 32, 549.6f + k / perRow * 3.97f)));
		}
		// A live count of 0 adds nothing, so the probe still holds the 9 from block 8.
		gen.GenContainersInBlock(3, 0, 0);
		Assert.Equal(9, Kids(gen.liveGo.transform).Count);
		// dead containers follow the live ones along the rows, under deadGo
		gen.deadGo = new GameObject("DeadProbe");
		// Two live and then three dead: the dead ones take indices 2 to 4 and continue along the
		// rows, so k = 4 wraps to column 0 of row 2 at z 553.57.
		gen.GenContainersInBlock(2, 2, 3);
		// 9 from block 8 plus these 2, since liveGo was not replaced.
		Assert.Equal(11, Kids(gen.liveGo.transform).Count);
		List<Transform> dead = Kids(gen.deadGo.transform);
		Assert.Equal(3, dead.Count);
		for (int k = 2; k < 5; k++) Assert.Single(dead, t => Near(t.position, V(223.7f + k % 4 * 12.44f, 32, 549.6f + k / 4 * 3.97f)));
	}

	[Fact]
	public void FillContainer_StacksShipSlotsUpToTheCount()
	{
		Game.Start(4);
		Game.Frames(1);   // ShipAutoDrive.Start fills the ship with 150 containers
		Transform ship = Game.Find("Ship").transform;
		FillContainer fc = ship.GetComponent<FillContainer>();
		Assert.Equal(150, Kids(fc.go.transform).Count);
		// Fill puts a CombineChildren component on the parent holding the containers.
		Assert.NotNull(fc.go.GetComponent(typeof(CombineChildren)));
		// slots: row 1 12 wide, rows 2-6 13 wide; rows 1-2 on deck, 3 high at most
		Assert.Equal(V(-14.6f, 9.5f, 46.3f), fc.ContainerPosition(1, 1, 1));
		// Row 2, column 13, level 3 gives x = -16.25 + 31.2 = 14.95, y = 9.5 + 5.2 = 14.7, and z
		// is 13 m aft of row 1.
		Assert.True(Near(V(-16.25f + 12 * 2.6f, 9.5f + 2 * 2.6f, 33.3f), fc.ContainerPosition(2, 13, 3)));
		// Row 6 is below deck from y 1.9, with six levels allowed, and z = 46.3 - 65 = -18.7.
		Assert.True(Near(V(-16.25f + 2.6f, 1.9f + 5 * 2.6f, 46.3f - 5 * 13), fc.ContainerPosition(6, 2, 6)));
		// Zero is answered for rows 0 and 7, column 0, column 13 of the 12-wide row 1, column 14,
		// levels 0 and 7, and level 4 on the deck rows.
		foreach (var (r, c, l) in new[] { (0, 1, 1), (7, 1, 1), (3, 0, 1), (1, 13, 1), (3, 14, 1), (3, 1, 0), (3, 1, 7), (1, 1, 4), (2, 1, 4) })
			Assert.Equal(Vector3.zero, fc.ContainerPosition(r, c, l));
		// over 500 asked: row 1 (filled first) stacks exactly 3 high, then row 2 starts
		fc.numContainers = 1000;
		fc.go = new GameObject("Big");
		fc.Fill();
		List<Vector3> local = Kids(fc.go.transform).Select(t => ship.InverseTransformPoint(t.position)).ToList();
		// For k, the row is k / 36 + 1, the column k / 3 % 12 + 1 and the level k % 3 + 1. So k =
		// 0..35 fill row 1 three high, and k = 36 is row 2, column 1, level 1.
		for (int k = 0; k < 37; k++) Assert.True(Near(local[k], fc.ContainerPosition(k / 36 + 1, k / 3 % 12 + 1, k % 3 + 1)), "" + k);
		// no stack outgrows its slots: none is left at the ship's origin
		Assert.DoesNotContain(local, p => p.magnitude < 1);
	}
}

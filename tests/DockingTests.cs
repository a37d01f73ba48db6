/*
 * Drives level 4 headlessly through the Game helper and checks the docking scene against
 * TrajectoryFile.txt. Each line of that file is a colon-separated x:y:z position, and three lines
 * make one record. The first test matches every record against the ship and tug positions frame by
 * frame. It also checks the timed messages, the tow ropes and the drive sound. The other tests
 * check the camera buttons, ShipActual, a file cut off inside a record, and each TugCommand the
 * tugs take.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Level 4: ShipAutoDrive (and the older ShipActual) replay TrajectoryFile.txt; the tugboats
public class DockingTests
{
	/// <summary>
	/// Positions count as equal within 0.01 units, so float rounding in the replay does not fail
	/// the checks.
	/// </summary>
	static bool Near(Vector3 a, Vector3 b) => (a - b).magnitude < 0.01f;
	static Transform T(string name) => Game.Find(name).transform;
	static string[] Traj() => File.ReadAllLines("TrajectoryFile.txt");

	static Vector3 Line(string[] lines, int i)
	{
		// Each line must hold at least three colon-separated floats; float.Parse throws on any
		// other text.
		float[] v = lines[i].Split(':').Select(float.Parse).ToArray();
		return new Vector3(v[0], v[1], v[2]);
	}

	[Fact]
	public void ShipAutoDrive_ReplaysTrajectory_MessagesInOrder_DocksAtTheBerth()
	{
		string[] traj = Traj();
		Game.Start(4);
		Game.Frames(1);
		Assert.True(Game.Shows("Button \"Start\"") && Time.timeScale == 0);
		Transform ship = T("Ship"), tug1 = T("Tug1"), tug2 = T("Tug2");
		ShipAutoDrive auto = ship.GetComponent<ShipAutoDrive>();
		TugboatBehavior t1 = tug1.GetComponent<TugboatBehavior>(), t2 = tug2.GetComponent<TugboatBehavior>();
		AudioSource sound = ship.GetComponent<AudioSource>();
		float loudest = 0;
		Game.Run("click Start");
		var shown = new List<(int frame, string text)>();
		int replayed = 0;
		bool rope1 = false, rope2 = false;
		for (int f = 0; f < 2300; f++)
		{
			Game.Frames(1);
			int k = replayed * 3;   // ship, tug 1, tug 2: one line each a frame
			// A record counts only while the ship is in Start1 and sitting on the next unmatched
			// ship line. The k bound stops reading past the file once every record has been
			// matched.
			if (auto.state == ShipDriveState.Start1 && k < traj.Length && Near(ship.position, Line(traj, k)))
			{
				Assert.True(Near(tug1.position, Line(traj, k + 1)) && Near(tug2.position, Line(traj, k + 2)));
				replayed++;
			}
			// Finds the GUI line drawn at the rect starting (337,15,) and takes the 12 characters
			// from index 7, which is what the expected message openings below are compared with.
			string m = GUI.Screen.Where(l => l.Contains("(337,15,")).Select(l => l.Substring(7, 12)).FirstOrDefault();
			// Adds a message only when it differs from the last one recorded, so shown holds each
			// change with the frame where it first appeared.
			if (m != null && (shown.Count == 0 || shown[^1].text != m)) shown.Add((f, m));
			if (t1.showRope)
			{
				Vector3[] rope = tug1.GetComponent<LineRenderer>().positions;
				// The rope's last point must follow ship-local (0,10,75) as the ship moves, not
				// stay at a world position.
				Assert.True(rope.Length == 3 && Near(rope[2], ship.TransformPoint(new Vector3(0, 10, 75))));
			}
			rope1 |= t1.showRope;
			rope2 |= t2.showRope;
			// Keeps the peak volume over the run, because by the end the sound has stopped.
			loudest = System.Math.Max(loudest, sound.volume);
		}
		// Integer division ignores any trailing partial record, so each full record must have been
		// matched exactly once.
		Assert.Equal(traj.Length / 3, replayed);
		Assert.True(rope1 && rope2 && !t1.showRope && !t2.showRope);   // towed, then cables released near the berth
		Assert.Equal(new[] { "As the ship ", "The exact ma", "Here the har", "As the harbo", "Once the har", "The first tu",
			"Tugboats mov", "With both tu", "Once the shi", "All maneuver", "When the shi", "This demonst" }, shown.Select(s => s.text));
		int[] seconds = { 3, 3, 5, 5, 3, 3, 2, 5, 5, 5, 5 };   // each shows for its duration, then the next
		// There are eleven durations for twelve messages, and the last message has no successor.
		// At 50 frames a second a 3-second message gives a gap of 150 to 152 frames before the
		// next one.
		for (int i = 0; i < seconds.Length; i++) Assert.InRange(shown[i + 1].frame - shown[i].frame, seconds[i] * 50, seconds[i] * 50 + 2);
		Assert.Equal(ShipDriveState.RotateToDock1, auto.state);
		Assert.True(Near(ship.position, new Vector3(70.905f, 32, 521.869f)));
		Assert.True(Near(tug1.position, new Vector3(34.715f, 28.668f, 499.425f)) && Near(tug2.position, new Vector3(35.696f, 28.654f, 549.948f)));
		Assert.False(Game.Printed("Exception"));   // the file's end finishes the replay
		Assert.True(sound.started == 1 && !sound.isPlaying && loudest == 1);   // one drive sound, stopped at the berth
	}

	[Fact]
	public void ShipAutoDrive_CameraButtons_AimOrbitAndLookAt()
	{
		Game.Start(4);
		Game.Frames(1);
		PortCamControl orbit = Game.Get<PortCamControl>("Main Camera");
		SmoothLookAt look = Game.Get<SmoothLookAt>("Main Camera");
		foreach (var (button, target, dist) in new[] { ("Cranes", "CraneLoc", 15f), ("Tugboat 1", "Tug1", 30f), ("Tugboat 2", "Tug2", 30f), ("Ship", "Ship", 100f) })
		{
			// Re-enabled before each click so the assertion proves the Origin button switches
			// SmoothLookAt off.
			look.enabled = true;
			Game.Run("click " + button + " 1", "frames 1");   // "Camera Origin" column
			Assert.True(orbit.enabled && !look.enabled && orbit.target == T(target) && orbit.distance == dist, button);
		}
		foreach (var (button, target) in new[] { ("Tugboat 1", "Tug1"), ("Tugboat 2", "Tug2"), ("Ship", "Ship") })
		{
			Game.Run("click " + button + " 2", "frames 1");   // "Camera Direction" column
			Assert.True(look.enabled && !orbit.enabled && look.target == T(target), button);
		}
	}

	[Fact]
	public void ShipActual_ReplaysTrajectoryAndDocks()
	{
		Game.Start(4);
		Transform ship = T("Ship");
		// Disables ShipAutoDrive so that only ShipActual moves the ship.
		ship.GetComponent<ShipAutoDrive>().enabled = false;
		ShipActual actual = ship.GetComponent<ShipActual>();
		actual.enabled = true;
		Game.Run("frames 1", "click Start", "frames 3");
		Assert.True(Near(ship.position, Line(Traj(), 3)) && Near(T("Tug1").position, Line(Traj(), 4)));   // 2nd frame of the replay
		Assert.Equal(0.70711f, ship.eulerAngles.y, 3);   // angles read as Euler angles
		Assert.True(Game.Get<TugboatBehavior>("Tug1").showRope && Game.Get<TugboatBehavior>("Tug2").showRope);
		// 245 more frames are enough to run the rest of the file and reach the berth.
		Game.Frames(245);
		Assert.Equal(ShipDriveState.RotateToDock1, actual.state);
		Assert.True(Near(ship.position, new Vector3(70.905f, 32, 521.869f)));
		Assert.False(Game.Printed("Exception"));
	}

	[Fact]
	public void ShipAutoDriveAndShipActual_FileEndingMidRecord_DockCleanly()
	{
		foreach (bool actual in new[] { false, true })
		{
			Game.Start(4);
			string dir = Directory.CreateTempSubdirectory().FullName;
			// Traj() still reads the full file from Data, because Game.Start has just set the
			// working directory there. The switch to the temp folder comes only on the next line.
			File.WriteAllLines(Path.Combine(dir, "TrajectoryFile.txt"), Traj()[..5]);   // ship and tug 1 of the 2nd record
			// From here the scripts read the truncated copy. The next pass's Game.Start resets the
			// directory to Data.
			Directory.SetCurrentDirectory(dir);
			Transform ship = T("Ship");
			ship.GetComponent<ShipAutoDrive>().enabled = !actual;
			ship.GetComponent<ShipActual>().enabled = actual;
			Game.Run("frames 1", "click Start", "frames 5");
			Assert.False(Game.Printed("Exception"));
			// With only one full record, the ship still ends at the same berth position the full
			// replay asserts.
			Assert.True(Near(ship.position, new Vector3(70.905f, 32, 521.869f)));
		}
	}

	// a tug of level 4 placed beside the ship (at -760, 32, 521.9, heading +x)
	static TugboatBehavior Tug(string name, TugCommand cmd, float x, float z)
	{
		TugboatBehavior tug = Game.Get<TugboatBehavior>(name);
		// Offsets are taken from the ship's start position, with the height kept at the ship's.
		tug.transform.position = T("Ship").position + new Vector3(x, 0, z);
		tug.cmdState = cmd;
		return tug;
	}

	[Fact]
	public void Tugs_DriveOnRightAndLeftSide_HeadForTheirSide()
	{
		Game.Start(4);
		Game.Frames(1);
		// from behind straight to ship + (+-21, 0, -25), 75 ahead: thrust 1400 * 75 / 150
		TugboatBehavior right = Tug("Tug1", TugCommand.DriveOnRightSide, -54, -25), left = Tug("Tug2", TugCommand.DriveOnLeftSide, -96, -25);
		Game.Frames(2);
		foreach (TugboatBehavior t in new[] { right, left })
		{
			// Two frames take a tug starting behind the ship past DriveOnSide1 into DriveOnSide2.
			Assert.True(t.State == TugState.DriveOnSide2 && !t.Idle);
			Assert.Equal(700, t.control.thrust, 1);
			Assert.InRange(t.control.steer, -1, 1);
		}
		// An Idle command must zero the thrust within one frame.
		right.cmdState = TugCommand.Idle;
		Game.Frames(1);
		Assert.True(right.Idle && right.control.thrust == 0);
	}

	[Fact]
	public void Tugs_AheadOfShip_GoByTheirWaypointFirst()
	{
		Game.Start(4);
		Game.Frames(1);
		// ahead right: waypoint ship + (30,0,-70) for the right side, (0,0,-85) for the left
		TugboatBehavior right = Tug("Tug1", TugCommand.DriveOnRightSide, 35, -65), left = Tug("Tug2", TugCommand.DriveOnLeftSide, 35, -65);
		Game.Frames(1);
		// Being ahead and to the right makes the right tug log Ahead Right and first steer for its
		// waypoint in DriveOnSide1.
		Assert.True(Game.Printed("Ahead Right") && right.State == TugState.DriveOnSide1);
		Game.Frames(1);
		Assert.True(right.State == TugState.DriveOnSide2 && left.State == TugState.DriveOnSide1);   // 7 from its waypoint, 40
		Assert.True(left.control.thrust == 400 && left.control.steer > 0);
		Game.Frames(1);
		// The right tug's expected thrust is 1400 × 42.38 / 150 ≈ 395.5, where 42.38 is the length
		// of (14,0,40).
		Assert.Equal(1400 * new Vector3(14, 0, 40).magnitude / 150, right.control.thrust, 1);
		Assert.True(right.control.steer < 0);
	}

	[Fact]
	public void Tugs_MoveTo_SteerForTheirFirstPoint()
	{
		Game.Start(4);
		Game.Frames(1);
		Time.timeScale = 1;   // under way (the replay holds time still)
		// heading +x; first point 100 ahead and 20 to its left: 11.31 degrees off, thrust 1150 * 102 / 150
		TugboatBehavior tug = Tug("Tug1", TugCommand.MoveTo, 0, -40);
		Vector3 p = tug.transform.position;
		((MoveToInfo)tug.moveInfo).traj = new UnityScript.Lang.Array(new object[] { p + new Vector3(100, 0, 20), p + new Vector3(200, 0, 20) });
		Game.Frames(3);
		float err = -11.31f;
		// The expected steer is 15.5 × −11.31 + 0.45 × −11.31 × 0.06 ≈ −175.3 − 0.3 = −175.6,
		// compared at zero decimal places.
		Assert.Equal(15.5f * err + 0.45f * err * 0.06f, tug.control.steer, 0);   // error steady: no derivative kick
		// The length of (100,0,20) is about 101.98, so the expected thrust is 1150 × 101.98 / 150
		// ≈ 781.9.
		Assert.Equal(1150 * new Vector3(100, 0, 20).magnitude / 150, tug.control.thrust, 1);
	}

	[Fact]
	public void Tugs_StayFixedToTheShip_Kinematic()
	{
		Game.Start(4);
		Game.Frames(1);
		TugboatBehavior tug = Tug("Tug1", TugCommand.StayFixedRel, 0, -30), kin = Tug("Tug2", TugCommand.Kinematic, 0, 30);
		Game.Frames(1);
		// StayFixedRel parents the tug to the ship, while Kinematic only freezes the physics body.
		Assert.True(tug.transform.parent == T("Ship") && kin.transform.parent == null);
		Assert.True(tug.rigidbody.isKinematic && kin.rigidbody.isKinematic);
		Game.Run("move Ship -700 32 521.9 90", "frames 1");
		// Moving the ship 60 along x carries the parented tug from −760 to −700. The kinematic tug
		// stays at its own spot, z 521.9 + 30 = 551.9.
		Assert.True(Near(tug.transform.position, new Vector3(-700, 32, 491.9f)) && Near(kin.transform.position, new Vector3(-760, 32, 551.9f)));
		tug.cmdState = TugCommand.MoveTo;   // leaving the ship: a free body again
		Game.Frames(1);
		Assert.True(tug.transform.parent == null && !tug.rigidbody.isKinematic);
	}
}

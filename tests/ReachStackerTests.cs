/*
 * Drives level 2 through the Game harness with text commands and frame steps, then asserts on the
 * reach-stacker game's coordinator (score, target, timer, area limits) and on the hand-driven
 * stacker (pedals, wheels, boom, clamps, cameras, HUD labels). Most tests begin with Play, which
 * clicks Play so the stacker is under control. Movement the physics would produce is replaced by
 * teleports: MoveRS and Bring place the stacker directly, so clamp contact and scoring are checked
 * without simulated driving.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

// Level 2: the reach-stacker game (job 5) and the reach stacker driven by hand (job 6).
public class ReachStackerTests
{
    /// <summary>
    /// Expression-bodied, so every use looks the object up again; after the second Play in the
    /// out-of-area test this reads the restarted level's coordinator, not the earlier one.
    /// </summary>
    static ReachStackerArcadeCoordinator Coord => Get<ReachStackerArcadeCoordinator>("Sim");
    static DriveReachStacker Drive => Get<DriveReachStacker>("ReachStacker");

    /// <summary>
    /// Three frames after the click are needed before the stacker reacts to input; the camera test
    /// calls Start alone to see the state before Play.
    /// </summary>
    static void Play() { Start(2); Do(3, "click Play"); }
    /// <summary>
    /// The expected text doubles as the failure message, so a failed check names the missing label.
    /// </summary>
    static void See(string text) { Assert.True(Shows(text), text); }
    /// <summary>
    /// All commands are issued before the frames run, so an axis value or held key acts during
    /// every one of those frames.
    /// </summary>
    static void Do(int frames, params string[] commands) { Run(commands); Frames(frames); }
    /// <summary>
    /// The release is sent with no frames after it, so it takes effect during the next Do.
    /// </summary>
    static void Hold(string key, int frames) { Do(frames, "hold " + key); Run("release " + key); }
    /// <summary>
    /// Dropping height lets a container match a yard spot whatever its tier in the stack.
    /// </summary>
    static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

    /// <summary>
    /// InvariantCulture keeps decimal points out of locale formatting; height is fixed at 32.
    /// </summary>
    static void MoveRS(float x, float z, float yaw) =>
        Run(string.Format(CultureInfo.InvariantCulture, "move ReachStacker {0} 32 {1} {2}", x, z, yaw));

    // the middle of the four clamps
    static Vector3 Clamps() => (Drive.FrontLeftClamp.transform.position + Drive.BackRightClamp.transform.position) / 2;

    // the physics engine's part: the stacker, turned to yaw, placed so that `point` is over `spot` (x, z)
    static void Bring(Func<Vector3> point, Vector3 spot, float yaw)
    {
        Transform rs = Find("ReachStacker").transform;
        // Turn first, in place, so the point read next already reflects the new yaw.
        MoveRS(rs.position.x, rs.position.z, yaw);
        // Shift by spot minus point: e.g. clamps at (472, 318) after turning and spot at (480,
        // 320) move the stacker by (8, 2); the y part is discarded because MoveRS pins y to 32.
        Vector3 p = rs.position + spot - point();
        MoveRS(p.x, p.z, yaw);
    }

    [Fact]
    public void Game_TargetLiftedThenSetOnTheTruck_ScoresAndSendsTheTruckOff()
    {
        Play();
        ReachStackerArcadeCoordinator coord = Coord;
        GameObject target = coord.TargetContainer;
        Transform truck = coord.myRoadTruck;
        Assert.Equal(0, coord.Score);

        Bring(Clamps, target.transform.position, 270);
        // One frame lets the clamps register contact before Pickup is pressed.
        Do(1);
        Do(3, "press Pickup");
        Assert.Same(target, Drive.CarriedContainer);
        // Picking up the target alone is worth 100, shown on the HUD as $100.
        Assert.Equal(100, coord.Score);
        See("Label \"$100\"");

        Run("move RoadTruck(Clone) 480 32 380 90", "move Trailer(Clone) 471 32 380 90");
        Transform point = truck.GetComponent<AIRoadTruck>().ContainerPoint;
        // The loop is bounded at 500 frames and stops once the container has risen to the
        // container point's height.
        Run("hold Keypad8");                         // lift it to the trailer's height
        for (int i = 0; i < 500 && target.transform.position.y < point.position.y; i++) Frames(1);
        Run("release Keypad8");
        // Here the container itself, not the clamps, is set over the truck's container point.
        Bring(() => target.transform.position, point.position, 0);
        Do(3, "press Pickup");

        Assert.Null(target.transform.parent);
        // The set-down adds about 490 to 500 on top of the lift's 100, far more than the 250 a 0.5
        // m offset earns in the next test.
        Assert.InRange(coord.Score, 590, 600);
        Assert.True(truck.GetComponent<AIRoadTruck>().OkToGo);
        // Setting the container down sends this truck off and gives the coordinator a new truck
        // and a new target.
        Assert.NotEqual(truck, coord.myRoadTruck);
        Assert.NotSame(target, coord.TargetContainer);
    }

    [Fact]
    public void Game_Score_TargetOnly_LiftOnce_SetDownByDistance()
    {
        Play();
        ReachStackerArcadeCoordinator coord = Coord;
        GameObject target = coord.TargetContainer;
        AIRoadTruck ai = coord.myRoadTruck.GetComponent<AIRoadTruck>();
        // Parenting to the spreader directly counts as a lift without the clamps; two frames let
        // the coordinator notice.
        void Lift(GameObject c) { c.transform.parent = Drive.Implement.transform; Do(2); }
        void SetDown(float off)
        {
            // Unparenting before placement is what the coordinator reads as a set-down, offset
            // along x only.
            target.transform.parent = null;
            target.transform.position = ai.ContainerPoint.position + new Vector3(off, 0, 0);
            Do(2);
        }

        Lift(Engine.SceneObjects.First(o => o.name == "Container(Clone)" && o != target));
        Assert.Equal(0, coord.Score);                // another container lifted: nothing
        Lift(target);
        Assert.Equal(100, coord.Score);
        SetDown(1.5f);                               // 1.5 m off the container point: nothing
        Lift(target);                                // lifted again: no second +100
        Assert.Equal(100, coord.Score);
        Assert.False(ai.OkToGo);
        Assert.Same(target, coord.TargetContainer);

        SetDown(0.5f);                               // 0.5 m off: +250, the truck leaves, the next comes
        // 100 for the lift plus 250 for the close set-down; the range allows float rounding.
        Assert.InRange(coord.Score, 349, 350);
        Assert.True(ai.OkToGo);
        Assert.NotSame(target, coord.TargetContainer);
    }

    [Fact]
    public void Game_Target_TopOfRow4To9Column7_EmptySpotsSkipped()
    {
        Play();
        Globals globals = Get<Globals>("Sim");
        // Range(4, 6) covers rows 4 to 9; FirstOrDefault returns 0 when no row's ground position
        // matches, so 0 means outside those rows.
        Func<GameObject, int> row = c => Enumerable.Range(4, 6).FirstOrDefault(
            i => Flat(globals.CalcContainerPosition(10, i, 7, 1)) == Flat(c.transform.position));
        GameObject target = Coord.TargetContainer;
        var stacks = Engine.SceneObjects.Where(o => o.name == "Container(Clone)" && row(o) != 0).ToList();
        Assert.NotEqual(0, row(target));
        // The target is always the highest container in its row.
        Assert.Equal(stacks.Where(o => row(o) == row(target)).Max(o => o.transform.position.y), target.transform.position.y);
        GameObject top = stacks.Where(o => row(o) == 6).OrderBy(o => o.transform.position.y).Last();
        // With only row 6 left and the target cleared, the coordinator picks row 6's top
        // container.
        foreach (GameObject c in stacks.Where(o => row(o) != 6)) UnityEngine.Object.Destroy(c);
        Coord.TargetContainer = null;
        Do(2);
        Assert.Same(top, Coord.TargetContainer);
        foreach (GameObject c in stacks) UnityEngine.Object.Destroy(c);     // no stack left: no target, the game goes on
        Coord.TargetContainer = null;
        Do(2);
        Assert.Null(Coord.TargetContainer);
        GameObject other = Engine.SceneObjects.First(o => o.name == "Container(Clone)" && row(o) == 0);
        // Putting any container on a row 5 spot makes it eligible again, so the target returns.
        other.transform.position = globals.CalcContainerPosition(10, 5, 7, 1);
        Do(2);
        Assert.Same(other, Coord.TargetContainer);
    }

    [Fact]
    public void Game_OutOfArea_WarnsPast100m_EndsPast130m_AndEndsAt360s()
    {
        Play();
        See("\"Time Left: 359.9\"");
        MoveRS(470, 415, 0);        // 105 m from the yard centre
        Do(1);
        See("Get Back to Work!");
        Assert.False(Coord.gameOver);
        MoveRS(470, 320, 0);
        Do(52);
        Assert.False(Shows("Get Back to Work!"));
        // Setting gametime to 359.9 leaves the game running after two frames and ending within
        // five more; the final label shows this set score and control leaves the stacker.
        Coord.Score = 42;
        Coord.gametime = 359.9f;
        Do(2);
        Assert.False(Coord.gameOver);
        Do(5);
        See("Final Score: 42");
        Assert.False(Get<GlobalInterface>("ReachStacker").isControlled);

        Play();
        MoveRS(470, 445, 0);        // 135 m away
        Do(2);
        Assert.True(Coord.gameOver);
        See("Game Over");
    }

    [Fact]
    public void ByHand_GasAndSteer_ReachTheWheels_AndTheHud()
    {
        Play();
        Do(2, "axis KeyGas 1", "axis KeyTurn -0.5");
        DriveReachStacker d = Drive;
        // Full KeyGas gives gas 10 and the same front motor torque; KeyTurn -0.5 gives steer -25,
        // while the rear collider turns the opposite way, +25.
        Assert.Equal(10f, d.controls.gas);
        Assert.Equal(10f, d.colliders.frontLeftColl.motorTorque);
        Assert.Equal(-25f, d.controls.steer);
        Assert.Equal(25f, d.colliders.rearLeftColl.steerAngle);
        Assert.Equal(13.75f, d.wheels.rearRightWheel_steer.localEulerAngles.y, 2);
        // The two values are also drawn as labels at fixed screen spots.
        See("Label \" 10.00\" (552,646");
        See("25.00\" (552,706");
    }

    [Fact]
    public void ByHand_ReverseBrakeAndJoystickAxes()
    {
        Play();
        DriveReachStacker d = Drive;
        Do(3, "axis KeyGas 1", "press ReverseToggle");
        // Reverse flips the sign of the torque at full gas.
        Assert.Equal(-10f, d.colliders.rearLeftColl.motorTorque);
        See("Label \"Reverse\"");
        Do(3, "press ReverseToggle");
        See("Label \"Forward\"");
        Do(1, "axis KeyGas -1");
        // A negative KeyGas is floored at 0.
        Assert.Equal(0f, d.controls.gas);

        Do(10, "hold Brake");
        // Ten frames of Brake build 14; the brake is capped at 500 and drops to 0 on release.
        Assert.Equal(14f, d.colliders.frontRightColl.brakeTorque, 3);
        d.controls.brake = 499.5f;
        Do(2);
        Assert.Equal(500f, d.controls.brake);
        Do(2, "release Brake");
        Assert.Equal(0f, d.controls.brake);

        // Joystick axes scale differently from keys: Gas 0.5 gives 2.5, BrakeWheel 0.5 gives 5,
        // Steer 0.2 gives 10.
        Do(2, "axis KeyGas 0", "axis Gas 0.5", "axis BrakeWheel 0.5", "axis Steer 0.2");
        Assert.Equal(2.5f, d.controls.gas, 3);
        Assert.Equal(5f, d.controls.brake, 3);
        Assert.Equal(10f, d.controls.steer, 3);
    }

    [Fact]
    public void ByHand_Boom_RaiseExtendWiden_StopAtLimits()
    {
        Play();
        DriveReachStacker d = Drive;
        float level = d.Implement.transform.eulerAngles.x;
        Hold("Keypad8", 10);
        // Keypad8 raises the boom by lowering its x angle from 360; it stops near 311 going up and
        // near 359.9 going down.
        Assert.Equal(359.4f, d.boom.localEulerAngles.x, 2);
        Assert.Equal(level, d.Implement.transform.eulerAngles.x, 2);   // the head keeps the spreader level
        d.boom.localEulerAngles = new Vector3(311.2f, 0, 0);
        Hold("Keypad8", 20);
        Assert.InRange(d.boom.localEulerAngles.x, 310.9f, 311.01f);
        d.boom.localEulerAngles = new Vector3(359.7f, 0, 0);
        Hold("Keypad2", 20);
        Assert.InRange(d.boom.localEulerAngles.x, 359.8f, 359.91f);

        Do(10, "hold Keypad9");
        // Extension rises 0.075 in ten frames, stops at 6.2 and does not go below 0.
        Assert.Equal(0.075f, d.boomExtend.localPosition.z, 3);
        d.boomExtend.localPosition = new Vector3(0, 0, 6.19f);
        Do(5);
        Assert.Equal(6.2f, d.boomExtend.localPosition.z);
        d.boomExtend.localPosition = new Vector3(0, 0, 0.01f);
        Do(5, "release Keypad9", "hold Keypad3");
        Assert.Equal(0f, d.boomExtend.localPosition.z);
        Do(10, "release Keypad3", "hold Keypad6");
        // Keypad6 widens the left extension in steps; Keypad4 moves the right one.
        Assert.Equal(-4.01f, d.boomLeftExtension.localPosition.x, 3);
        Do(260);
        Assert.Equal(-3.05f, d.boomLeftExtension.localPosition.x, 3);
        Do(520, "release Keypad6", "hold Keypad4");
        Assert.Equal(2.93f, d.boomRightExtension.localPosition.x, 3);
    }

    [Fact]
    public void ByHand_Pickup_AllFourClampsOnOneContainer_DropReleases()
    {
        Play();
        DriveReachStacker d = Drive;
        GameObject target = Coord.TargetContainer;
        Do(3, "press Pickup");                       // nothing under the clamps
        Assert.True(Printed("Closing Clamp"));
        Assert.Null(d.CarriedContainer);

        // Offset 7 m in z, the front clamps grip the target and the next container, so Pickup
        // picks up nothing.
        Bring(Clamps, target.transform.position + new Vector3(0, 0, 7), 270);
        Do(1);                                       // the front clamps on the next container
        Assert.Same(target, d.FrontLeftClamp.GetComponent<ImplementClamp>().AttachedTo);
        GameObject next = d.FrontRightClamp.GetComponent<ImplementClamp>().AttachedTo;
        Assert.True(next != null && next != target);
        Do(3, "press Pickup");
        Assert.Null(d.CarriedContainer);

        Bring(Clamps, target.transform.position, 270);
        Do(1);
        Do(3, "press Pickup");
        Assert.Same(target, d.CarriedContainer);
        Assert.True(target.rigidbody.isKinematic);
        Assert.NotNull(target.GetComponent<CarriedContainerBehavior>());
        // The carried container sits at a fixed local offset under the spreader and follows it
        // when the spreader widens.
        Assert.True(new Vector3(-0.1f, -3.45f, -0.77f) == target.transform.localPosition);
        Hold("Keypad6", 10);
        Assert.Equal(-0.06f, target.transform.localPosition.x, 3);

        // A second Pickup releases: unparented, physics back on, carried behaviour removed.
        Do(3, "press Pickup");
        Assert.Null(d.CarriedContainer);
        Assert.Null(target.transform.parent);
        Assert.False(target.rigidbody.isKinematic);
        Assert.Null(target.GetComponent<CarriedContainerBehavior>());
        MoveRS(470, 320, 270);      // the clamps off the container
        Do(1);
        Assert.Null(d.BackRightClamp.GetComponent<ImplementClamp>().AttachedTo);
    }

    [Fact]
    public void ByHand_CameraSwapViewButtonsHud_OnlyWhenDriven()
    {
        Start(2);
        Do(3);                                       // menu up: the stacker is not driven yet
        DriveReachStacker d = Drive;
        Transform cam = d.Cam_Main.transform;
        Assert.False(Shows("Throttle: "));
        // The chase view; Fire3 switches to the close view at (0, 4, -3) and Fire returns to this
        // one.
        Assert.Equal(new Vector3(0, 15, -28), cam.localPosition);
        Do(3, "click Play");
        See("Label \"Throttle: \"");
        See("Label \"0.9\"");          // boom head 0.9 m over a container
        Do(3, "press Fire3");
        Assert.Equal(new Vector3(0, 4, -3), cam.localPosition);
        Do(3, "press Fire");
        Assert.Equal(new Vector3(0, 15, -28), cam.localPosition);

        // View buttons set yaw (FR 45, Back 179.9) and Up tilts pitch.
        Do(2, "click [FR]");
        Assert.Equal(45f, cam.localEulerAngles.y, 2);
        Do(2, "click Up");
        Assert.Equal(15.75f, cam.localEulerAngles.x, 2);
        Do(2, "click Back");
        Assert.Equal(179.9f, cam.localEulerAngles.y, 2);

        Assert.True(d.Cam_Implement.camera.enabled);
        // Clearing isCameraActive turns off both stacker cameras.
        Get<GlobalInterface>("ReachStacker").isCameraActive = false;
        Do(1);
        Assert.False(d.Cam_Main.camera.enabled);
        Assert.False(d.Cam_Implement.camera.enabled);
    }
}

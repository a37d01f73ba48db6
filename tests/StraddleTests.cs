/*
 * Tests the straddle carrier, both driven by hand and run by its AI, in levels 3 and 5. Level
 * caches the first straddle clone with its DriveStraddle, StraddleAI and GlobalInterface in static
 * fields, which every helper reads, so each test starts with Level or DriveMe. Hand tests feed key
 * and axis commands and read the controls, wheel colliders, implement height and HUD labels. AI
 * tests teleport the straddle with Go or Front, step frames, then read the state machine, waypoint
 * indices and carried container; Stopped and Driving check the two control patterns the AI settles
 * into.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;

// Jobs 12 (straddle by hand) and 13 (straddle AI), in levels 3 and 5.
public class StraddleTests
{
    /// <summary>
    /// Static, so each test reassigns them through Level before use.
    /// </summary>
    static GameObject S; static DriveStraddle D; static StraddleAI AI; static GlobalInterface GI;

    /// <summary>
    /// The pose is set before the frames run; with frames 0 the straddle is only placed.
    /// </summary>
    static void Go(Vector3 p, int frames = 1, float yaw = 0) { S.transform.position = p; S.transform.rotation = Quaternion.Euler(0, yaw, 0); F(frames); }
    // the TrackPoint, the straddle's front, at p
    static void Front(Vector3 p, int frames = 1, float yaw = 0) { Go(p - Quaternion.Euler(0, yaw, 0) * AI.TrackPiont.localPosition, frames, yaw); }
    /// <summary>
    /// Writing both states jumps the AI straight into a phase without driving the earlier ones.
    /// </summary>
    static void State(HighLevelStates h, StraddleOpStates o) { AI.HighState = h; AI.OpState = o; }
    static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }
    static void F(int n) { Game.Frames(n); }
    static void Do(int frames, params string[] c) { Game.Run(c); Game.Frames(frames); }
    /// <summary>
    /// Stopped means no gas and some brake, and Driving means the reverse.
    /// </summary>
    static void Stopped() { True(D.controls.gas == 0 && D.controls.brake > 0); }
    static void Driving() { True(D.controls.gas > 0 && D.controls.brake == 0); }

    static void Level(int n)
    {
        Game.Start(n);
        // Level 3 needs the Play click and 3 frames, while level 5 runs 10 frames with an empty
        // command.
        Do(n == 3 ? 3 : 10, n == 3 ? "click Play" : "");
        S = Game.Find("Straddle(Clone)");
        D = S.GetComponent<DriveStraddle>(); AI = S.GetComponent<StraddleAI>(); GI = S.GetComponent<GlobalInterface>();
    }

    // level 5: the first straddle clicked, then "Drive Me!"
    static void DriveMe()
    {
        Level(5);
        // A mouseup on the straddle selects it, which brings up the "Drive Me!" button.
        Do(2, "mouseup Straddle(Clone)");
        True(Game.Shows("Drive Me!"));
        Do(1, "click Drive Me!", "axis BrakeWheel 1");
    }

    [Fact]
    public void ByHand_DriveMeGivesTheKeys_GasSteerImplementWithinLimits()
    {
        DriveMe();
        Do(3, "axis KeyGas 1", "axis KeyTurn 0.5", "axis StraddleCarrierImplementUpDown 1");
        True(GI.isControlled && D.CabinCamera.camera.enabled);
        Equal(10f, D.controls.gas);  // 15 capped at 10
        // Turn 0.5 gives 17.5, so a full key turn is 35.
        Equal(17.5f, D.controls.steer);
        // Motor torque equals the gas, and the left4 collider takes the negated steer angle.
        True(D.colliders.right1Coll.motorTorque == 10 && D.colliders.left4Coll.steerAngle == -17.5f);
        // Three frames at 5 cm each lift the implement from 2.5 to 2.65.
        Equal(2.65f, D.Implement.localPosition.y, 3);
        True(Game.Shows("Label \" 10.00\"") && Game.Shows("Label \" 17.50\""));
        int wp = AI.NetworkWPsIndex;  // the AI leaves a driven straddle alone
        // On its current waypoint an AI-driven straddle would advance the index, so an unchanged
        // index shows the AI is idle.
        Go((Vector3)AI.NetworkWPs[wp]);
        Equal(wp, AI.NetworkWPsIndex);
        // the Implement moves at most 5 cm a call, within 2.5 .. 9.5
        var impl = D.Implement;
        impl.localPosition = V(0, 2.54f, 0);
        // 2.54 - 0.05 would fall below 2.5, so the step is refused rather than clamped and the
        // height stays put.
        D.MoveImplement(-1);
        Equal(2.54f, impl.localPosition.y, 3);
        impl.localPosition = V(0, 9.46f, 0);
        // 9.46 + 0.05 would pass 9.5, so it is refused the same way.
        D.MoveImplement(1);
        Equal(9.46f, impl.localPosition.y, 3);
        // These two calls together net -4 cm from 9.46, with -7 held to the 5 cm cap.
        D.MoveImplement(0.1f);
        D.MoveImplement(-7);
        Equal(9.42f, impl.localPosition.y, 3);
    }

    [Fact]
    public void ByHand_ReverseBrakeJoystickAndStopRule()
    {
        DriveMe();
        Do(2, "axis KeyGas 1", "press ReverseToggle");
        // Reverse negates the capped key gas.
        Equal(-10f, D.controls.gas);
        True(Game.Shows("Label \"Reverse\" (10,10") && Game.Shows("Label \"Reverse\" (112,"));
        Do(2, "axis BrakeWheel 0", "hold Brake");
        Equal(0f, D.controls.gas);
        Equal(10.3f, D.controls.brake, 3);  // wheel at rest 10, plus 15/s
        Do(1, "release Brake");
        Equal(0f, D.controls.brake);
        // The second ReverseToggle returns to forward, and with the key axes at 0 the joystick
        // axes take over.
        Do(2, "axis BrakeWheel 2", "axis KeyGas 0", "axis Gas 0.6", "axis KeyTurn 0", "axis Steer -0.5", "press ReverseToggle");
        Equal(3f, D.controls.gas, 3);  // 15 - 1.6 * 7.5
        // Steer -0.5 maps through the same 35 scale as the keys.
        Equal(-17.5f, D.controls.steer);
        Equal(0f, D.controls.brake);  // negative brake cut
        // The left4 wheel mesh turns opposite to the steer value, matching its collider's negated
        // angle.
        Equal(17.5f, D.wheels.left4Wheel.localEulerAngles.y, 2);
        var rb = S.rigidbody;
        rb.velocity = V(0, 0, 0.04f);
        F(1);
        // With 3 gas a 4 cm/s speed is left alone; the hold only applies without gas.
        Equal(0.04f, rb.velocity.z, 3);
        Do(1, "axis Gas 0");
        Equal(Vector3.zero, rb.velocity);  // no gas, under 5 cm/s: held
    }

    [Fact]
    public void ByHand_PickupNeedsAllFourClampsOnOneContainer_PickupAgainDrops()
    {
        DriveMe();
        var box = Game.Find("ContainerLoose");
        Game.Find("PickupSensor").active = false;  // the touch pickup (Container2Script) has its own test
        Go(V(300, 32, 446), 0);  // one clamp pair past its end
        Do(2, "press Pickup");
        Null(D.CarriedContainer);
        // Lined up with the loose container, so all four clamps grip it.
        Go(V(300, 32, 440));
        Do(2, "press Pickup");
        Same(box, D.CarriedContainer);
        // The picked container stops simulating physics and rides under the Implement.
        True(box.rigidbody.isKinematic && box.transform.parent == D.Implement);
        Do(10, "axis StraddleCarrierImplementUpDown 1");
        // Ten frames of lifting carry it up to y 32.5.
        Equal(32.5f, box.transform.position.y, 2);
        // Added so the drop can be seen removing it.
        box.AddComponent(typeof(CarriedContainerBehavior));
        Do(2, "axis StraddleCarrierImplementUpDown 0", "press Pickup");
        // A second Pickup press drops it: it is unparented and physics is back on.
        True(D.CarriedContainer == null && box.transform.parent == null && !box.rigidbody.isKinematic);
        Null(box.GetComponent<CarriedContainerBehavior>());
        True(Game.Printed("Opening Clamp / Dropping Container"));
    }

    [Fact]
    public void Hud_ViewButtonsTurnTheCabinCamera_FireSwapsIt_GuiScriptShowsMode()
    {
        DriveMe();
        var gui = S.GetComponent<StraddleCarrierGUI>();
        var cam = gui.Cam_Main.transform;
        Do(1, "click [FL]");
        Single(GUI.Screen, l => l.StartsWith("Box \"Controls\""));  // the driven straddle only
        True(Game.Shows("Label \"0.7\""));  // implement (2.5 - 0.8) / 2.6
        Do(1, "click Up");
        // Up lowers the pitch by 0.25.
        Equal(-0.25f, gui.pitch);
        // [FL] turns the cabin camera to 315, that is 45 degrees left.
        Equal(315f, cam.localEulerAngles.y, 2);
        Do(1, "click Back");
        // Back uses 179.9 rather than 180.
        Equal(179.9f, gui.yaw);
        Do(1, "click Cent");
        Equal(0f, gui.yaw);
        Vector3 home = cam.localPosition;
        Do(2, "press Fire3");
        Equal(25f, gui.pitch);
        // Fire3 moves the camera 5 m up and 30 m back with a 25 degree pitch, and Fire returns it
        // home.
        Equal(home + V(0, 5, -30), cam.localPosition);
        Do(2, "press Fire");
        Equal(home, cam.localPosition);
        D.PickupMode = false;
        F(1);
        // With PickupMode off the GUI script shows the drop mode.
        True(Game.Shows("Dropping Containers"));
    }

    [Fact]
    public void Container2Script_ImplementTouchLiftsContainerOnlyInPickupMode()
    {
        Level(5);
        var sensor = Game.Get<Container2Script>("PickupSensor");
        var box = Game.Find("ContainerLoose");
        D.PickupMode = false;
        Go(V(300, 32, 440));
        // The touch is logged, but nothing is lifted while PickupMode is off.
        True(Game.Printed("Implement Collided") && !sensor.pickedup);
        D.PickupMode = true;
        // Turning the mode on while still touching lifts the container within a frame.
        F(1);
        True(sensor.pickedup && box.rigidbody.isKinematic);
        Go(V(310, 32, 450), 1, 90);
        Equal(V(310, 31.5f, 450), box.transform.position);  // 3 m under the Implement
        // The carried container copies the Implement's yaw as well as its position.
        Equal(90f, box.transform.eulerAngles.y, 2);
        D.PickupMode = false;
        F(1);
        // Leaving pickup mode releases the container back to physics.
        False(sensor.pickedup || box.rigidbody.isKinematic);
        True(Game.Printed("Dropping"));
    }

    [Fact]
    public void AI_Level3_CarriesContainerThroughP1toP5AndDropsItAtTheDropPoint()
    {
        Level(3);
        var box = D.CarriedContainer;
        // ObjectText shows the name of the current op state.
        Equal("MoveToCrane", GI.ObjectText);
        // The drop point is a fixed spot shifted by the straddle's lane offset.
        Equal(V(121, 32, 434.3f) + AI.LaneOffset, AI.DropPoint);
        for (int i = 1; i <= 5; i++)
        {
            // With its front on P i plus the lane offset, the AI moves mtcwp on to the next point
            // and keeps driving.
            Front(Game.Find("P" + i).transform.position + AI.LaneOffset, 2);
            Equal(i + 1, AI.mtcwp);
            Driving();
        }
        Front(AI.DropPoint);
        True(Game.Printed("Opening Clamp / Dropping Container"));
        True(D.CarriedContainer == null && box.transform.parent == null && !box.rigidbody.isKinematic);
        Equal(430f, box.transform.position.z, 0);  // at the crane's z, 4.3 m behind the drop point
        Stopped();
        // After the drop it carries on to P6, and the index moves to 7.
        Front(Game.Find("P6").transform.position + AI.LaneOffset);
        Equal(7, AI.mtcwp);
    }

    [Fact]
    public void AI_LanesShiftTheRouteAndDropPoint_SteeringFollowsTheWaypoint()
    {
        Level(3);
        // Lanes 0, 1 and 5 are unshifted, while lanes 2 to 4 step left in x by -6.2, -12 and
        // -17.8.
        Equal(new[] { 0f, 0f, -6.2f, -12f, -17.8f, 0f }, new[] { 0, 1, 2, 3, 4, 5 }.Select(l => AI.GetLaneOffset(l).x));
        // Repeated calls stay within lanes 1 to 4.
        for (int i = 0; i < 20; i++) InRange(AI.GetLane(), 1, 4);
        AI.LaneOffset = AI.GetLaneOffset(3);
        // Lane 3 moves the base drop x 121 by -12 to 109.
        Equal(V(109, 32, 434.3f), AI.GetDropPoint());
        AI.mtcwp = 1;
        Front(V(140, 32, 390), 1, 270);  // on P1 itself: 12 m short of lane 3's P1
        Equal(1, AI.mtcwp);
        Equal(0f, D.controls.steer, 3);  // dead ahead
        Front(V(128, 32, 390), 2, 270);  // then P2 (118,395): ahead, to the right
        Equal(2, AI.mtcwp);
        // Facing -x, P2 lies 10 m ahead and 5 m to the right, so atan(0.5) = 26.565 degrees,
        // scaled by 0.8, gives 21.25.
        Equal(0.8f * 26.565f, D.controls.steer, 1);
        Front(V(128, 32, 390), 1, 90);  // facing away: 45 at most, wheels 40
        // The steer command is capped at 45 and the collider angle at 40.
        Equal(-45f, D.controls.steer);
        Equal(-40f, D.colliders.left1Coll.steerAngle);
    }

    [Fact]
    public void AI_WaitsForVehiclesInItsBubble_AtTheCraneForAnythingAhead()
    {
        Level(5);
        // The second straddle clone serves as the other vehicle.
        var other = Engine.SceneObjects.Where(g => g.name == "Straddle(Clone)").ElementAt(1);
        var vc = (VehicleCollision)S.transform.GetComponentInChildren(typeof(VehicleCollision));
        // Its own container, pushed forward into the bubble, must not count as an obstacle.
        D.ForceContainerPickup(Game.Find("ContainerLoose"));
        D.CarriedContainer.transform.localPosition += V(0, 0, 3);  // its own load, into the bubble
        F(3);
        False(vc.collisionOverallStatus);  // is no obstacle
        other.transform.position = V(160, 32, 534); // right ahead
        F(3);  // enter, stay, seen
        Equal("Avoiding a Collision", GI.ObjectText);
        Stopped();
        other.transform.position = V(100, 32, 700);
        F(24);
        True(vc.collisionStatus);  // kept half a second
        F(3);
        // Once the other straddle leaves and the hold runs out, the AI returns to network driving.
        Equal("Network Move", GI.ObjectText);

        // The AI is set on its crane leg, heading for a drop point at CraneA.
        State(HighLevelStates.CraneDrop, StraddleOpStates.MoveToCrane);
        AI.mtcwp = 6;
        AI.DropPoint = V(121, 32, 500.6f);
        Go(V(150, 32, 462));  // on its way to CraneA
        Driving();
        // A chassis is not a registered vehicle; it raises only the overall status, yet the
        // straddle still stops.
        Game.Find("Chassis(Clone)").transform.position = V(150, 32, 470);  // no vehicle, but ahead
        F(3);
        True(vc.collisionOverallStatus && !vc.collisionStatus);
        Equal("MoveToCrane", GI.ObjectText);
        Stopped();
        // While it waits, the waypoint index and the load stay as they were.
        True(AI.mtcwp == 6 && D.CarriedContainer != null);
    }

    [Fact]
    public void AI_YardPickup_TopOfItsStack_WaypointsAlignLiftExit()
    {
        Level(5);
        var t = AI.myTarget;
        // The alignment point is 9 m in -x from column 1, level 1 of the target row, and the exit
        // point is 70 m further along +x.
        Equal(AI.CalcContainerPosition(t.block, t.row, 1, 1) + V(-9, 0, 0), t.AlignmentPoint);
        Equal(t.AlignmentPoint + V(70, 0, 0), t.ExitPoint);
        // StackHeight lies one 2.6 m container above the top container of the stack.
        Equal(t.StackHeight, t.Container.position.y + 2.6f, 3);  // the top container
        Go(t.AlignmentPoint - V(10, 0, 0), 1, 90);  // entering the row
        Equal(StraddleOpStates.MoveToPoint, AI.OpState);
        // Each frame puts the front on the current waypoint until the state leaves MoveToPoint,
        // with a limit of 60 frames.
        for (int i = 0; i < 60 && AI.OpState == StraddleOpStates.MoveToPoint; i++)
            Front(AI.WayPoints[AI.CurrentWaypoint], 1, 90);
        Equal(StraddleOpStates.AlignAtPoint, AI.OpState);
        // The implement is already lifted to 3.3 before alignment.
        Equal(3.3f, D.ImplementPos, 1);  // lifted on the way
        Go(V(t.Container.position.x, 32, t.Container.position.z), 1, 90);
        Equal(StraddleOpStates.PickUpContainer, AI.OpState);
        D.Implement.localPosition = V(0, 8.3f, 0);  // as a whole approach lifts it
        // The pickup gets up to 700 frames to lower, clamp and lift.
        for (int i = 0; i < 700 && AI.OpState == StraddleOpStates.PickUpContainer; i++) F(1);
        Equal(StraddleOpStates.MoveToExit, AI.OpState);
        Same(t.Container.gameObject, D.CarriedContainer);
        Stopped();
        Front(t.ExitPoint, 1, 90);
        True(AI.HighState == HighLevelStates.CraneDrop && AI.OpState == StraddleOpStates.Transition);  // Loading
        var lc = Game.Get<LoadCoordinator>("Sim");  // assignments spread over yard blocks 1-3 alike
        // 300 assignments each record the block that GiveAssignment set on the AI.
        var blocks = Enumerable.Range(0, 300).Select(i => { lc.GiveAssignment(S.transform); return AI.block; }).ToList();
        // Each of blocks 1 to 3 must receive more than 70 of the 300.
        True(Enumerable.Range(1, 3).All(b => blocks.Count(x => x == b) > 70));
    }

    [Fact]
    public void AI_TruckDrop_LowersToFourDropsBacksAwayAndReleasesTheTruck()
    {
        Level(5);
        State(HighLevelStates.MoveToTruck, StraddleOpStates.Drop_On_Truck);
        F(1);  // no truck: back to the yard
        Equal(HighLevelStates.YardPickup, AI.HighState);
        // The truck is spawned from the first template and named before the Transition frame, in
        // which the AI takes it as TargetTruck.
        var truck = (Transform)Object.Instantiate(Game.Get<Manager>("Sim").RoadTruckTemplate[0], V(600, 32, 610), Quaternion.identity);
        truck.name = "RoadTruck_1";
        D.ForceContainerPickup(Game.Find("ContainerLoose"));
        // The implement transform and the ImplementPos value are set together so that they agree.
        D.Implement.localPosition = V(0, 4.2f, 0);
        D.ImplementPos = 4.2f;
        State(HighLevelStates.MoveToTruck, StraddleOpStates.Transition);
        F(1);
        Same(truck.gameObject, AI.TargetTruck);
        AI.OpState = StraddleOpStates.Drop_On_Truck;  // the network trip skipped
        Vector3 p = Game.Find("StraddleTarget").transform.position;
        // Three metres short of the target it is still driving in.
        Front(p + V(0, 0, -3));
        True(D.controls.gas > 0);
        Front(p, 5);
        Equal("Dropping Container on Truck", GI.ObjectText);
        Stopped();
        NotNull(D.CarriedContainer);
        // The drop has up to 10 frames, and ImplementPos comes down to 4.
        for (int i = 0; i < 10 && D.CarriedContainer != null; i++) F(1);
        Null(D.CarriedContainer);
        Equal(4f, D.ImplementPos, 1);
        F(1);
        True(D.gasdirection == -1 && D.controls.gas < 0 && D.controls.steer == 0);  // backing straight out
        var ai = truck.GetComponent<AIRoadTruck>();
        // The truck is held until the straddle has backed 30 m along its reverse direction.
        False(ai.OkToGo);
        Front(p - 30 * truck.forward);
        True(ai.OkToGo);
        Equal(HighLevelStates.YardPickup, AI.HighState);
    }
}

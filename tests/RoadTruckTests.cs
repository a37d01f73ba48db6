/*
 * Tests the road truck two ways: driven by hand in level 6, where ToggleDriveable hands the player
 * the truck, and driven by its AI in level 2 on the truck network. Hand tests send axis and key
 * commands, then read control values, wheel colliders, visual wheels, the camera and HUD labels.
 * AI tests let frames pass, then stand in for physics by teleporting the truck along the waypoints
 * the network returns, checking the AI's status text and pedals; the last test calls
 * MoveToPointDirect itself to check single control steps.
 */
using System.Globalization;
using UnityEngine;
using Xunit;
using static Game;

// The road truck driven by hand with its HUD and trailer in level 6 (job 14), and by its AI in level 2 (job 15).
public class RoadTruckTests
{
    /// <summary>
    /// The expected text doubles as the failure message.
    /// </summary>
    static void See(string text) { Assert.True(Shows(text), text); }
    /// <summary>
    /// Commands go out before the frames, so they act for every frame counted.
    /// </summary>
    static void Do(int frames, params string[] commands) { Run(commands); Frames(frames); }

    // level 2 playing; the coordinator's first truck stands at the entry (its AI waits 5 s before driving)
    static GameObject Play() { Start(2); Do(3, "click Play"); return Find("RoadTruck(Clone)"); }

    // level 6: ToggleDriveable takes the truck, its one drivable
    static DriveRoadTruck Take() { Start(6); Do(3, "press ToggleDriveable"); return Get<DriveRoadTruck>("RoadTruck"); }

    // the physics engine's part: the truck placed on each waypoint of the AI's route, a frame each
    static void DriveAlong(GameObject truck, Vector3 destination)
    {
        // The route is computed once, from the AI's TrackPoint at call time; each waypoint gets
        // one teleport at yaw 90 and one frame.
        AIRoadTruck ai = truck.GetComponent<AIRoadTruck>();
        foreach (Vector3 wp in Get<NetworkScript>("TruckNetwork").FindPath(ai.TrackPoint.position, destination))
            Do(1, string.Format(CultureInfo.InvariantCulture, "move RoadTruck(Clone) {0} {1} {2} 90", wp.x, wp.y, wp.z));
    }

    [Fact]
    public void ByHand_Level6_ToggleTakesTheTruck_PedalSteerReverseDriveWheelsAndHud()
    {
        Start(6);
        Do(2);
        GameObject truck = Find("RoadTruck"), trailer = Find("Trailer(Clone)");
        // The trailer is hitched 9 m behind the truck along its own axis.
        Assert.True(truck.transform.TransformPoint(new Vector3(0, 0, -9)) == trailer.transform.position);
        Assert.Equal(new Vector3(0, 0, 3), trailer.rigidbody.centerOfMass);
        DriveRoadTruck d = truck.GetComponent<DriveRoadTruck>();
        Do(2, "axis Gas -1");
        // Input is ignored until the truck is taken.
        Assert.Equal(0f, d.controls.gas);            // not taken yet
        Assert.False(Shows("Box \"Status\""));
        Do(3, "press ToggleDriveable", "axis Steer 0.5");
        Assert.True(truck.GetComponent<GlobalInterface>().isControlled);
        Assert.False(Find("GlobalCamera").active);
        // The rear wheels get the full 30; the front get a 3.5th of it, about 8.57.
        Assert.Equal(30f, d.colliders.rearRightColl.motorTorque);
        Assert.Equal(30f / 3.5f, d.colliders.frontLeftColl.motorTorque, 4);
        Assert.Equal(12f, d.colliders.frontRightColl.steerAngle);
        Assert.Equal(12f, d.wheels.frontLeftWheel_steer.localEulerAngles.y, 3);
        See("Box \"Status\"");
        See("Label \" 30.00\"");
        See("Label \" 12.00\"");
        See("Label \"Forward\" (112");
        Do(1, "move RoadTruck 470 32 310 0 5");     // 5 m/s on 0.5 m wheels: 11.459 degrees a frame
        // 5 / 0.5 = 10 rad/s, about 573 degrees a second, so 11.459 a frame means frames of 0.02
        // s.
        Assert.Equal(11.459f, d.wheels.frontRightWheel_rot.localEulerAngles.x, 2);
        Do(3, "press ReverseToggle");
        See("Label \"Reverse\" (112");
        Assert.Equal(-30f, d.colliders.rearRightColl.motorTorque);   // full pedal, backwards
        Do(1, "move RoadTruck 470 32 300 0 -5");
        Assert.Equal(11.459f * 3, d.wheels.frontRightWheel_rot.localEulerAngles.x, 2);
        Do(3, "press ToggleDriveable");              // back to the free camera
        Assert.True(Find("GlobalCamera").active);
        Assert.False(Shows("Box \"Status\""));
        Do(2, "axis Gas 1");
        // Gas keeps its last value once control is handed back.
        Assert.Equal(-30f, d.controls.gas);          // no longer read
    }

    [Fact]
    public void ByHand_PedalScaleBrakeStopAndCamera()
    {
        DriveRoadTruck d = Take();
        GameObject truck = d.gameObject;
        // The pedal runs as gas = 15 × (1 − axis): −1 gives 30, 0 gives 15, 1 gives 0.
        Assert.Equal(15f, d.controls.gas);           // the pedal axis at rest: half throttle
        Do(1, "axis Gas 1", "axis Steer -1");
        Assert.Equal(0f, d.controls.gas);
        Assert.Equal(0f, d.colliders.rearLeftColl.motorTorque);      // pedal let go: no torque left on
        // Steer −1 turns the visual wheel to 336, that is −24 degrees.
        Assert.Equal(336f, d.wheels.frontRightWheel_steer.localEulerAngles.y, 3);
        // With no gas, a speed of 0.04 is zeroed; 2 m/s is left alone.
        Do(1, "move RoadTruck 470 32 300 0 0.04");   // no gas and slow: stopped
        Assert.Equal(Vector3.zero, truck.rigidbody.velocity);
        Do(1, "move RoadTruck 470 32 300 0 2");
        Assert.Equal(2f, truck.rigidbody.velocity.z);

        Do(10, "hold Brake");
        // Ten frames of Brake build 8; the brake is capped at 100 and cleared on release.
        Assert.Equal(8f, d.colliders.rearLeftColl.brakeTorque, 3);
        d.controls.brake = 99.5f;
        Do(2);
        Assert.Equal(100f, d.controls.brake);
        Do(2, "release Brake");
        Assert.Equal(0f, d.controls.brake);

        Do(3, "press Fire3");
        // Fire3 toggles between the far and near camera positions.
        Assert.True(new Vector3(0, 11, -35) == d.Cam_Main.transform.localPosition);
        Do(3, "press Fire3");
        Assert.True(new Vector3(0, 4, -12) == d.Cam_Main.transform.localPosition);
    }

    [Fact]
    public void ByHand_HudViewButtonsTurnTheCamera()
    {
        Transform cam = Take().Cam_Main.transform;
        Do(2, "click [FL]");
        Assert.Equal(315f, cam.localEulerAngles.y, 2);
        Do(2, "click Down");
        Assert.Equal(0.25f, cam.localEulerAngles.x, 2);
        Do(2, "click Back");
        Assert.Equal(179.9f, cam.localEulerAngles.y, 2);
    }

    [Fact]
    public void AI_WaitSpot_Parks_WaitsForContainer_ThenExits()
    {
        GameObject truck = Play();
        AIRoadTruck ai = truck.GetComponent<AIRoadTruck>();
        GlobalInterface gi = truck.GetComponent<GlobalInterface>();
        DriveRoadTruck d = ai.DriveScript;
        // At 0.02 s a frame, three frames from Play plus 240 is still inside the AI's 5 s wait;
        // ten more pass it.
        Do(240);
        Assert.Equal(0f, d.controls.gas);
        Do(10);
        Assert.Equal("Move To Parking Wait Spot", gi.ObjectText);
        Assert.True(d.controls.gas > 0);

        DriveAlong(truck, ai.WaitToParkArea);
        Assert.Equal("Moving To Parking Spot", gi.ObjectText);
        Assert.Equal(0f, d.controls.steer, 2);       // its route leads ahead, from the wait spot's entry
        DriveAlong(truck, ai.ParkingSpot);
        Do(5);
        Assert.Equal("Wait for Container", gi.ObjectText);
        Assert.Equal(0f, d.controls.gas);
        Assert.True(d.controls.brake > 0);

        ai.OkToGo = true;
        // The truck leaves between 140 and 160 frames after OkToGo, about 3 s.
        Do(140);
        Assert.Equal("Wait for Container", gi.ObjectText);
        Do(20);
        Assert.Equal("MoveToExit", gi.ObjectText);
        Assert.True(d.controls.gas > 0);
        Assert.Equal(-10.84f, d.controls.steer, 1);  // toward the bend ahead, from the parking spot's entry
        DriveAlong(truck, ai.ExitPoint);
        Do(2);
        // At the exit the AI cuts gas and brakes.
        Assert.Equal(0f, d.controls.gas);
        Assert.True(d.controls.brake > 0);
    }

    [Fact]
    public void AI_WaitsUntilAllowedToPark_StopsOnNullRoute()
    {
        GameObject truck = Play();
        AIRoadTruck ai = truck.GetComponent<AIRoadTruck>();
        GlobalInterface gi = truck.GetComponent<GlobalInterface>();
        // With parking refused, the truck stops at the wait spot until OkToPark is set again.
        ai.OkToPark = false;
        Do(252);
        DriveAlong(truck, ai.WaitToParkArea);
        Do(50);
        Assert.Equal("Waiting for ParkingSpot", gi.ObjectText);
        Assert.Equal(0f, ai.DriveScript.controls.gas);
        ai.OkToPark = true;
        Do(1);
        Assert.Equal("Moving To Parking Spot", gi.ObjectText);

        truck = Play();
        // Without nodes the route comes back null; the AI prints an error and gives no gas.
        Get<NetworkScript>("TruckNetwork").Nodes = null;
        Do(260);
        Assert.True(Printed("Error Null Route"));
        Assert.Equal(0f, truck.GetComponent<DriveRoadTruck>().controls.gas);
    }

    [Fact]
    public void AI_MoveToPoint_StopsForObstacleSpeedEnd_ElseGasesAndSteers()
    {
        GameObject truck = Play();                   // at (385, 32, 380) heading +x
        AIRoadTruck ai = truck.GetComponent<AIRoadTruck>();
        DriveRoadTruck d = ai.DriveScript;
        // A point 20 m ahead and 10 degrees to the right of the truck's +x heading.
        Vector3 right10 = new Vector3(385 + 20 * Mathf.Cos(10 * Mathf.Deg2Rad), 32, 380 - 20 * Mathf.Sin(10 * Mathf.Deg2Rad));
        ai.MoveToPointDirect(right10, false);
        ai.MoveToPointDirect(right10, false);
        // Two calls add 0.06 each, 3 a second at 0.02 s a frame.
        Assert.Equal(0.12f, d.controls.gas, 4);      // 3 a second, built up
        Assert.Equal(0f, d.controls.brake);
        Assert.Equal(8f, d.controls.steer, 2);       // 0.8 a degree, to the right
        // A point behind and to the left asks for far more than 24, so the steer is capped at −24.
        Assert.Equal(-24f, ai.SteerControl(new Vector3(370, 32, 390), 1));

        truck.rigidbody.velocity = new Vector3(8, 0, 0);   // over the speed limit
        ai.MoveToPointDirect(right10, false);
        Assert.Equal(0f, d.controls.gas);
        // At 8 m/s the AI drops gas and brakes 0.8.
        Assert.Equal(0.8f, d.controls.brake, 3);
        truck.rigidbody.velocity = new Vector3(5, 0, 0);   // 20 m at 5 m/s: under 2 s to go
        ai.MoveToPointDirect(right10, false);
        Assert.Equal(0.06f, d.controls.gas, 4);
        // The end-of-route flag brakes instead of gassing.
        ai.MoveToPointDirect(right10, true);
        Assert.Equal(0f, d.controls.gas);
        Assert.True(d.controls.brake > 0);

        // The stacker stands 8 m ahead, inside the bubble, so gas and steer are zeroed even with
        // GasLevel 5.
        Do(2, "move ReachStacker 393 32 381 0");     // in the safety bubble ahead
        ai.GasLevel = 5;
        truck.rigidbody.velocity = Vector3.zero;
        ai.MoveToPointDirect(right10, false);
        Assert.True(Printed("Avoiding Collision"));
        Assert.Equal(0f, d.controls.gas);
        Assert.Equal(0f, d.controls.steer);
    }
}

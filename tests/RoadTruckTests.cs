using System.Globalization;
using UnityEngine;
using Xunit;
using static Game;

// Level 2's road truck: driven by hand with its HUD and trailer (job 14), and by its AI (job 15).
public class RoadTruckTests
{
    static void See(string text) { Assert.True(Shows(text), text); }
    static void Do(int frames, params string[] commands) { Run(commands); Frames(frames); }

    // level 2 playing; the coordinator's first truck stands at the entry (its AI waits 5 s before driving)
    static GameObject Play() { Start(2); Do(3, "click Play"); return Find("RoadTruck(Clone)"); }

    static DriveRoadTruck TakeControl(GameObject truck)
    {
        GlobalInterface gi = truck.GetComponent<GlobalInterface>();
        gi.isControlled = gi.isCameraActive = true;
        return truck.GetComponent<DriveRoadTruck>();
    }

    // the physics engine's part: the truck placed on each waypoint of the AI's route, a frame each
    static void DriveAlong(GameObject truck, Vector3 destination)
    {
        AIRoadTruck ai = truck.GetComponent<AIRoadTruck>();
        foreach (Vector3 wp in Get<NetworkScript>("TruckNetwork").FindPath(ai.TrackPoint.position, destination))
            Do(1, string.Format(CultureInfo.InvariantCulture, "move RoadTruck(Clone) {0} {1} {2} 90", wp.x, wp.y, wp.z));
    }

    [Fact]
    public void ByHand_PedalAndSteer_DriveTheWheels_AndTheHud()
    {
        DriveRoadTruck d = TakeControl(Play());
        Do(2, "axis Gas -1", "axis Steer 0.5");
        Assert.Equal(30f, d.colliders.rearRightColl.motorTorque);
        Assert.Equal(30f / 3.5f, d.colliders.frontLeftColl.motorTorque, 4);
        Assert.Equal(12f, d.colliders.frontRightColl.steerAngle);
        Assert.Equal(12f, d.wheels.frontLeftWheel_steer.localEulerAngles.y, 3);
        See("Box \"Status\"");
        See("Label \" 30.00\"");
        See("Label \" 12.00\"");
    }

    [Fact]
    public void ByHand_PedalScaleBrakeReverseStopAndCamera()
    {
        GameObject truck = Play();
        DriveRoadTruck d = TakeControl(truck);
        Do(1);
        Assert.Equal(15f, d.controls.gas);           // the pedal axis at rest: half throttle
        Do(1, "axis Gas 1", "axis Steer -1");
        Assert.Equal(0f, d.controls.gas);
        Assert.Equal(336f, d.wheels.frontRightWheel_steer.localEulerAngles.y, 3);
        truck.rigidbody.velocity = new Vector3(0, 0, 0.04f);
        Do(1);                                       // no gas and slow: stopped
        Assert.Equal(Vector3.zero, truck.rigidbody.velocity);
        truck.rigidbody.velocity = new Vector3(0, 0, 2);
        Do(1);
        Assert.Equal(2f, truck.rigidbody.velocity.z);

        Do(10, "hold Brake");
        Assert.Equal(8f, d.colliders.rearLeftColl.brakeTorque, 3);
        d.controls.brake = 99.5f;
        Do(2);
        Assert.Equal(100f, d.controls.brake);
        Do(2, "release Brake");
        Assert.Equal(0f, d.controls.brake);

        See("Label \"Forward\" (112");
        Do(3, "press ReverseToggle");
        See("Label \"Reverse\" (112");

        Do(3, "press Fire3");
        Assert.True(new Vector3(0, 11, -35) == d.Cam_Main.transform.localPosition);
        Do(3, "press Fire3");
        Assert.True(new Vector3(0, 4, -12) == d.Cam_Main.transform.localPosition);

        truck.GetComponent<GlobalInterface>().isControlled = false;
        Do(2, "axis Gas -1");
        Assert.Equal(0f, d.controls.gas);
    }

    [Fact]
    public void ByHand_HudViewButtonsTurnTheCamera_HiddenWithoutIt()
    {
        GameObject truck = Play();
        Assert.False(Shows("Box \"Status\""));
        Transform cam = TakeControl(truck).Cam_Main.transform;
        Do(2);
        See("Button \"[FL]\" (560,");  // the stacker draws its [FL] first
        Do(2, "click [FL] 2");
        Assert.Equal(315f, cam.localEulerAngles.y, 2);
        Do(2, "click Down 2");
        Assert.Equal(0.25f, cam.localEulerAngles.x, 2);
        Do(2, "click Back 2");
        Assert.Equal(179.9f, cam.localEulerAngles.y, 2);
    }

    [Fact]
    public void Trailer_HitchedBehind_TurnsWheelsWithRpm()
    {
        GameObject truck = Play();
        GameObject trailer = Find("Trailer(Clone)");
        Assert.True(truck.transform.TransformPoint(new Vector3(0, 0, -9)) == trailer.transform.position);
        Assert.Equal(new Vector3(0, 0, 3), trailer.rigidbody.centerOfMass);
        TrailerScript ts = trailer.GetComponent<TrailerScript>();
        ts.leftWheelColl.rpm = 100;
        ts.rightWheelColl.rpm = 50;
        Do(1);
        Assert.Equal(12f, ts.frontWheels.localEulerAngles.x, 2);
        Assert.Equal(6f, ts.rearWheels.localEulerAngles.x, 2);
    }

    [Fact]
    public void AI_WaitSpot_Parks_WaitsForContainer_ThenExits()
    {
        GameObject truck = Play();
        AIRoadTruck ai = truck.GetComponent<AIRoadTruck>();
        GlobalInterface gi = truck.GetComponent<GlobalInterface>();
        DriveRoadTruck d = ai.DriveScript;
        Do(240);
        Assert.Equal(0f, d.controls.gas);
        Do(10);
        Assert.Equal("Move To Parking Wait Spot", gi.ObjectText);
        Assert.True(d.controls.gas > 0);

        DriveAlong(truck, ai.WaitToParkArea);
        Assert.Equal("Moving To Parking Spot", gi.ObjectText);
        DriveAlong(truck, ai.ParkingSpot);
        Do(5);
        Assert.Equal("Wait for Container", gi.ObjectText);
        Assert.Equal(0f, d.controls.gas);
        Assert.True(d.controls.brake > 0);

        ai.OkToGo = true;
        Do(140);
        Assert.Equal("Wait for Container", gi.ObjectText);
        Do(20);
        Assert.Equal("MoveToExit", gi.ObjectText);
        Assert.True(d.controls.gas > 0);
        DriveAlong(truck, ai.ExitPoint);
        Do(2);
        Assert.Equal(0f, d.controls.gas);
        Assert.True(d.controls.brake > 0);
    }

    [Fact]
    public void AI_WaitsUntilAllowedToPark_StopsOnNullRoute()
    {
        GameObject truck = Play();
        AIRoadTruck ai = truck.GetComponent<AIRoadTruck>();
        GlobalInterface gi = truck.GetComponent<GlobalInterface>();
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
        Vector3 right10 = new Vector3(385 + 20 * Mathf.Cos(10 * Mathf.Deg2Rad), 32, 380 - 20 * Mathf.Sin(10 * Mathf.Deg2Rad));
        ai.MoveToPointDirect(right10, false);
        ai.MoveToPointDirect(right10, false);
        Assert.Equal(0.12f, d.controls.gas, 4);      // 3 a second, built up
        Assert.Equal(0f, d.controls.brake);
        Assert.Equal(8f, d.controls.steer, 2);       // 0.8 a degree, to the right
        Assert.Equal(-24f, ai.SteerControl(new Vector3(370, 32, 390), 1));

        truck.rigidbody.velocity = new Vector3(8, 0, 0);   // over the speed limit
        ai.MoveToPointDirect(right10, false);
        Assert.Equal(0f, d.controls.gas);
        Assert.Equal(0.8f, d.controls.brake, 3);
        truck.rigidbody.velocity = new Vector3(5, 0, 0);   // 20 m at 5 m/s: under 2 s to go
        ai.MoveToPointDirect(right10, false);
        Assert.Equal(0.06f, d.controls.gas, 4);
        ai.MoveToPointDirect(right10, true);
        Assert.Equal(0f, d.controls.gas);
        Assert.True(d.controls.brake > 0);

        Do(2, "move ReachStacker 393 32 381 0");     // in the safety bubble ahead
        ai.GasLevel = 5;
        truck.rigidbody.velocity = Vector3.zero;
        ai.MoveToPointDirect(right10, false);
        Assert.True(Printed("Avoiding Collision"));
        Assert.Equal(0f, d.controls.gas);
        Assert.Equal(0f, d.controls.steer);
    }
}

/*
 * Tests the tractor AI's route following and braking, DriveVehicle's clamps, wheel spin on the
 * chassis and trailer, and container collision logging. It also covers the HUD border, the
 * automove tug and GlobalVehiclesScript's crane and vehicle lists. Tractor starts level 5 and
 * stores the tractor, its DriveVehicle and AI_Vehicle in statics, with the straddle network path
 * from (180,32,470) to (262,32,508). Route tests Place the tractor at route points and step frames
 * to read the controls.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;

// Jobs 16 (tractor AI) and 22 (wheels, knock, bad-collision log, border, automove, GlobalVehiclesScript).
public class VehicleTests
{
    static GameObject T; static DriveVehicle D; static AI_Vehicle AI; static Vector3[] Route;

    static void Tractor()
    {
        Game.Start(5);
        F(2);
        T = Game.Find("Tractor(Clone)");
        D = T.GetComponent<DriveVehicle>();
        AI = T.GetComponent<AI_Vehicle>();
        // The path is turned from a UnityScript Array into Vector3s so the route the AI is
        // expected to drive can be compared with it.
        var r = Game.Get<NetworkScript>("StraddleNetwork").FindPath(V(180, 32, 470), V(262, 32, 508));
        Route = Enumerable.Range(0, r.length).Select(i => (Vector3)r[i]).ToArray();
    }

    static void F(int n) { Game.Frames(n); }
    static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }
    static void Place(Vector3 p, float yaw) { T.transform.position = p; T.transform.rotation = Quaternion.Euler(0, yaw, 0); }

    [Fact]
    public void TractorAI_FollowsTheStraddleNetworkToItsGoal()
    {
        Tractor();
        True(AI.Working && Game.Printed("Found Route, length: " + Route.Length));
        // facing +z from (180,470): the first point (188,500) lies ahead right of the rear axle (180,468)
        Equal(0.8f * Mathf.Atan2(8, 32) * Mathf.Rad2Deg, D.controls.steer, 2);
        float torque = D.colliders.rearLeftColl.motorTorque;  // FixedUpdate runs before the AI's coroutine
        True(torque > 0 && torque == Globals.g_Throttle);
        // The front wheels get the rear torque divided by 3.5.
        Equal(torque / 3.5f, D.colliders.frontRightColl.motorTorque, 4);
        for (int i = 0; i < Route.Length - 1; i++)
        {
            Vector3 a = Route[i], b = Route[i + 1];
            // The segment's heading plus 10 degrees, so the tractor faces 10 degrees right of the
            // next point.
            float yaw = Mathf.Atan2(b.x - a.x, b.z - a.z) * Mathf.Rad2Deg + 10;
            // The point 1 m before a, plus 2 m forward, is where the pivot goes so that the rear
            // axle, 2 m behind it, sits 1 m short of point i.
            Place(a + (a - b).normalized + 2 * (Quaternion.Euler(0, yaw, 0) * Vector3.forward), yaw);
            F(1);  // rear axle just before point i: steers for i + 1, 10 degrees left
            // A 10 degree error times 0.8 gives -8.
            Equal(-8f, D.controls.steer, 1);
        }
        float gas = D.controls.gas;
        Place(Route[Route.Length - 1], 90);
        F(2);
        False(AI.Working);  // there: each new trip ends where it starts
        // The gas is left as it was once the AI stops working.
        Equal(gas, D.controls.gas);
        // A new trip planned from the goal is a single-point route.
        True(Game.Printed("Found Route, length: 1"));
    }

    [Fact]
    public void TractorAI_BrakesOverTheSpeedLimitAndBeforeTheEnd_DriveVehicleClamps()
    {
        Tractor();
        Game.Run("move Tractor(Clone) 180 32 470 0 6");  // over 5 m/s
        F(2);
        Equal(0f, D.controls.gas);
        Equal(0.4f, D.controls.brake, 3);  // 20/s, reset each frame
        Game.Run("move Tractor(Clone) 180 32 470 0 3");
        F(2);
        // Back under the limit, the gas rises again and the brake is cleared.
        Equal(0.02f, D.controls.gas, 3);
        Equal(0f, D.controls.brake);
        // Stepping through every point but the last brings the route index to its end.
        for (int i = 0; i < Route.Length - 1; i++) { Place(Route[i], 90); F(1); }
        Vector3 end = Route[Route.Length - 1];
        Game.Run(System.FormattableString.Invariant($"move Tractor(Clone) {end.x - 4} 32 {end.z} 90 3"));  // 4 m at 3 m/s: under 2 s to the end
        F(1);
        True(D.controls.gas == 0 && D.controls.brake > 0);
        D.SetSteer(-30);
        D.SetGas(40);
        // Steer is clamped to ±24 and gas to 30.
        True(D.controls.steer == -24 && D.controls.gas == 30);
        for (int i = 0; i < 100; i++) D.Brake();
        // Repeated Brake calls build up to the 30 cap.
        Equal(30f, D.controls.brake);
    }

    [Fact]
    public void Wheels_ChassisRollsWithItsForwardSpeed_TrailerWithWheelRpm()
    {
        Game.Start(5);
        F(1);
        var cs = Game.Get<ChassisScript>("Chassis(Clone)");
        Equal(V(0, -0.3f, -0.5f), cs.rigidbody.centerOfMass);
        Game.Run("move Chassis(Clone) 180 32 440 0 5");
        F(1);  // 180 / (pi * 0.5 m) * 5 m/s * 0.02 s
        Equal(11.459f, cs.frontleftWheel.localEulerAngles.x, 2);
        cs.transform.rotation = Quaternion.Euler(0, 90, 0);
        F(1);  // sideways: no roll
        Equal(11.459f, cs.frontrightWheel.localEulerAngles.x, 2);
        Game.Run("move Chassis(Clone) 180 32 440 90 -5");  // backwards
        F(1);
        // Reversing at 5 m/s turns the wheels back by the same 11.459 degrees, to 0.
        Equal(0f, cs.rearleftWheel.localEulerAngles.x, 2);

        Game.Start(2);
        Game.Run("click Play");
        F(3);
        var ts = Game.Get<TrailerScript>("Trailer(Clone)");
        Equal(V(0, 0, 3), ts.rigidbody.centerOfMass);
        Game.Run("move Trailer(Clone) 376 32 380 90 -2");
        F(1);  // 6 * 0.02 s * rpm: 2 m/s on 0.5 m wheels
        Equal(360 - 4.584f, ts.frontWheels.localEulerAngles.x, 2);
        Equal(360 - 4.584f, ts.rearWheels.localEulerAngles.x, 2);
    }

    [Fact]
    public void CarriedContainer_LogsWhatItHits_KnockNotedOnlyAfterTheFirstSecond()
    {
        Game.Start(2);
        Game.Run("click Play");
        F(1);  // the truck comes
        var box = Game.Find("Container(Clone)");
        var knock = box.GetComponent<ContainerScript>();
        Game.Run("move Container(Clone) 458.8 32 320 0", "move RoadTruck(Clone) 458.8 32 318 0");
        F(3);
        Equal(0f, knock.lastTimePlayed);  // a knock in the first second is not noted
        // The truck is moved clear before the reach stacker's spreader picks up the container.
        Game.Run("move RoadTruck(Clone) 470 32 300 0", "press Pickup");  // the reach stacker's spreader on it
        F(2);
        NotNull(box.GetComponent<CarriedContainerBehavior>());
        // Fifty 0.02 s frames pass the first second, after which knocks are noted.
        F(50);
        Game.Run("move RoadTruck(Clone) 458.8 32 318 0");
        F(1);
        True(Game.Printed("BadCollision withRoadTruck(Clone)") && Game.Printed("Container(Clone) hit RoadTruck(Clone)"));
        // The noted knock time is the current time since level load.
        Equal(Time.timeSinceLevelLoad, knock.lastTimePlayed, 3);
    }

    [Fact]
    public void Border_FramesTheBottomLeft_AutomoveTugSailsItsHeading()
    {
        Game.Start(2);
        F(1);
        // On a 1024 by 768 screen this is x 10, y 614, 256 wide and 77 high.
        True(Game.Shows("Texture \"\" (10,614,256,77)"));  // 1%, 80%, a quarter wide, a tenth high
        Game.Start(5);
        var tug = Game.Find("Tug").transform;
        tug.rotation = Quaternion.Euler(0, 90, 0);
        F(5);
        // Five 0.02 s frames at 2 m/s move the tug 0.2 m along +x, its heading of 90.
        True((tug.position - V(20.2f, 28, 300)).magnitude < 0.001f);  // 2 m/s ahead
    }

    [Fact]
    public void GlobalVehicles_NextCraneIsTheNearestMoreThan10mAhead_VehiclesByIdentity()
    {
        Game.Start(3);
        var gv = Game.Get<GlobalVehiclesScript>("GlobalVehicles");
        float[] z = { 500, 430, 470 };
        GameObject[] cranes = z.Select(v => new GameObject("C" + v)).ToArray();
        for (int i = 0; i < 3; i++) { cranes[i].transform.position = V(112, 32, z[i]); gv.addCrane(cranes[i].transform); }
        // Direction 1 looks toward +z; 430 is only 5 m ahead, so 470 is next.
        Same(cranes[2], gv.GetNextCrane(V(121, 32, 425), 1));  // 430 is within 10 m
        // 470 is within 10 m of 465, so 500 comes next.
        Same(cranes[0], gv.GetNextCrane(V(121, 32, 465), 1));
        // 500 is exactly 10 m ahead, not more, and nothing lies beyond it.
        Null(gv.GetNextCrane(V(121, 32, 490), 1));
        var truck = new GameObject("Truck");
        gv.addVehicle(truck.transform);
        // Vehicles are matched by identity, so a new object with the same name is not one.
        True(gv.IsVehicle(truck) && !gv.IsVehicle(new GameObject("Truck")));
        gv.Init();
        // After Init the built-in cranes keep their order of addition, 500, 430, 470, unsorted by
        // z.
        Equal(cranes, gv.BuiltinCranes);
    }
}

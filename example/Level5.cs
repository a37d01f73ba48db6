using UnityEngine;
using static Build;
using static Level3;

// Level 5, the port simulation (not on the menu): SimInit makes two AI cranes, Ship1, straddles, a reach
// stacker, a tractor, a chassis and the yard containers from Data/Level5.txt; LoadCoordinator sends the
// straddles to fetch yard containers for the cranes, which load the containers under their lanes onto Ship1.
public static class Level5
{
    // port tractor: DriveVehicle driven by AI_Vehicle over the StraddleNetwork
    static GameObject Tractor()
    {
        GameObject t = Obj("Tractor", Vector3.zero);
        Box(t, V(0, 1.5f, 0), V(2.5f, 3, 6), false);
        Add<Rigidbody>(t);
        Add<GlobalInterface>(t);
        DriveVehicle drive = Add<DriveVehicle>(t);
        AI_Vehicle ai = Add<AI_Vehicle>(t);
        WheelCollider[] wc = new WheelCollider[4];
        for (int i = 0; i < 4; i++) wc[i] = Add<WheelCollider>(Kid("Wheel" + (i + 1), t, V(i % 2 == 0 ? 1.1f : -1.1f, 0.5f, i < 2 ? 2 : -2)));
        drive.colliders.frontRightColl = wc[0]; drive.colliders.frontLeftColl = wc[1];
        drive.colliders.rearRightColl = wc[2]; drive.colliders.rearLeftColl = wc[3];
        drive.wheels.frontRightWheel_steer = wc[0].transform;
        drive.wheels.frontRightWheel_rot = Kid("Rim1", wc[0].gameObject, Vector3.zero).transform;
        drive.wheels.frontLeftWheel_steer = wc[1].transform;
        drive.wheels.frontLeftWheel_rot = Kid("Rim2", wc[1].gameObject, Vector3.zero).transform;
        drive.wheels.rear = Kid("RearAxle", t, V(0, 0.5f, -2)).transform;
        ai.TrackPoint = Kid("TrackPoint", t, V(0, 0, -2)).transform;
        return Template(t);
    }

    static GameObject Chassis()
    {
        GameObject c = Obj("Chassis", Vector3.zero);
        Box(c, V(0, 1, 0), V(2.5f, 1.5f, 12.5f), false);
        Add<Rigidbody>(c);
        ChassisScript cs = Add<ChassisScript>(c);
        Transform[] w = new Transform[4];
        for (int i = 0; i < 4; i++) w[i] = Kid("Wheel" + (i + 1), c, V(i % 2 == 0 ? 1.1f : -1.1f, 0.5f, i < 2 ? 5 : -5)).transform;
        cs.frontrightWheel = w[0]; cs.frontleftWheel = w[1]; cs.rearrightWheel = w[2]; cs.rearleftWheel = w[3];
        cs.eitherCollider = Add<WheelCollider>(w[0].gameObject);
        return Template(c);
    }

    public static void Build()
    {
        Add<GlobalVehiclesScript>(Obj("GlobalVehicles", Vector3.zero));
        Transform[] conts = Containers(3);
        GlobalCameraControl gcc = Level2.CameraControl().GetComponent<GlobalCameraControl>();
        Add<MainCameraMovement>(gcc.GlobalCamera);

        // roads: a lane past the cranes (x 150), one along the yard blocks (x 188), a spur east (the tractor's goal)
        Vector3[] nodes = { V(150, 32, 420), V(150, 32, 500), V(150, 32, 580), V(188, 32, 420), V(188, 32, 500),
                            V(188, 32, 560), V(188, 32, 620), V(188, 32, 690), V(188, 32, 740), V(262, 32, 508) };
        Network("StraddleNetwork", nodes, new[] { 0, 1, 1, 2, 0, 3, 1, 4, 2, 5, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 4, 9 });
        Level2.TruckNetwork();
        Obj("StraddleTarget", V(580, 32, 610));
        Obj("CraneEntry", V(150, 32, 460));
        // the straddles' way from CraneEntry into the crane lanes (before CraneB's drop point) and out past the cranes
        Vector3[] route = { V(144, 32, 461), V(134, 32, 463), V(126, 32, 465), V(121, 32, 467), V(121, 32, 469), V(121, 32, 540) };
        for (int i = 0; i < route.Length; i++) Obj("P" + (i + 1), route[i]);

        GameObject crane = Crane("Crane", Vector3.zero);
        Add<AI_Crane>(crane);
        Template(crane);
        GameObject straddle = Straddle();
        Add<GUIScript>(straddle).StraddleCarrier = straddle;
        Box(straddle.transform.Find("Implement").gameObject, Vector3.zero, V(2, 0.4f, 10), false); // touches Container2Script's sensor
        Template(straddle);

        // containers the straddles have already brought under the cranes' first two lanes
        float[] craneZ = { 496.3f, 470.3f };
        for (int i = 0; i < 4; i++) Container("Container_Lane" + (i + 1), V(i % 2 == 0 ? 121.2f : 115f, 32, craneZ[i / 2]));

        SimInit init = Sim("Level5.txt", conts, gcc.gameObject);
        GameObject sim = init.gameObject;
        init.craneTemplate = crane.transform;
        init.straddleTemplate = straddle.transform;
        init.reachStackerTemplate = Template(Level2.ReachStacker("ReachStacker", Vector3.zero)).transform;
        init.tractorTemplate = Tractor().transform;
        init.chassisTemplate = Chassis().transform;
        Add<LoadCoordinator>(sim);
        Manager manager = Add<Manager>(sim);
        manager.RoadTruckTemplate = new[] { Level2.RoadTruckTemplate().transform };
        manager.SecurityTruckTemplate = new Transform[0];
        manager.RoadTruckInterarrival = 60;
        manager.MaxRoadTrucks = 2;

        // a 4 x 4 grid of road points over the yard
        GameObject grid = Obj("Grid", Vector3.zero);
        GridScript gs = Add<GridScript>(grid);
        gs.gridpoints = new Transform[16];
        float[] gx = { 150, 188, 262, 340 }, gz = { 420, 500, 580, 660 };
        for (int i = 0; i < 16; i++) gs.gridpoints[i] = Obj("GridPoint" + i, V(gx[i % 4], 32, gz[i / 4]), grid.transform).transform;

        // six more yard containers in block 7
        GenContainersForYard gen = Add<GenContainersForYard>(Obj("YardGenerator", Vector3.zero));
        gen.liveContPreFab1 = gen.contPreFab1 = conts[0];
        gen.liveContPreFab2 = gen.contPreFab2 = conts[1];
        gen.liveContPreFab3 = gen.contPreFab3 = conts[2];
        gen.liveContPreFab4 = gen.contPreFab4 = conts[0];
        gen.liveContPreFab5 = gen.contPreFab5 = conts[1];
        gen.liveGo = Obj("LiveYardContainers", Vector3.zero);
        gen.deadGo = Obj("DeadYardContainers", Vector3.zero);
        gen.numLiveContainers = new[] { 0, 0, 0, 0, 0, 0, 6 };
        gen.numContainers = new int[0];

        // a loose container a straddle's Implement can pick up by touch, and a tug passing in the harbour
        GameObject loose = Container("ContainerLoose", V(300, 32, 440));
        GameObject sensor = Kid("PickupSensor", loose, V(0, 2.6f, 0));
        Box(sensor, Vector3.zero, V(2.4f, 0.5f, 12), true);
        Add<Container2Script>(sensor);
        Add<automove>(Obj("Tug", V(20, 28, 300)));
    }
}

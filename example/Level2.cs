/*
 * Builds the reach-stacker scene from helpers that place children at local offsets. Build creates
 * the camera control, truck network, reach stacker, truck and container templates, start and
 * minimap cameras, and then a Sim object. Sim holds Globals, SimInit, two pause menus and the
 * arcade coordinator, each wired to objects made earlier. Because of that wiring, every referenced
 * object must exist before the Sim components are filled. ReachStacker and RoadTruck return
 * objects whose drive scripts already hold their wheels, booms, clamps and cameras.
 */
using UnityEngine;
using static Build;

// Level 2: the reach-stacker game. Move the target container of block 10 onto the road truck in 360 s.
// Its builders of the reach stacker, road truck, truck network and camera control are reused by levels 5 and 6.
public static class Level2
{
    public static GameObject Kid(string name, GameObject parent, float x, float y, float z)
    {
        // The child starts at the world origin under its parent. localPosition is then measured in
        // the parent's space, so the offset turns with a rotated parent.
        GameObject go = Obj(name, Vector3.zero, parent.transform);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static GameObject Cam(string name, GameObject parent, float x, float y, float z)
    {
        // Without a parent the coordinates are a world position; with one they are a local offset.
        GameObject go = parent == null ? Obj(name, new Vector3(x, y, z)) : Kid(name, parent, x, y, z);
        Add<Camera>(go);
        // Every camera made here gets the sepia effect.
        Add<SepiaToneEffect>(go);
        return go;
    }

    static WheelCollider Wheel(string name, GameObject parent, float x, float y, float z)
    {
        return Add<WheelCollider>(Kid(name, parent, x, y, z));
    }

    public static void Build()
    {
        GameObject camControl = CameraControl();
        TruckNetwork();
        GameObject rs = ReachStacker("ReachStacker", new Vector3(470, 32, 320));
        // The rotation is set after the children are built, so wheels, boom and cameras turn with
        // the body.
        rs.transform.rotation = Quaternion.Euler(0, 270, 0);
        // The drive script is fetched to reach the two cameras ReachStacker made for the
        // coordinator.
        DriveReachStacker drive = rs.GetComponent<DriveReachStacker>();
        GameObject truck = RoadTruckTemplate();
        GameObject container = ContainerTemplate("Container");
        GameObject startCam = Cam("StartCam", null, 470, 60, 230);
        GameObject miniCam = Cam("MiniMapCam", null, 450, 250, 320);
        // Pitch 90 points the minimap camera, 250 units up, straight down.
        miniCam.transform.rotation = Quaternion.Euler(90, 0, 0);
        Add<MiniMap>(Obj("MiniMap", Vector3.zero)).MiniMapCam = miniCam.camera;
        Art(Add<Border>(Obj("Border", Vector3.zero)));

        GameObject sim = Obj("Sim", Vector3.zero);
        Add<Globals>(sim);
        SimInit init = Add<SimInit>(sim);
        init.myFile = Text("Level2.txt");
        // The level uses a single container template.
        init.contTemplate = new Transform[] { container.transform };
        init.globCamControlGO = camControl;
        PauseMenu pause = Art(Add<PauseMenu>(sim));
        pause.myFile = Text("Instructions.txt");
        pause.StartCam = startCam.transform;
        pause.minimap = true;
        PauseMenu2 pause2 = Art(Add<PauseMenu2>(sim));
        // Both menus share the same instructions text. The second one starts disabled.
        pause2.myFile = pause.myFile;
        pause2.StartCam = startCam.transform;
        pause2.minimap = true;
        pause2.enabled = false;
        ReachStackerArcadeCoordinator game = Art(Add<ReachStackerArcadeCoordinator>(sim));
        game.ReachStacker = rs;
        game.RoadTruckTemplate = new Transform[] { truck.transform };
        game.reachCamera = drive.Cam_Main.camera;
        game.miniCamera = miniCam.camera;
        // The order of this list is main view, implement view, minimap, start view, global camera.
        game.Cameras = new Transform[] { drive.Cam_Main.transform, drive.Cam_Implement.transform, miniCam.transform,
            startCam.transform, camControl.GetComponent<GlobalCameraControl>().GlobalCamera.transform };
    }

    // A yard container: layer 9, a box 2.44 x 2.6 x 12.2 standing on its origin.
    public static GameObject ContainerTemplate(string name)
    {
        GameObject c = Obj(name, Vector3.zero);
        c.layer = 9;
        // A center of 1.3, half the height of 2.6, puts the bottom of the box at the object's
        // origin.
        Box(c, new Vector3(0, 1.3f, 0), new Vector3(2.44f, 2.6f, 12.2f), false);
        Add<Rigidbody>(c);
        Add<AudioSource>(c);
        Art(Add<ContainerScript>(c));
        // Template is called after every component is added, so the template carries all of them.
        return Template(c);
    }

    // The global camera and its switcher between drivable vehicles (SimInit fills Drivables).
    public static GameObject CameraControl()
    {
        GameObject go = Obj("GlobalCameraControl", Vector3.zero);
        // The global camera sits at (470, 120, 200) in world space.
        Add<GlobalCameraControl>(go).GlobalCamera = Cam("GlobalCamera", null, 470, 120, 200);
        return go;
    }

    // The road network the trucks route on: entry 385,380 -> wait 425,380 -> park 480,380 -> exit 655,430.
    public static GameObject TruckNetwork()
    {
        GameObject net = Obj("TruckNetwork", Vector3.zero);
        Add<NetworkScript>(net);
        Add<CustomSplineController>(net);
        Vector3[] at = { new Vector3(385, 32, 380), new Vector3(425, 32, 380), new Vector3(480, 32, 380),
            new Vector3(560, 32, 400), new Vector3(655, 32, 430) };
        NetworkNodeScript[] nodes = new NetworkNodeScript[at.Length];
        for (int i = 0; i < at.Length; i++)
            nodes[i] = Add<NetworkNodeScript>(Obj("TruckNode" + i, at[i], net.transform));
        for (int i = 0; i < at.Length; i++)
            nodes[i].Adjacent = new GameObject[] { i + 1 < at.Length ? nodes[i + 1].gameObject : null };
        // Only the first three nodes (entry, wait and park) are marked as entries. The two exit
        // nodes are not.
        for (int i = 0; i < 3; i++) nodes[i].isEntry = true; // where a truck joins the road: entry, wait spot, parking spot
        return net;
    }

    // The reach stacker: body, four wheels, boom -> boomExtend -> boomHead -> Implement with the spreader,
    // four clamps and the implement camera. A carried container hangs at (-0.1, -3.45, -0.77) below the Implement.
    public static GameObject ReachStacker(string name, Vector3 pos)
    {
        GameObject rs = Obj(name, pos);
        Add<Rigidbody>(rs);
        Add<AudioSource>(rs);
        // A center of (0, 1.5, -1) and a size of 4 x 3 x 8 make the body span 0 to 3 in y and -5
        // to 3 in z.
        Box(rs, new Vector3(0, 1.5f, -1), new Vector3(4, 3, 8), false);
        Add<GlobalInterface>(rs);
        DriveReachStacker d = Art(Add<DriveReachStacker>(rs));
        Add<ReachStackerManual>(rs);
        // The wheel colliders sit 2.8 apart across the body, with the front pair at z 2.5 and the
        // rear pair at z -3.5.
        d.colliders.frontRightColl = Wheel("FrontRightColl", rs, 1.4f, 0.8f, 2.5f);
        d.colliders.frontLeftColl = Wheel("FrontLeftColl", rs, -1.4f, 0.8f, 2.5f);
        d.colliders.rearRightColl = Wheel("RearRightColl", rs, 1.4f, 0.8f, -3.5f);
        d.colliders.rearLeftColl = Wheel("RearLeftColl", rs, -1.4f, 0.8f, -3.5f);
        d.wheels.frontRightWheel = Kid("FrontRightWheel", rs, 1.4f, 0.8f, 2.5f).transform;
        d.wheels.frontLeftWheel = Kid("FrontLeftWheel", rs, -1.4f, 0.8f, 2.5f).transform;
        // Each rear wheel has a steer transform with a wheel child at zero offset; each front
        // wheel has a single transform.
        d.wheels.rearRightWheel_steer = Kid("RearRightSteer", rs, 1.4f, 0.8f, -3.5f).transform;
        d.wheels.rearRightWheel_rot = Kid("RearRightWheel", d.wheels.rearRightWheel_steer.gameObject, 0, 0, 0).transform;
        d.wheels.rearLeftWheel_steer = Kid("RearLeftSteer", rs, -1.4f, 0.8f, -3.5f).transform;
        d.wheels.rearLeftWheel_rot = Kid("RearLeftWheel", d.wheels.rearLeftWheel_steer.gameObject, 0, 0, 0).transform;
        // The chain nests: moving Boom carries BoomExtend, BoomHead 12 units forward, and the
        // Implement with its clamps and camera.
        GameObject boom = Kid("Boom", rs, 0, 3.45f, 0);
        GameObject extend = Kid("BoomExtend", boom, 0, 0, 0);
        GameObject head = Kid("BoomHead", extend, 0, 0, 12);
        GameObject impl = Kid("Implement", head, 0, 0, 0);
        d.boom = boom.transform;
        d.boomExtend = extend.transform;
        d.boomHead = head.transform;
        d.Implement = impl;
        d.boomHydrau = Kid("BoomHydrau", rs, 0, 2, 1).transform;
        d.boomLeftExtension = Kid("BoomLeftExtension", impl, -4.05f, 0, 0).transform;
        d.boomRightExtension = Kid("BoomRightExtension", impl, 3.93f, 0, 0).transform;
        Collider[] clamps = new Collider[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject clamp = Kid(new[] { "FrontLeftClamp", "FrontRightClamp", "BackLeftClamp", "BackRightClamp" }[i],
                impl, i % 2 == 0 ? -5.1f : 4.9f, -1.2f, i < 2 ? 0.03f : -1.57f);
            // The clamps are 0.4-unit trigger cubes, so they detect contact without blocking.
            clamps[i] = Box(clamp, Vector3.zero, new Vector3(0.4f, 0.4f, 0.4f), true);
            Add<ImplementClamp>(clamp);
        }
        d.FrontLeftClamp = clamps[0];
        d.FrontRightClamp = clamps[1];
        d.BackLeftClamp = clamps[2];
        d.BackRightClamp = clamps[3];
        // Cam_Main rides 4 up and 3 behind the body. Cam_Implement is a child of the Implement and
        // moves with it.
        d.Cam_Main = Cam("Cam_Main", rs, 0, 4, -3);
        d.Cam_Implement = Cam("Cam_Implement", impl, 0, 0.5f, 0);
        return rs;
    }

    // The road-truck prefab (AIRoadTruck drives it along TruckNetwork). The container goes on ContainerPoint, over the trailer.
    public static GameObject RoadTruckTemplate()
    {
        GameObject truck = RoadTruck();
        AIRoadTruck ai = Add<AIRoadTruck>(truck);
        // DriveRoadTruck was added inside RoadTruck, so GetComponent finds it here.
        ai.DriveScript = truck.GetComponent<DriveRoadTruck>();
        ai.TrackPoint = Kid("TrackPoint", truck, 0, 0, 0).transform;
        // -9 matches trailerOffset, and 1.4 is the trailer box top (center 0.7 plus half of 1.4),
        // so a container rests on the trailer.
        ai.ContainerPoint = Kid("ContainerPoint", truck, 0, 1.4f, -9).transform;
        ai.SafetyBubble = Kid("SafetyBubble", truck, 0, 1.5f, 8);
        // The trigger box, 8 deep and centered 8 ahead, covers z 4 to 12 in front of the truck.
        Box(ai.SafetyBubble, Vector3.zero, new Vector3(3, 3, 8), true);
        Add<VehicleCollision>(ai.SafetyBubble);
        return Template(truck);
    }

    // The road truck driven by hand (DriveRoadTruck makes its trailer from the Trailer prefab; FP_GuiCode is its HUD).
    public static GameObject RoadTruck()
    {
        GameObject trailer = Obj("Trailer", Vector3.zero);
        Add<Rigidbody>(trailer);
        Box(trailer, new Vector3(0, 0.7f, 0), new Vector3(2.5f, 1.4f, 12.4f), false);
        TrailerScript ts = Add<TrailerScript>(trailer);
        ts.leftWheelColl = Wheel("LeftWheelColl", trailer, -1.2f, 0.5f, -4);
        ts.rightWheelColl = Wheel("RightWheelColl", trailer, 1.2f, 0.5f, -4);
        ts.frontWheels = Kid("FrontWheels", trailer, 0, 0.5f, 4).transform;
        ts.rearWheels = Kid("RearWheels", trailer, 0, 0.5f, -4).transform;
        // The trailer becomes a template before the truck stores it in theTrailer.
        Template(trailer);

        GameObject truck = Obj("RoadTruck", Vector3.zero);
        Add<Rigidbody>(truck);
        Add<AudioSource>(truck);
        Box(truck, new Vector3(0, 1.5f, 0.25f), new Vector3(2.5f, 3, 5.5f), false);
        Add<GlobalInterface>(truck);
        DriveRoadTruck d = Add<DriveRoadTruck>(truck);
        FP_GuiCode gui = Add<FP_GuiCode>(truck);
        d.theTrailer = trailer;
        d.trailerOffset = -9;
        d.colliders.frontRightColl = Wheel("FrontRightColl", truck, 1.1f, 0.5f, 1.5f);
        d.colliders.frontLeftColl = Wheel("FrontLeftColl", truck, -1.1f, 0.5f, 1.5f);
        d.colliders.rearRightColl = Wheel("RearRightColl", truck, 1.1f, 0.5f, -1.5f);
        d.colliders.rearLeftColl = Wheel("RearLeftColl", truck, -1.1f, 0.5f, -1.5f);
        d.wheels.frontRightWheel_steer = Kid("FrontRightSteer", truck, 1.1f, 0.5f, 1.5f).transform;
        d.wheels.frontRightWheel_rot = Kid("FrontRightWheel", d.wheels.frontRightWheel_steer.gameObject, 0, 0, 0).transform;
        d.wheels.frontLeftWheel_steer = Kid("FrontLeftSteer", truck, -1.1f, 0.5f, 1.5f).transform;
        d.wheels.frontLeftWheel_rot = Kid("FrontLeftWheel", d.wheels.frontLeftWheel_steer.gameObject, 0, 0, 0).transform;
        d.wheels.rear = Kid("RearWheels", truck, 0, 0.5f, -1.5f).transform;
        d.Cam_Main = Kid("Cam_Main", truck, 0, 4, -12);
        d.Cam_Rear = Kid("Cam_Rear", truck, 0, 3, -20);
        d.Cam_TopDown = Kid("Cam_TopDown", truck, 0, 30, 0);
        // The three truck cameras start with their Camera components disabled.
        foreach (GameObject cam in new[] { d.Cam_Main, d.Cam_Rear, d.Cam_TopDown }) Add<Camera>(cam).enabled = false;
        gui.Cam_Main = d.Cam_Main;
        return truck;
    }
}

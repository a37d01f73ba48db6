using UnityEngine;
using static Build;

// Level 3, the crane game: straddles bring containers from (150,32,390) along P1..P5 into one of four
// lanes under the crane; the player loads them onto Ship1 (made by SimInit from Data/Level3.txt); 360 s.
// The crane, straddle, container, ship and network builders are shared with level 5.
public static class Level3
{
    public static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

    // a child placed at local offset `local` from an unrotated parent
    public static GameObject Kid(string name, GameObject parent, Vector3 local)
    {
        return Obj(name, parent.transform.position + local, parent.transform);
    }

    public static GameObject Cam(string name, GameObject parent, Vector3 local)
    {
        GameObject cam = Kid(name, parent, local);
        Add<Camera>(cam);
        return cam;
    }

    // a 40 ft container (layer 9, origin at the bottom, long side along z)
    public static GameObject Container(string name, Vector3 pos)
    {
        GameObject c = Obj(name, pos);
        c.layer = 9;
        Box(c, V(0, 1.3f, 0), V(2.44f, 2.6f, 12.2f), false);
        Add<Rigidbody>(c);
        Add<AudioSource>(c);
        Art(Add<ContainerScript>(c));
        return c;
    }

    // container templates Container1..n
    public static Transform[] Containers(int n)
    {
        Transform[] list = new Transform[n];
        for (int i = 0; i < n; i++) list[i] = Template(Container("Container" + (i + 1), Vector3.zero)).transform;
        return list;
    }

    // the spreader the crane hangs from its cart: clamps at the corners of a 40 ft container, on layer 8
    static GameObject Hook()
    {
        GameObject hook = Obj("Hook", Vector3.zero);
        Box(Kid("ContainerProxy", hook, Vector3.zero), V(0, -1.1f, 0), V(2.3f, 2.3f, 12f), true);
        GameObject[] sides = { Kid("LeftSide", hook, V(0, 0, -2.3f)), Kid("RightSide", hook, V(0, 0, 2.3f)) };
        for (int i = 0; i < 4; i++)
        {
            Vector3 corner = V(i % 2 == 0 ? -1 : 1, 0, i < 2 ? -3.2f : 3.2f);
            GameObject snap = Kid("Snap" + (i + 1) + "Collider", sides[i / 2], corner);
            Box(snap, Vector3.zero, V(0.4f, 1, 0.4f), true);
            Add<ImplementClamp>(snap);
            Kid(i == 0 ? "Lock" : "Lock" + i, sides[i / 2], corner + V(0, 0.6f, 0));
        }
        foreach (Component t in hook.GetComponentsInChildren(typeof(Transform))) t.gameObject.layer = 8;
        return Template(hook);
    }

    // a ship-to-shore crane at pos (its cart 32 m up, hook below it); human control by CraneManual
    public static GameObject Crane(string name, Vector3 pos)
    {
        GameObject crane = Obj(name, pos);
        Add<GlobalInterface>(crane);
        CraneControl cc = Art(Add<CraneControl>(crane));
        Add<CraneManual>(crane);
        Add<AudioSource>(crane);
        cc.anim = Add<Animation>(crane);
        cc.theCrane = crane.transform;
        GameObject cart = Kid("Cart", crane, V(23.5f, 32, 0));
        cc.wholeCart = cart.transform;
        cc.wholeCartRigid = Add<Rigidbody>(cart);
        cc.implementTemplate = Hook();
        cc.CabinCamera = Cam("CabinCamera", cart, V(-3, 2, 2));
        cc.ImplementCamera = Cam("ImplementCamera", cart, V(0, -2, 0));
        cc.ExternalCamera = Cam("ExternalCamera", crane, V(60, 40, -60));
        Add<SmoothLookAt>(cc.ExternalCamera);
        cc.lineR = Add<LineRenderer>(Kid("Ropes", cart, Vector3.zero));
        cc.mainLineR = Add<LineRenderer>(Kid("MainRope", cart, Vector3.zero));
        cc.branding = new MeshRenderer[5];
        for (int i = 0; i < 5; i++)
        {
            cc.branding[i] = Add<MeshRenderer>(Kid("Brand" + (i + 1), crane, V(0, 50, 0)));
            cc.branding[i].enabled = false;
        }
        return crane;
    }

    // a straddle carrier (not yet a template): roof box, Implement with four clamps, eight wheels, collision bubble ahead
    public static GameObject Straddle()
    {
        GameObject s = Obj("Straddle", Vector3.zero);
        Box(s, V(0, 9, 0), V(5, 4, 14), false);
        Add<Rigidbody>(s);
        Add<GlobalInterface>(s);
        DriveStraddle drive = Add<DriveStraddle>(s);
        StraddleAI ai = Add<StraddleAI>(s);
        StraddleCarrierGUI gui = Add<StraddleCarrierGUI>(s);
        Add<StraddleManual>(s);
        Add<CustomSplineController>(s);
        GameObject impl = Kid("Implement", s, V(0, 2.5f, 0));
        drive.Implement = impl.transform;
        drive.ImplementPos = 2.5f;
        Collider[] clamps = new Collider[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject clamp = Kid("Clamp" + (i + 1), impl, V(i % 2 == 0 ? -1 : 1, 0, i < 2 ? -5.5f : 5.5f));
            clamps[i] = Box(clamp, Vector3.zero, V(0.4f, 1, 0.4f), true);
            Add<ImplementClamp>(clamp);
        }
        drive.FrontLeftClamp = clamps[0]; drive.FrontRightClamp = clamps[1];
        drive.BackLeftClamp = clamps[2]; drive.BackRightClamp = clamps[3];
        drive.CabinCamera = Cam("CabinCamera", s, V(2, 11, 6));
        drive.ImplementCamera = Cam("ImplementCamera", impl, V(0, 1, 0));
        drive.OutsideCamera = Cam("OutsideCamera", s, V(0, 20, -30));
        gui.Cam_Main = drive.CabinCamera;
        Transform[] w = new Transform[8];
        for (int i = 0; i < 8; i++)
            w[i] = Kid((i < 4 ? "WheelL" : "WheelR") + (i % 4 + 1), s, V(i < 4 ? -2.5f : 2.5f, 0.6f, 4 * (i % 4) - 6)).transform;
        WheelTransforms wt = drive.wheels;
        wt.left1Wheel = w[0]; wt.left2Wheel = w[1]; wt.left3Wheel = w[2]; wt.left4Wheel = w[3];
        wt.right1Wheel = w[4]; wt.right2Wheel = w[5]; wt.right3Wheel = w[6]; wt.right4Wheel = w[7];
        drive.colliders.left1Coll = Add<WheelCollider>(w[0].gameObject);
        drive.colliders.left4Coll = Add<WheelCollider>(w[3].gameObject);
        drive.colliders.right1Coll = Add<WheelCollider>(w[4].gameObject);
        drive.colliders.right4Coll = Add<WheelCollider>(w[7].gameObject);
        ai.TrackPiont = Kid("TrackPoint", s, V(0, 0, 4.3f)).transform;  // the front, 4.3 m ahead of the Implement (GetDropPoint)
        GameObject bubble = Kid("CollisionBubble", s, V(0, 0, 10));
        Box(bubble, V(0, 6, 0), V(6, 12, 6), true);
        Add<VehicleCollision>(bubble);
        return s;
    }

    // ship template: FillContainer gives the stack positions; hull under rows 3..6 (deck at 1.9), bow under rows 1..2 (9.5)
    public static Transform Ship()
    {
        GameObject ship = Obj("Ship", Vector3.zero);
        Add<FillContainer>(ship);
        Box(Kid("Hull", ship, Vector3.zero), V(0, -3.05f, -1.5f), V(38, 9.9f, 57), false);
        Box(Kid("Bow", ship, Vector3.zero), V(0, 0.75f, 40.5f), V(38, 17.5f, 27), false);
        return Template(ship).transform;
    }

    // a road network: NetworkScript + CustomSplineController, one child node per point (every node an entry),
    // links as index pairs, both ways
    // the Sim object of the crane game and the port simulation: Globals and SimInit with its config, containers and ship
    public static SimInit Sim(string config, Transform[] conts, GameObject gcc)
    {
        GameObject sim = Obj("Sim", Vector3.zero);
        Add<Globals>(sim);
        SimInit init = Add<SimInit>(sim);
        init.myFile = Text(config);
        init.contTemplate = conts;
        init.ship1Template = Ship();
        init.globCamControlGO = gcc;
        return init;
    }

    public static GameObject Network(string name, Vector3[] points, int[] links)
    {
        GameObject net = Obj(name, Vector3.zero);
        Add<NetworkScript>(net);
        Add<CustomSplineController>(net);
        GameObject[] nodes = new GameObject[points.Length];
        for (int i = 0; i < points.Length; i++) nodes[i] = Obj(name + "Node" + i, points[i], net.transform);
        for (int i = 0; i < points.Length; i++)
        {
            System.Collections.Generic.List<GameObject> adj = new System.Collections.Generic.List<GameObject>();
            for (int k = 0; k < links.Length; k += 2)
            {
                if (links[k] == i) adj.Add(nodes[links[k + 1]]);
                if (links[k + 1] == i) adj.Add(nodes[links[k]]);
            }
            NetworkNodeScript node = Add<NetworkNodeScript>(nodes[i]);
            node.Adjacent = adj.ToArray();
            node.isEntry = true;
        }
        return net;
    }

    public static void Build()
    {
        Add<GlobalVehiclesScript>(Obj("GlobalVehicles", Vector3.zero));
        Transform[] conts = Containers(3);
        // SimInit only fills the Drivables of this one; its free-view GUI stays off in the crane game
        GlobalCameraControl gcc = Level2.CameraControl().GetComponent<GlobalCameraControl>();
        gcc.enabled = false;

        Vector3[] route = { V(140, 32, 390), V(130, 32, 395), V(123, 32, 402), V(121, 32, 410), V(121, 32, 420), V(121, 32, 472) };
        for (int i = 0; i < route.Length; i++) Obj("P" + (i + 1), route[i]);
        Obj("CraneEntry", V(121, 32, 415));
        Network("StraddleNetwork", new[] { V(150, 32, 390), V(121, 32, 400), V(121, 32, 472) }, new[] { 0, 1, 1, 2 });

        GameObject crane = Crane("Crane", V(112.7f, 32, 430));
        CraneControl cc = crane.GetComponent<CraneControl>();
        GameObject startCam = Cam("StartCam", crane, V(80, 30, -80));
        GameObject[] cams = { startCam, cc.CabinCamera, cc.ImplementCamera, cc.ExternalCamera };
        Transform[] camList = new Transform[cams.Length];
        for (int i = 0; i < cams.Length; i++) { Add<SepiaToneEffect>(cams[i]); camList[i] = cams[i].transform; }

        GameObject startBox = Obj("StartBox", V(150, 32, 390));
        Box(startBox, V(0, 7, 0), V(16, 14, 16), true);
        Add<StartArea>(startBox);

        GameObject straddle = Straddle();
        Template(straddle);

        GameObject sim = Sim("Level3.txt", conts, gcc.gameObject).gameObject;
        PauseMenu pause = Art(Add<PauseMenu>(sim));
        pause.myFile = Text("Instructions.txt");
        pause.StartCam = startCam.transform;
        CraneArcadeCoordinator game = Art(Add<CraneArcadeCoordinator>(sim));
        game.TheCrane = crane.transform;
        game.StraddleTemplate = straddle.transform;
        game.ContainerTemplate = conts;
        game.StartBox = startBox;
        game.Cameras = camList;
        // past P6, where the straddles leave after their drop
        GameObject destroyer = Obj("Destroyer", V(112, 32, 472), sim.transform);
        Box(destroyer, V(0, 7, 0), V(32, 14, 12), true);
        Add<Destroyer>(destroyer);
    }
}

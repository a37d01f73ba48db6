/*
 * Builds the ship-docking scene. It makes five bare container templates for FillContainer to stack
 * on the ship, two tugs tied to the ship, a camera that orbits the ship and a crane location
 * marker. Both docking scripts then get the same ship, tugs, camera and marker through chained
 * assignments.
 */
using UnityEngine;
using static Build;

// Level 4: the ship-docking demo. ShipAutoDrive replays Data/TrajectoryFile.txt (ship, tug 1, tug 2 each frame)
// after its Start button; ShipActual is the older docking script, kept disabled on the same ship.
public static class Level4
{
    public static void Build()
    {
        Transform[] boxes = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject c = Obj("ShipContainer" + (i + 1), Vector3.zero);
            c.layer = 9;
            // These templates are bare objects on layer 9, with no collider or rigidbody.
            boxes[i] = Template(c).transform;
        }
        GameObject ship = Obj("Ship", new Vector3(-760, 32, 521.9f));
        ship.transform.rotation = Quaternion.Euler(0, 90, 0);
        Add<AudioSource>(ship);
        FillContainer fill = Add<FillContainer>(ship);
        fill.contPreFab1 = boxes[0];
        fill.contPreFab2 = boxes[1];
        fill.contPreFab3 = boxes[2];
        fill.contPreFab4 = boxes[3];
        fill.contPreFab5 = boxes[4];
        // FillContainer gets an empty child of the ship to hold the containers it makes.
        fill.go = Level2.Kid("ShipContainers", ship, 0, 0, 0);
        fill.numContainers = 150;

        GameObject[] tugs = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // The tugs start at different heights just under 28.7, rotated to yaw 90 like the
            // ship.
            tugs[i] = Obj("Tug" + (i + 1), i == 0 ? new Vector3(-300, 28.67f, 560) : new Vector3(-60, 28.65f, 620));
            tugs[i].transform.rotation = Quaternion.Euler(0, 90, 0);
            Add<Rigidbody>(tugs[i]);
            Add<LineRenderer>(tugs[i]);
            TugboatBehavior tug = Add<TugboatBehavior>(tugs[i]);
            tug.me = tugs[i];
            tug.ship = ship;
        }

        GameObject cam = Obj("Main Camera", new Vector3(-700, 80, 420));
        Add<Camera>(cam);
        Add<SmoothLookAt>(cam).target = ship.transform;
        // Look-at starts off; PortCamControl orbits the ship at a distance of 200.
        cam.GetComponent<SmoothLookAt>().enabled = false;
        PortCamControl orbit = Add<PortCamControl>(cam);
        orbit.target = ship.transform;
        orbit.distance = 200;
        Add<returntomenu>(cam);
        GameObject crane = Obj("CraneLoc", new Vector3(100, 45, 521.9f));

        ShipAutoDrive auto = Art(Add<ShipAutoDrive>(ship));
        ShipActual actual = Art(Add<ShipActual>(ship));
        actual.enabled = false;
        auto.ship = actual.ship = ship;
        auto.tug1 = actual.tug1 = tugs[0];
        auto.tug2 = actual.tug2 = tugs[1];
        auto.theCam = actual.theCam = cam.camera;
        auto.theCraneLoc = actual.theCraneLoc = crane;
        // The marker is the transform of CraneLoc, at (100, 45, 521.9).
        auto.marker = actual.marker = crane.transform;
    }
}

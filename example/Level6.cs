using UnityEngine;
using static Build;

// Level 6 (not on the menu): the road truck alone, driven by hand, on open ground (the scene RoadTruckOnly.cs is
// named for). The level-2 truck and trailer without AIRoadTruck; GlobalCameraControl's Drivables hold it.
public static class Level6
{
    public static void Build()
    {
        GameObject truck = Level2.RoadTruck();
        truck.transform.position = new Vector3(470, 32, 300);
        GlobalCameraControl gcc = Level2.CameraControl().GetComponent<GlobalCameraControl>();
        gcc.Drivables = new Transform[] { truck.transform };
    }
}

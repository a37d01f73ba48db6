/*
 * Drives a vehicle along a route supplied by a road network object that is looked up by name in
 * the scene. Start caches the drive component and the network, then starts DriveAI. Each frame,
 * DriveAI launches NetworkMove toward a fixed point whenever Working is clear. NetworkMove asks
 * the network for a list of route points and calls MoveToPointDirect every frame until the vehicle
 * is within 2 units of each point in turn. MoveToPointDirect sets brake, gas and steering on the
 * drive component, and SteerControl turns the heading error into the steering value.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class AI_Vehicle : MonoBehaviour
{
    public DriveVehicle DriveScript;
    /// <summary>
    /// Velocity magnitude above which MoveToPointDirect cuts the gas and brakes; Start sets it to
    /// 5.
    /// </summary>
    public float SpeedLimit;
    /// <summary>
    /// Throttle sent to the drive component. It keeps its value between calls, rises by 0.01 on
    /// each accelerating frame and drops to 0 on every brake.
    /// </summary>
    public float GasLevel;
    private NetworkScript VehicleNetwork;
    private GlobalInterface GI;
    /// <summary>
    /// True while a NetworkMove coroutine runs; DriveAI starts a new move only while this is false.
    /// </summary>
    public bool Working;
    /// <summary>
    /// Steering reference point: SteerControl measures the angle to the target from this
    /// transform's position, not from the vehicle's own position.
    /// </summary>
    public Transform TrackPoint;
    public virtual void Start()
    {
        DriveScript = (DriveVehicle) GetComponent(typeof(DriveVehicle));
        GI = (GlobalInterface) GetComponent(typeof(GlobalInterface));
        SpeedLimit = 5f;
        GasLevel = 0f;
        VehicleNetwork = (NetworkScript) GameObject.Find("StraddleNetwork").GetComponent(typeof(NetworkScript));
        Working = false;
        StartCoroutine(DriveAI());
    }
    public virtual void Update()
    {
    }
    public virtual IEnumerator DriveAI()
    {
        while (true)
        {
            // NetworkMove sets Working before its first yield, and StartCoroutine runs it up to
            // that yield at once, so the next pass of this loop already sees the flag set.
            if (!(Working))
            {
                StartCoroutine(NetworkMove(new Vector3(262f, 32f, 508f)));
            }
            yield return null;
        }
    }
    public virtual IEnumerator NetworkMove(Vector3 Destination)
    {
        Working = true;
        MonoBehaviour.print("Starting Network Move");
        UnityScript.Lang.Array Route = null;
        // One-based index of the current route point, so i equals Route.length only on the last
        // point, which tells MoveToPointDirect to brake for the end.
        int i = 1;
        if (VehicleNetwork != null)
        {
            Route = VehicleNetwork.FindPath(transform.position, Destination);
            if (RuntimeServices.EqualityOperator(Route, null))
            {
                // With no route, Working is cleared so DriveAI tries again on the next frame.
                Working = false;
                yield break;
            }
            MonoBehaviour.print(RuntimeServices.op_Addition("Found Route, length: ", Route.length));
            IEnumerator routeEnumerator = UnityRuntimeServices.GetEnumerator(Route);
            while (routeEnumerator.MoveNext())
            {
                object wp = routeEnumerator.Current;
                // Steers toward each point until it is within 2 units in 3D distance, yielding one
                // frame per step; i advances only after the point is reached.
                while (Vector3.Distance(transform.position, (Vector3) wp) > 2f)
                {
                    MoveToPointDirect((Vector3) wp, i == Route.length);
                    UnityRuntimeServices.Update(routeEnumerator, wp);
                    yield return null;
                }
                i++;
            }
        }
        else
        {
            MonoBehaviour.print(RuntimeServices.op_Addition("Could not find Road Network for ", name));
        }
        Working = false;
    }
    public virtual void MoveToPointDirect(Vector3 targetpoint, bool isEnd)
    {
        Vector3 curPos = new Vector3(0, 0, 0);
        Vector3 targspot = new Vector3(0, 0, 0);
        curPos = transform.position;
        curPos.y = 0f;
        targspot = targetpoint;
        targspot.y = 0f;
        float mydist = (curPos - targspot).magnitude;
        float currvelocity = 0;
        currvelocity = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(GetComponent(typeof(Rigidbody)), "velocity"), "magnitude"));
        // Brake test value. For example, 8 units away at 2 units/s gives 8/4 = 2, which is the
        // threshold. At zero speed the float division gives infinity, or NaN at zero distance, and
        // neither is below 2, so no brake is applied.
        float decelTime = mydist / (currvelocity * currvelocity);
        // Only the last route point brakes on approach; every intermediate point keeps
        // accelerating.
        if (decelTime < 2f && isEnd == true)
        {
            GasLevel = 0f;
            DriveScript.Brake();
        }
        else
        {
            DriveScript.ResetBrake();
            GasLevel = GasLevel + 0.01f;
            // Overspeed overrides the ramp: the gas is zeroed and the brake applied in the same
            // call.
            if (currvelocity > SpeedLimit)
            {
                GasLevel = 0f;
                DriveScript.Brake();
            }
        }
        float newsteer = 0;
        newsteer = SteerControl(targetpoint, 1);
        DriveScript.SetSteer(newsteer);
        DriveScript.SetGas(GasLevel);
    }
    /// <summary>
    /// Multiplies the angle in degrees between forward (scaled by dir) and the flat direction from
    /// TrackPoint to targ by 0.8. The cross product's y gives the sign, positive when the target is
    /// to the right in Unity's left-handed frame. For example, 30 degrees gives 24, the clamp
    /// limit, so any larger angle saturates at ±24.
    /// </summary>
    public virtual float SteerControl(Vector3 targ, int dir)
    {
        Vector3 toTarg = new Vector3(0, 0, 0);
        Vector3 rearsteer = new Vector3(0, 0, 0);
        float steering = 0.8f;
        float usesteer = 0;
        float costheta = 0;
        targ.y = 0f;
        rearsteer = TrackPoint.position;
        rearsteer.y = 0f;
        toTarg = targ - rearsteer;
        toTarg.Normalize();
        // The clamp keeps Acos in range when rounding pushes the dot product slightly past ±1.
        costheta = Mathf.Clamp(Vector3.Dot(toTarg, dir * transform.forward), -1f, 1f);
        // Dividing by Deg2Rad converts radians to degrees.
        float theta = Mathf.Acos(costheta) / Mathf.Deg2Rad;
        if (Vector3.Cross(dir * transform.forward, toTarg).y > 0f)
        {
            usesteer = steering * theta;
        }
        else
        {
            usesteer = 0f - steering * theta;
        }
        return Mathf.Clamp(usesteer, -24f, 24f);
    }
    public virtual void Main()
    {
    }
}

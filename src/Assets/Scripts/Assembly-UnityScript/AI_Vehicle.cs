using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class AI_Vehicle : MonoBehaviour
{
    public DriveVehicle DriveScript;
    public float SpeedLimit;
    public float GasLevel;
    private NetworkScript VehicleNetwork;
    private GlobalInterface GI;
    public bool Working;
    public Transform TrackPoint;
    public virtual void Start()
    {
        DriveScript = (DriveVehicle) GetComponent(typeof(DriveVehicle));
        GI = (GlobalInterface) GetComponent(typeof(GlobalInterface));
        SpeedLimit = (float)5;
        GasLevel = (float)0;
        VehicleNetwork = (NetworkScript) GameObject.Find("StraddleNetwork").GetComponent(typeof(NetworkScript));
        Working = false;
        StartCoroutine_Auto(this.DriveAI());
    }
    public virtual void Update()
    {
    }
    public virtual IEnumerator DriveAI()
    {
        while (true)
        {
            if (!(Working))
            {
                StartCoroutine_Auto(this.NetworkMove(new Vector3(262f, 32f, 508f)));
            }
            yield return null;
        }
    }
    public virtual IEnumerator NetworkMove(Vector3 Destination)
    {
        Working = true;
        MonoBehaviour.print("Starting Network Move");
        UnityScript.Lang.Array Route = null;
        int i = 1;
        if (VehicleNetwork != null)
        {
            Route = VehicleNetwork.FindPath(transform.position, Destination);
            if (RuntimeServices.EqualityOperator(Route, null))
            {
                Working = false;
                yield break;
            }
            MonoBehaviour.print(RuntimeServices.op_Addition("Found Route, length: ", Route.length));
            IEnumerator routeEnumerator = UnityRuntimeServices.GetEnumerator(Route);
            while (routeEnumerator.MoveNext())
            {
                object wp = routeEnumerator.Current;
                while (Vector3.Distance(transform.position, (Vector3) wp) > (float)2)
                {
                    MoveToPointDirect((Vector3) wp, i == Route.length);
                    UnityRuntimeServices.Update(routeEnumerator, wp);
                    yield return null;
                }
                i = checked(i + 1);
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
        Vector3 q1t = new Vector3(0, 0, 0);
        Vector3 targspot = new Vector3(0, 0, 0);
        q1t = transform.position;
        q1t.y = (float)0;
        targspot = targetpoint;
        targspot.y = (float)0;
        float mydist = (q1t - targspot).magnitude;
        float currvelocity = 0;
        currvelocity = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(GetComponent(typeof(Rigidbody)), "velocity"), "magnitude"));
        float decelTime = mydist / (currvelocity * currvelocity);
        if (decelTime < 2f && isEnd == true)
        {
            GasLevel = (float)0;
            DriveScript.Brake();
        }
        else
        {
            DriveScript.ResetBrake();
            GasLevel = GasLevel + (float)0.01;
            if (currvelocity > SpeedLimit)
            {
                GasLevel = (float)0;
                DriveScript.Brake();
            }
        }
        float newsteer = 0;
        newsteer = SteerControl(targetpoint, (int)1);
        DriveScript.SetSteer(newsteer);
        DriveScript.SetGas(GasLevel);
    }
    public virtual float SteerControl(Vector3 targ, int dir)
    {
        Vector3 m1 = new Vector3(0, 0, 0);
        Vector3 rearsteer = new Vector3(0, 0, 0);
        float steering = (float)0.8;
        float usesteer = 0;
        float costheta = 0;
        targ.y = (float)0;
        rearsteer = TrackPoint.position;
        rearsteer.y = (float)0;
        m1 = targ - rearsteer;
        m1.Normalize();
        costheta = Mathf.Clamp(Vector3.Dot(m1, (float)dir * transform.forward), (float)-1, (float)1);
        float theta1 = Mathf.Acos(costheta) / 0.017453292f;
        float theta = theta1;
        if (Vector3.Cross((float)dir * transform.forward, m1).y > (float)0)
        {
            usesteer = steering * theta;
        }
        else
        {
            usesteer = (float)0 - steering * theta;
        }
        return Mathf.Clamp(usesteer, (float)-24, (float)24);
    }
    public virtual void Main()
    {
    }
}

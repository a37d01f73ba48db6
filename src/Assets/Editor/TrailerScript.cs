using System;
using UnityEngine;

[Serializable]
public class TrailerScript : MonoBehaviour
{
    public WheelCollider leftWheelColl;

    public WheelCollider rightWheelColl;

    public Transform frontWheels;

    public Transform rearWheels;

    public virtual void Start()
    {
        ((Component) this).rigidbody.centerOfMass = new Vector3(((System.Single) (0)), ((System.Single) (0)), ((System.Single) (3)));
    }

    public virtual void FixedUpdate()
    {
        System.Single factor = default(System.Single);
        factor = Time.fixedDeltaTime * 6f;
        ((Component) frontWheels).transform.Rotate(factor * leftWheelColl.rpm, ((System.Single) (0)), ((System.Single) (0)));
        ((Component) rearWheels).transform.Rotate(factor * rightWheelColl.rpm, ((System.Single) (0)), ((System.Single) (0)));
    }

    public virtual void OnDrawGizmos()
    {
        Gizmos.DrawSphere(((Component) this).transform.TransformPoint(((Component) this).rigidbody.centerOfMass), 0.1f);
    }

    public virtual void Main()
    {
    }
}

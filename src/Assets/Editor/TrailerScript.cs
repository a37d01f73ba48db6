/*
 * Moves the trailer's rigidbody centre of mass 3 units forward along local Z, turns the front and
 * rear wheel models each physics step from the rpm of the left and right wheel colliders, and
 * marks the centre of mass with a gizmo sphere.
 */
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
        rigidbody.centerOfMass = new Vector3(0, 0, 3);
    }

    public virtual void FixedUpdate()
    {
        // rpm × 6 gives degrees per second (360 / 60), and multiplying by the step length gives
        // degrees per step, e.g. 100 rpm with a 0.02 s step gives 12°.
        float factor = Time.fixedDeltaTime * 6f;
        frontWheels.transform.Rotate(factor * leftWheelColl.rpm, 0, 0);
        rearWheels.transform.Rotate(factor * rightWheelColl.rpm, 0, 0);
    }

    public virtual void OnDrawGizmos()
    {
        // The centre of mass is in local space, so it is converted to world space before drawing.
        Gizmos.DrawSphere(transform.TransformPoint(rigidbody.centerOfMass), 0.1f);
    }

    public virtual void Main()
    {
    }
}

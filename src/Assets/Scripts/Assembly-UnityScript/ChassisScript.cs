/*
 * Lowers the rigidbody's centre of mass and moves it back once at start, which makes the body
 * harder to tip. Every frame it spins all four wheel meshes about their local x axis at a rate
 * matching the body's forward speed. One wheel collider's radius sets the spin rate for all four
 * wheels.
 */
using UnityEngine;

[System.Serializable]
public class ChassisScript : MonoBehaviour
{
    public Transform frontrightWheel;
    public Transform frontleftWheel;
    public Transform rearrightWheel;
    public Transform rearleftWheel;
    public WheelCollider eitherCollider;
    float wheelRotationScale;
    public virtual void Start()
    {
        // The centre of mass moves 0.3 down and 0.5 back in local space. Each axis is edited on a
        // copy because centerOfMass returns a struct value.
        float SinkValue = GetComponent<Rigidbody>().centerOfMass.y - 0.3f;
        Vector3 BodyCenter = GetComponent<Rigidbody>().centerOfMass;
        BodyCenter.y = SinkValue;
        GetComponent<Rigidbody>().centerOfMass = BodyCenter;
        float tempZValue = GetComponent<Rigidbody>().centerOfMass.z - 0.5f;
        Vector3 BodyCenterTemp = GetComponent<Rigidbody>().centerOfMass;
        BodyCenterTemp.z = tempZValue;
        GetComponent<Rigidbody>().centerOfMass = BodyCenterTemp;
        // Degrees of turn per unit travelled: one turn covers 2πr, so 360/(2πr) = 180/(πr). For
        // example, radius 0.5 gives about 114.6.
        wheelRotationScale = 180f / (Mathf.PI * eitherCollider.radius);
    }
    public virtual void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.TransformPoint(GetComponent<Rigidbody>().centerOfMass), 0.1f);
    }
    public virtual void Update()
    {
        // Forward speed in the chassis frame, so reversing gives a negative z and spins the wheels
        // backward; times deltaTime it is this frame's rotation in degrees.
        Vector3 vectemp = transform.InverseTransformDirection(eitherCollider.attachedRigidbody.velocity);
        float move_vel = wheelRotationScale * vectemp.z * Time.deltaTime;
        frontrightWheel.Rotate(move_vel, 0, 0);
        frontleftWheel.Rotate(move_vel, 0, 0);
        rearrightWheel.Rotate(move_vel, 0, 0);
        rearleftWheel.Rotate(move_vel, 0, 0);
    }
    public virtual void Main()
    {
    }
}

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
        float SinkValue = (float) GetComponent<Rigidbody>().centerOfMass.y - (float)0.3;
        Vector3 BodyCenter = GetComponent<Rigidbody>().centerOfMass;
        BodyCenter.y = SinkValue;
        GetComponent<Rigidbody>().centerOfMass = BodyCenter;
        float tempZValue = (float) GetComponent<Rigidbody>().centerOfMass.z - (float)0.5;
        Vector3 BodyCenterTemp = GetComponent<Rigidbody>().centerOfMass;
        BodyCenterTemp.z = tempZValue;
        GetComponent<Rigidbody>().centerOfMass = BodyCenterTemp;
        wheelRotationScale = 180f / (Mathf.PI * eitherCollider.radius);
    }
    public virtual void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.TransformPoint(GetComponent<Rigidbody>().centerOfMass), (float)0.1);
    }
    public virtual void Update()
    {
        Vector3 vectemp = transform.InverseTransformDirection(eitherCollider.attachedRigidbody.velocity);
        float move_vel = wheelRotationScale * vectemp.z * Time.deltaTime;
        frontrightWheel.Rotate(move_vel, (float)0, (float)0);
        frontleftWheel.Rotate(move_vel, (float)0, (float)0);
        rearrightWheel.Rotate(move_vel, (float)0, (float)0);
        rearleftWheel.Rotate(move_vel, (float)0, (float)0);
    }
    public virtual void Main()
    {
    }
}

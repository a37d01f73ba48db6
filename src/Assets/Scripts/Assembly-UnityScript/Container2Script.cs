/*
 * Lets a container be lifted by a trigger collider named "Implement" whose parent's DriveStraddle
 * has PickupMode on. On contact it records that collider as the carrier and makes its own parent's
 * rigidbody kinematic. After that, Update places the parent 3 units below the carrier each frame
 * and copies the carrier's rotation. When PickupMode turns off, Update hands the rigidbody back to
 * physics. This script sits on a child object, and all movement and physics changes apply to its
 * parent.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class Container2Script : MonoBehaviour
{
    public bool pickedup;
    public Transform Carrier;
    public GameObject CarrierParent;
    public virtual void Start()
    {
        pickedup = false;
    }
    public virtual void Update()
    {
        if (pickedup)
        {
            // This is checked before moving, so on the release frame the container stays where it
            // was last placed.
            if (RuntimeServices.EqualityOperator(((DriveStraddle) Carrier.parent.GetComponent(typeof(DriveStraddle))).PickupMode, false))
            {
                MonoBehaviour.print("Dropping");
                pickedup = false;
                ((Rigidbody) transform.parent.GetComponent(typeof(Rigidbody))).isKinematic = false;
                return;
            }
            // The offset is straight down in world space, whatever the carrier's rotation.
            transform.parent.transform.position = Carrier.position + new Vector3(0, -3, 0);
            transform.parent.transform.rotation = Carrier.rotation;
        }
    }
    public virtual void OnTriggerEnter(Collider col)
    {
        if (pickedup == false && col.transform.name == "Implement")
        {
            MonoBehaviour.print("Implement Collided");
            if (RuntimeServices.ToBool(((DriveStraddle) col.transform.parent.GetComponent(typeof(DriveStraddle))).PickupMode))
            {
                MonoBehaviour.print("Being Picked Up");
                pickedup = true;
                Carrier = col.transform;
                ((Rigidbody) transform.parent.GetComponent(typeof(Rigidbody))).isKinematic = true;
            }
        }
    }
    /// <summary>
    /// Repeats the Enter check on every physics step, so a container already inside the trigger is
    /// picked up as soon as PickupMode turns on.
    /// </summary>
    public virtual void OnTriggerStay(Collider col)
    {
        if (pickedup == false && col.transform.name == "Implement")
        {
            MonoBehaviour.print("Implement Collided");
            if (RuntimeServices.ToBool(((DriveStraddle) col.transform.parent.GetComponent(typeof(DriveStraddle))).PickupMode))
            {
                MonoBehaviour.print("Being Picked Up");
                pickedup = true;
                Carrier = col.transform;
                ((Rigidbody) transform.parent.GetComponent(typeof(Rigidbody))).isKinematic = true;
            }
        }
    }
    public virtual void OnTriggerExit(Collider col)
    {
    }
    public virtual void Main()
    {
    }
}

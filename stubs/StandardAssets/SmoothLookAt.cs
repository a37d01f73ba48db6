// Stand-in for the Unity standard-asset script SmoothLookAt (Unity is not here): turns its object toward the target each LateUpdate.
using UnityEngine;

public class SmoothLookAt : MonoBehaviour
{
    public Transform target;

    public virtual void LateUpdate()
    {
        if (target == null) return;
        Vector3 toTarget = target.position - transform.position;
        if (toTarget.magnitude > 1e-5f) transform.rotation = Quaternion.LookRotation(toTarget);
    }
}

using UnityEngine;

// The box where the crane game's new straddles appear: collisionStatus is true while a vehicle stands in it.
[System.Serializable]
public class StartArea : MonoBehaviour
{
    public bool collisionStatus;
    public virtual void OnTriggerStay(Collider other)
    {
        Transform op = other.transform;
        while (op.parent != null)
        {
            op = op.parent;
        }
        if (op.GetComponent(typeof(GlobalInterface)) != null)
        {
            collisionStatus = true;
        }
    }
    public virtual void FixedUpdate() // before each physics step; OnTriggerStay sets it again while a vehicle stands in the box
    {
        collisionStatus = false;
    }
    public virtual void Main()
    {
    }
}

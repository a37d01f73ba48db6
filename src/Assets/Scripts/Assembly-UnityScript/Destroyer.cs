using UnityEngine;

// The trigger at the end of the straddles' route in the crane game: each straddle that drives
// into it is removed and counted, so CraneArcadeCoordinator keeps no more than three out at once.
[System.Serializable]
public class Destroyer : MonoBehaviour
{
    public int numDestroyed;
    private Transform lastDestroyed;
    public virtual void OnTriggerEnter(Collider other)
    {
        Transform op = other.transform;
        // Colliders may sit on child parts, so walk up to the root to test for the straddle.
        while (op.parent != null)
        {
            op = op.parent;
        }
        // lastDestroyed stops one straddle from being counted twice when several of its colliders
        // enter.
        if (op.GetComponent(typeof(StraddleAI)) == null || op == lastDestroyed)
        {
            return;
        }
        lastDestroyed = op;
        Destroy(op.gameObject);
        numDestroyed++;
    }
    public virtual void Main()
    {
    }
}

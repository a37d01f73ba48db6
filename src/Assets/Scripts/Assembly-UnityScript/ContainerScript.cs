/*
 * Moves the centre of mass back along local z at start, and plays an impact sound on collisions
 * except in the first second after level load.
 */
using UnityEngine;

[System.Serializable]
public class ContainerScript : MonoBehaviour
{
    public AudioClip aclip_Cont2Con;
    public float lastTimePlayed;
    public virtual void Start()
    {
        GetComponent<Rigidbody>().centerOfMass = GetComponent<Rigidbody>().centerOfMass + new Vector3(0, 0, -1.2f);
    }
    public virtual void OnCollisionEnter(Collision collision)
    {
        if (Time.timeSinceLevelLoad < 1)
        {
            return;
        }
        if (!(Time.timeSinceLevelLoad - lastTimePlayed <= 0.35f))
        {
            GetComponent<AudioSource>().PlayOneShot(aclip_Cont2Con);
        }
        // The timestamp updates on every collision, silent ones too, so contacts spaced under 0.35
        // s apart stay silent.
        lastTimePlayed = Time.timeSinceLevelLoad;
    }
    public virtual void OnCollisionExit()
    {
    }
    public virtual void Main()
    {
    }
}

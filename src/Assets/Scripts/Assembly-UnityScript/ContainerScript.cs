using UnityEngine;

[System.Serializable]
public class ContainerScript : MonoBehaviour
{
    public AudioClip aclip_Cont2Con;
    public float lastTimePlayed;
    public virtual void Start()
    {
        GetComponent<Rigidbody>().centerOfMass = GetComponent<Rigidbody>().centerOfMass + new Vector3((float)0, (float)0, (float)-1.2);
    }
    public virtual void OnCollisionEnter(Collision collision)
    {
        if (Time.timeSinceLevelLoad < 1)
        {
            return;
        }
        if (!(Time.timeSinceLevelLoad - lastTimePlayed <= (float)0.35))
        {
            GetComponent<AudioSource>().PlayOneShot(aclip_Cont2Con);
        }
        lastTimePlayed = Time.timeSinceLevelLoad;
    }
    public virtual void OnCollisionExit()
    {
    }
    public virtual void Main()
    {
    }
}

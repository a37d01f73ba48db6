/*
 * Logs every collision this object enters: it prints the other object's name, then one line per
 * contact pair, and draws each contact normal as a white debug ray in the scene view for one
 * frame. BadCollision is only ever set to false, in Start and on collision exit.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class CarriedContainerBehavior : MonoBehaviour
{
    public bool BadCollision;
    public virtual void Update()
    {
    }
    public virtual void Start()
    {
        BadCollision = false;
    }
    public virtual void OnCollisionEnter(Collision collision)
    {
        MonoBehaviour.print(RuntimeServices.op_Addition("BadCollision with", collision.transform.name));
        ContactPoint[] contacts = collision.contacts;
        int index = 0;
        int count = contacts.Length;
        while (index < count)
        {
            ContactPoint contact = contacts[index];
            MonoBehaviour.print(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(contact.thisCollider, "name"), " hit "), UnityRuntimeServices.GetProperty(contact.otherCollider, "name")));
            // The ray starts at the contact point and runs along the normal for the normal's
            // length.
            Debug.DrawRay(contact.point, contact.normal, Color.white);
            index++;
        }
    }
    public virtual void OnCollisionExit()
    {
        BadCollision = false;
    }
    public virtual void Main()
    {
    }
}

/*
 * Sets pickedUpByCrane once the object gets any parent transform; this script only sets the flag
 * and never clears it.
 */
using System;
using UnityEngine;

[Serializable]
public class TrackedContainer : MonoBehaviour
{
    public bool pickedUpByCrane;

    public virtual void Update()
    {
        if (transform.parent != null)
            pickedUpByCrane = true;
    }

    public virtual void Awake()
    {
    }

    public virtual void Main()
    {
    }
}

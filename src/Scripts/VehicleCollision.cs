/*
 * Tracks trigger contacts for a collider placed below a vehicle object. OnTriggerStay stamps the
 * time of any contact from outside its parent object's hierarchy, and separately of contacts
 * GlobalsScript judges to be vehicles. Update clears each flag half a second after its last stamp.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class VehicleCollision : MonoBehaviour
{
	public bool collisionOverallStatus;
	public double collisionOverallTime;
	public bool collisionStatus;
	public double collisionTime;
	public Globals GlobalsScript;
	public Transform op;
	public virtual void OnTriggerEnter(Collider other)
	{
	}

	public virtual void OnTriggerStay(Collider other)
	{
		// Walks up to the root of the other collider; contacts whose root is this object's direct
		// parent are ignored, which requires this object to have a parent.
		op = other.transform;
		while (op.parent != null)
		{
			op = op.parent;
		}
		if (op.gameObject.GetInstanceID() == transform.parent.gameObject.GetInstanceID())
		{
			return;
		}
		collisionOverallStatus = true;
		collisionOverallTime = Time.realtimeSinceStartup;
		// Without a GlobalsScript, every outside contact counts as a vehicle collision.
		if (GlobalsScript == null)
		{
			collisionTime = Time.realtimeSinceStartup;
			collisionStatus = true;
		}
		else if (GlobalsScript.IsVehicle(op.gameObject))
		{
			collisionStatus = true;
			collisionTime = Time.realtimeSinceStartup;
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
	}

	public virtual void Update()
	{
		// Contact stamped at t = 10.0 keeps the flag true until t > 10.5; realtimeSinceStartup
		// ignores timeScale.
		if (!(collisionTime + 0.5f >= Time.realtimeSinceStartup))
		{
			collisionStatus = false;
		}
		if (!(collisionOverallTime + 0.5f >= Time.realtimeSinceStartup))
		{
			collisionOverallStatus = false;
		}
	}

	public virtual void Awake()
	{
		collisionTime = 0.0;
		collisionOverallTime = 0.0;
		collisionStatus = false;
		collisionOverallStatus = false;
	}

	public virtual void Start()
	{
	}

	public virtual void Main()
	{
	}
}

/*
 * Moves its object forward along its local z axis at 2 units per second regardless of frame rate.
 */
using Boo.Lang;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class automove : MonoBehaviour
{
	public virtual void Update()
	{
		transform.Translate(0.0f, 0.0f, 2f * Time.deltaTime);
	}

	public virtual void Main()
	{
	}
}

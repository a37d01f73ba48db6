/*
 * Unity component that loads the scene at build index 1 when the MainMenu button is released.
 */
using Boo.Lang;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class returntomenu : MonoBehaviour
{
	public virtual void Update()
	{
		// GetButtonUp is true only in the release frame, so holding the button loads nothing.
		if (Input.GetButtonUp("MainMenu"))
		{
			print("button pressed");
			Application.LoadLevel(1);
		}
	}

	public virtual void Main()
	{
	}
}

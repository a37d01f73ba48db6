/*
 * Shows each tlist texture on this object's material for two seconds, then sets isdone so Update
 * loads scene 1.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class Intro : MonoBehaviour
{
	public Texture2D[] tlist;
	public bool isdone;
	public virtual void Update(){
		if (isdone == true)
			Application.LoadLevel(1);
	}	//end update
	// Use this for initialization
	public virtual void Start()
	{

		StartCoroutine(ScrollTextures());
	}
	public virtual void Awake()
	{
		isdone = false;
	}
	public virtual IEnumerator ScrollTextures()
	{
		foreach (var item in tlist)
		{
		this.renderer.material.mainTexture = item;
		yield return new WaitForSeconds(2);
		}
		// Update checks this flag every frame, so the scene load starts on the next frame.
		isdone = true;
	}
}

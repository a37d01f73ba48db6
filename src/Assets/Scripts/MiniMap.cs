/*
 * A coroutine started in Start renders MiniMapCam manually every frame, yielding null between
 * renders.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MiniMap : MonoBehaviour {
	public Camera MiniMapCam;
	
	public virtual void Start () { StartCoroutine(RenderTimer()); }
	
	public virtual IEnumerator RenderTimer () {
		while(true) {
			MiniMapCam.Render();
			yield return null;
		}
	}

	
	public virtual void Update () {  }
}

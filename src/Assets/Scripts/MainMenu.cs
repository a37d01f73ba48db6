/*
 * Draws the title, three 200-pixel scene buttons and a Quit button, rebuilt on every GUI pass. A
 * click loads scene 2, 3 or 4, or quits.
 */
using UnityEngine;

[System.Serializable]
public class MainMenu : MonoBehaviour {
	public Texture RSIcon;
	public Texture CraneIcon;
	public Texture ShipIcon;
	public Texture FreeplayIcon;
	public Texture LoadingIcon;
	public GUISkin menuSkin;
	public GUISkin buttonSkin;
	
	
	public virtual void Update () {  }
	
	
	public virtual void OnGUI () {
		var curHeight = 10;
		var heightInc = 225;
		
		GUI.skin = menuSkin;
		
		//Title
		GUI.Label(new Rect(Screen.width/2-200,curHeight,400,200), "VisPort");
		
		curHeight += heightInc;	
		
		GUI.skin = buttonSkin;
		// The three buttons, with 50-pixel gaps, span from 350 left of centre to 350 right of
		// centre.
		if(GUI.Button(new Rect(Screen.width/2-350,curHeight,200,200),new GUIContent("Reach Stacker",RSIcon)))
			Application.LoadLevel(2);
		
		if(GUI.Button(new Rect(Screen.width/2-100,curHeight,200,200),new GUIContent("Crane",CraneIcon)))
			Application.LoadLevel(3);

		if(GUI.Button(new Rect(Screen.width/2+150,curHeight,200,200),new GUIContent("Ship Docking",ShipIcon)))
			Application.LoadLevel(4);
		
		// The row sits at 235, so Quit lands at 685.
		curHeight += heightInc;
		curHeight += heightInc;
		
		//Quit Button
		if(GUI.Button(new Rect(Screen.width/2-50,curHeight,100,50),"Quit"))
			Application.Quit();
	}
}

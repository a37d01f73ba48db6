/*
 * Draws the start and pause menus with Unity's immediate-mode GUI and pauses the game through
 * Time.timeScale. Start opens the menu with time frozen. Update toggles the menu on the MainMenu
 * button or forces the game-over page. OnGUI draws the page that currpage names, or the Menu and
 * Help buttons during play. Options edits fs, selRes and curidx, and Play closes the menu and
 * restarts time.
 */
using UnityEngine;

[System.Serializable]
public class PauseMenu : MonoBehaviour {
	public bool menuMode;
	public bool started;
	public bool gameOver;
	public int finalScore;
	public Transform StartCam;
	public bool minimap;
	public Texture2D KeyboardLayout;
	public Texture2D JoystickLayout;
	
	
	public Page currpage;
	public ISubPage isubpage;
	public string InstructionsText;
	public TextAsset myFile;
	public GUISkin warningSkin;
	public GUISkin menuSkin;
	

	public Resolution selRes;
	public int curidx;
	public bool fs;
	
	public PauseMenu () {}
	
	public virtual void Start () {
		menuMode = true;
		started = false;
		Time.timeScale = 0;
		currpage = Page.Main;
		finalScore = 0;
		gameOver = false;
		isubpage = ISubPage.Instructions;
		
		// myFile must be assigned in the Inspector; its text appears on the first main page and on
		// the Instructions subpage.
		InstructionsText = myFile.text;
		
		selRes = Screen.currentResolution;
		fs = Screen.fullScreen;
	}
	
	public virtual void Update () {
		// While gameOver is set, the page is forced to GameOver every frame and the MainMenu
		// button is ignored.
		if(gameOver)
			currpage = Page.GameOver;
		else if(Input.GetButtonUp("MainMenu")) {
			print("Menu Enabled");
			if (menuMode)
				Play();
			else
				menuMode = true;
		}
	}

	public virtual void OnGUI () {
		GUI.skin = menuSkin;
		var curHeight = 100;
		var heightInc = 60;
		
		if (menuMode || gameOver) {		
			// Set again on every pass, so time stays frozen while any menu page or the game-over
			// screen is shown.
			Time.timeScale = 0;
			var page = currpage;
			if (page == Page.Main) {
				if (started) {
					if(GUI.Button(new Rect(Screen.width/2-100,curHeight,200,40),"Continue"))
						Play();
				}
				else
					if(GUI.Button(new Rect(Screen.width/2-100,curHeight,200,40),"Play"))
						Play();
				
				curHeight += heightInc;		
				
				if(GUI.Button(new Rect(Screen.width/2-100,curHeight,200,40),"Options")) {
					fs = Screen.fullScreen;
					var resolutions = Screen.resolutions;
					var count = 0;
					// curidx ends as the 1-based count of the last resolution smaller than the
					// screen in both dimensions, so it indexes the entry after that one; with
					// 800x600, 1024x768 and 1280x720 on a 1280x800 screen, the first two qualify
					// and curidx is 2.
					foreach (var res in resolutions) {
						count++;
						if (res.width < Screen.width && res.height < Screen.height)
							curidx = count;
					}
					selRes.width = Screen.width;
					selRes.height = Screen.height;
					currpage = Page.Options;
				}
					
				
				curHeight += heightInc;
				
				if(GUI.Button(new Rect(Screen.width/2-100,curHeight,200,40),"Instructions"))
					currpage = Page.Instructions;
				
				curHeight += heightInc;
				
				// The Main Menu button is offered only outside scene 0, and it loads scene 1.
				if (Application.loadedLevel != 0) {
					if(GUI.Button(new Rect(Screen.width/2-100,curHeight,200,40),"Main Menu"))
						Application.LoadLevel(1);
					curHeight += heightInc;
				}
				
				if(GUI.Button(new Rect(Screen.width/2-100,curHeight,200,40),"Restart"))
					Application.LoadLevel(Application.loadedLevel);
				
				curHeight += heightInc;
				
				if(!started) {
					// The skin is switched only after the buttons are drawn, so the text area
					// alone uses the default skin.
					GUI.skin = null; //default skin
					GUI.TextArea(new Rect(Screen.width/2-414,curHeight,828,390), InstructionsText);
				}
			}
			else if(page == Page.Instructions)
				InstructionsSubPage();
			else if(page == Page.Options)
				OptionsSubPage();
			else if(page == Page.GameOver) {
				GUI.skin = warningSkin;
				GUI.Label(new Rect (Screen.width/2-150,curHeight,300,100), "Game Over");
				curHeight += heightInc*2;
				
				GUI.Label(new Rect (Screen.width/2-200,curHeight,500,100), "Final Score: "+finalScore);
				
				curHeight += heightInc*2;
				
				GUI.skin = null; //default skin
				
				if (GUI.Button(new Rect(Screen.width/2-100,curHeight,200,40),"Play Again"))
					Application.LoadLevel(Application.loadedLevel);
				
				curHeight += heightInc;
				
				if(GUI.Button(new Rect(Screen.width/2-100,curHeight,200,40),"Quit"))
					Application.Quit();
				
				
				curHeight += heightInc;
			}
			else { }
		}
		else {
			// Puts the in-game buttons 40 pixels above a fraction of the screen height, higher
			// when the minimap is shown; a 1000-pixel screen gives 740 or 940.
			if (minimap)
				curHeight = (int)(Screen.height*0.78F - 40);
			else
				curHeight = (int)(Screen.height*0.98F - 40);
			
			if(GUI.Button(new Rect(10,curHeight,100,40),"Menu"))
				menuMode = true;
			if(GUI.Button(new Rect(115,curHeight,100,40),"Help")) {
				menuMode = true;
				currpage = Page.Instructions;
			}
		}
	}
	
	public virtual void OptionsSubPage () {
		var curHeight = 100;
		var heightInc = 60;
		
		if(GUI.Button(new Rect(Screen.width/2-100,curHeight,200,40),"Main Menu"))
			currpage = Page.Main;
		
		curHeight += heightInc;
		
		GUI.Label(new Rect(Screen.width/2-100,curHeight,100,30),"Volume");
		// Volume is written straight to AudioListener.volume and changes at once, unlike fs and
		// selRes, which wait for Apply.
		AudioListener.volume = GUI.HorizontalSlider(new Rect(Screen.width/2,curHeight,100,40),AudioListener.volume,0,1.0F);

		curHeight += heightInc;
		
		fs = GUI.Toggle(new Rect(Screen.width/2-100,curHeight,200,30), fs, "FullScreen");
		
		curHeight += heightInc;
		
		var resolutions = Screen.resolutions;
		
		// GUI.Button stands left of && so the button is always drawn; the index check only decides
		// whether a click moves selRes.
		if(GUI.Button(new Rect(Screen.width/2-100,curHeight,20,40),"<") && curidx >0) {
			curidx--;
			selRes = resolutions[curidx];
		}
		
		if(GUI.Button(new Rect(Screen.width/2+80,curHeight,20,40),">") && curidx <resolutions.Length-1) {
			curidx++;
			selRes = resolutions[curidx];
		}
		
		GUI.Box(new Rect(Screen.width/2-70,curHeight,140,40),selRes.width+"X"+selRes.height);
		
		curHeight += heightInc;
		
		if(GUI.Button(new Rect(Screen.width/2-100,curHeight,200,40),"Apply"))
			Screen.SetResolution(selRes.width, selRes.height, fs);
		
		curHeight += heightInc;
	}
	
	public virtual void InstructionsSubPage () {
		var curHeight = 100;
		var heightInc = 60;
		
		if(GUI.Button(new Rect(Screen.width/2-100,curHeight,200,40),"Main Menu"))
			currpage = Page.Main;
		
		curHeight += heightInc;
		
		if(GUI.Button(new Rect(Screen.width/2-300,curHeight,190,40),"Instructions"))
			isubpage = ISubPage.Instructions;
		if(GUI.Button(new Rect(Screen.width/2-100,curHeight,190,40),"Keyboard"))
			isubpage = ISubPage.Keyboard;
		if(GUI.Button(new Rect(Screen.width/2+100,curHeight,190,40),"Joystick"))
			isubpage = ISubPage.Joystick;
		
		curHeight += heightInc;
		
		var subpage = isubpage;
		if (subpage == ISubPage.Instructions) {
			GUI.skin = null; //default skin
			GUI.TextArea(new Rect(Screen.width/2-414,curHeight,828,390), InstructionsText);
		}
		else if (subpage == ISubPage.Keyboard) {
			GUI.DrawTexture(new Rect(Screen.width/2-414,curHeight,828,390), KeyboardLayout);
		}
		else if (subpage == ISubPage.Joystick) {
			GUI.DrawTexture(new Rect(Screen.width/2-384,curHeight,768,576), JoystickLayout);
		}
		else { }
	}
	
	/// <summary>
	/// Serves Play, Continue and the MainMenu toggle; setting started turns Play into Continue and
	/// hides the start-page text.
	/// </summary>
	public virtual void Play () {
		menuMode = false;
		Time.timeScale = 1.0f;
		currpage = Page.Main;
		started = true;
		// StartCam must carry a camera; it is switched off once play begins, and this class never
		// switches it back on.
		StartCam.camera.enabled = false;
	}
}

/// <summary>
/// Runs a pause menu that freezes the game by setting the time scale to 0 while the menu or
/// game-over screen is showing, and restores it to 1 when play starts. Start opens the menu frozen
/// on the main page. Update swaps between menu and play on the MainMenu button, and forces the
/// game-over page once gameOver is true. OnGUI draws the page named by currpage each frame, handing
/// the Options and Instructions pages to their own methods. Play is the single path back into the
/// game: it clears menuMode, resumes time, resets the page to Main and turns off the start camera.
/// </summary>
[System.Serializable]
public class PauseMenu2 : UnityEngine.MonoBehaviour {
	public bool menuMode;
	public bool started;
	public bool gameOver;
	public int finalScore;
	public UnityEngine.Transform StartCam;
	public bool minimap;
	public UnityEngine.Texture2D KeyboardLayout;
	public UnityEngine.Texture2D JoystickLayout;
	public Page currpage;
	public ISubPage isubpage;
	public string InstructionsText;
	public UnityEngine.TextAsset myFile;
	public UnityEngine.GUISkin warningSkin;
	public UnityEngine.GUISkin menuSkin;
	public UnityEngine.Resolution selRes;
	public int curidx;
	public bool fs;
	public void Start() {
		this.menuMode = true;
		this.started = false;
		// Time stays frozen until Play sets the time scale back to 1.
		UnityEngine.Time.timeScale = 0f;
		this.currpage = Page.Main;
		this.finalScore = 0;
		this.gameOver = false;
		this.isubpage = ISubPage.Instructions;
		// The instructions text is read from the asset once, so editing the asset at runtime has
		// no effect.
		this.InstructionsText = this.myFile.text;
		this.selRes = UnityEngine.Screen.currentResolution;
		this.fs = UnityEngine.Screen.fullScreen;
	}
	
	public void Update() {
		if (this.gameOver) {
			// This runs every frame, so while gameOver is true no other page can stay selected.
			this.currpage = Page.GameOver;
		} else if (UnityEngine.Input.GetButtonUp("MainMenu")) {
			// The same button toggles: inside the menu it resumes play; during play it only
			// reopens the menu, and OnGUI then freezes time.
			if (this.menuMode) {
				this.Play();
			} else {
				this.menuMode = true;
			}
		}
	}
	
	public void OnGUI() {
		UnityEngine.GUI.skin = this.menuSkin;
		int y = 100;
		int spacing = 60;
		if (this.menuMode || this.gameOver) {
			// This is set on every GUI pass, so time stays frozen however the menu was opened.
			UnityEngine.Time.timeScale = 0f;
			Page page = this.currpage;
			if (page == Page.Main) {
				// After the first Play, started is true and the first button reads "Continue".
				// Both labels call Play.
				if (this.started) {
					if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 100, y, 200, 40), "Continue")) {
						this.Play();
					}
				} else {
					if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 100, y, 200, 40), "Play")) {
						this.Play();
					}
				}
				y += spacing;
				if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 100, y, 200, 40), "Options")) {
					// Opening Options seeds its state from the live screen. The display shows the
					// current screen size rather than an entry of the resolution list.
					this.fs = UnityEngine.Screen.fullScreen;
					UnityEngine.Resolution[] resolutions = UnityEngine.Screen.resolutions;
					int cnt = 0;
					// cnt counts from 1, so curidx ends as the 0-based index just after the last
					// resolution smaller in both dimensions. For example, with [800x600, 1024x768,
					// 1920x1080] on a 1280x1024 screen, curidx becomes 2. If no resolution is
					// smaller, curidx keeps its previous value.
					foreach (UnityEngine.Resolution res in resolutions) {
						cnt++;
						if ((res.width < UnityEngine.Screen.width) && (res.height < UnityEngine.Screen.height)) {
							this.curidx = cnt;
						}
					}
					this.selRes.width = UnityEngine.Screen.width;
					this.selRes.height = UnityEngine.Screen.height;
					this.currpage = Page.Options;
				}
				y += spacing;
				// The "Main Menu" button, which loads scene 1, appears only outside scene 0, and
				// then pushes Restart down one row.
				if (UnityEngine.Application.loadedLevel != 0) {
					if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 100, y, 200, 40), "Main Menu")) {
						UnityEngine.Application.LoadLevel(1);
					}
					y += spacing;
				}
				if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 100, y, 200, 40), "Restart")) {
					UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
				}
				y += spacing;
			} else if (page == Page.Instructions) {
				this.InstructionsSubPage();
			} else if (page == Page.Options) {
				this.OptionsSubPage();
			} else if (page == Page.GameOver) {
				UnityEngine.GUI.skin = this.warningSkin;
				UnityEngine.GUI.Label(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 150, y, 300, 100), "Game Over");
				y += spacing * 2;
				UnityEngine.GUI.Label(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 200, y, 500, 100), "Final Score: " + this.finalScore);
				y += spacing * 2;
				// Clearing the skin gives the buttons below the default look. OnGUI puts menuSkin
				// back at the start of the next pass.
				UnityEngine.GUI.skin = null;
				if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 100, y, 200, 40), "Play Again")) {
					UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
				}
				y += spacing;
				if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 100, y, 200, 40), "Quit")) {
					UnityEngine.Application.Quit();
				}
				y += spacing;
			}
		} else {
			// The HUD buttons sit above the bottom edge. On a 1000-pixel-high screen, y is 740
			// with the minimap and 940 without it.
			if (this.minimap) {
				y = (int) ((UnityEngine.Screen.height * 0.78f) - 40);
			} else {
				y = (int) ((UnityEngine.Screen.height * 0.98f) - 40);
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(10, y, 100, 40), "Menu")) {
				this.menuMode = true;
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(115, y, 100, 40), "Help")) {
				// Help opens the menu straight onto the Instructions page.
				this.menuMode = true;
				this.currpage = Page.Instructions;
			}
		}
	}
	
	public virtual void OptionsSubPage() {
		int y = 100;
		int spacing = 60;
		if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 100, y, 200, 40), "Main Menu")) {
			this.currpage = Page.Main;
		}
		y += spacing;
		UnityEngine.GUI.Label(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 100, y, 100, 30), "Volume");
		// The slider writes the global listener volume directly on every pass, so a change is
		// heard at once without pressing Apply.
		UnityEngine.AudioListener.volume = UnityEngine.GUI.HorizontalSlider(new UnityEngine.Rect(UnityEngine.Screen.width / 2, y, 100, 40), UnityEngine.AudioListener.volume, 0f, 1f);
		y += spacing;
		this.fs = UnityEngine.GUI.Toggle(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 100, y, 200, 30), this.fs, "FullScreen");
		y += spacing;
		UnityEngine.Resolution[] Resolutions = UnityEngine.Screen.resolutions;
		if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 100, y, 20, 40), "<")) {
			// The arrows step through the resolution list, stopping at either end. Nothing on
			// screen changes until Apply is pressed.
			if (this.curidx > 0) {
				this.curidx--;
				this.selRes = Resolutions[this.curidx];
			}
		}
		if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) + 80, y, 20, 40), ">")) {
			if (this.curidx < (Resolutions.Length - 1)) {
				this.curidx++;
				this.selRes = Resolutions[this.curidx];
			}
		}
		UnityEngine.GUI.Box(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 70, y, 140, 40), this.selRes.width + "X" + this.selRes.height);
		y += spacing;
		if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 100, y, 200, 40), "Apply")) {
			// Apply uses both the selected resolution and the fullscreen toggle together.
			UnityEngine.Screen.SetResolution(this.selRes.width, this.selRes.height, this.fs);
		}
		y += spacing;
	}
	
	public virtual void InstructionsSubPage() {
		int y = 100;
		int spacing = 60;
		if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 100, y, 200, 40), "Main Menu")) {
			this.currpage = Page.Main;
		}
		y += spacing;
		if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 300, y, 190, 40), "Instructions")) {
			this.isubpage = ISubPage.Instructions;
		}
		if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 100, y, 190, 40), "Keyboard")) {
			this.isubpage = ISubPage.Keyboard;
		}
		if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) + 100, y, 190, 40), "Joystick")) {
			this.isubpage = ISubPage.Joystick;
		}
		y += spacing;
		// The sub-page chosen here persists in isubpage, so returning to Help reopens the last
		// tab.
		ISubPage psubpage = this.isubpage;
		if (psubpage == ISubPage.Instructions) {
			UnityEngine.GUI.skin = null;
			UnityEngine.GUI.TextArea(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 414, y, 828, 390), this.InstructionsText);
		} else if (psubpage == ISubPage.Keyboard) {
			UnityEngine.GUI.DrawTexture(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 414, y, 828, 390), this.KeyboardLayout);
		} else if (psubpage == ISubPage.Joystick) {
			// The joystick image is 768x576 and centred by subtracting half its width.
			UnityEngine.GUI.DrawTexture(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - (768 / 2), y, 768, 576), this.JoystickLayout);
		}
	}
	
	public virtual void Play() {
		this.menuMode = false;
		UnityEngine.Time.timeScale = 1f;
		this.currpage = Page.Main;
		this.started = true;
		// Disabling the start camera leaves rendering to the scene's other cameras.
		this.StartCam.camera.enabled = false;
	}
}

/*
 * Runs the intro, the main menu, level 2's two pause menus and level 4's return to the menu
 * through the Game helper, asserting on the drawn GUI lines and on Application.loadedLevel. Each
 * pause-menu test runs once for PauseMenu and once for PauseMenu2. It reads their shared fields by
 * name through dynamic, so one body checks both types. Every scenario begins with Game.Start,
 * which reloads the scene, so one test's clicks do not carry into the next. AudioListener.volume
 * outlives that reset and is put back by hand.
 */
using System;
using UnityEngine;
using Xunit;

// The intro slides, the main menu, the in-game pause menus (PauseMenu, PauseMenu2) and returntomenu.
public class MenuTests
{
    // Level 2 with one of its two pause menus running (PauseMenu2 is attached there disabled), after its first frame.
    static dynamic Menu(Type type)
    {
        Game.Start(2);
        PauseMenu first = Game.Get<PauseMenu>("Sim");
        PauseMenu2 second = Game.Get<PauseMenu2>("Sim");
        // Exactly one of the two menus stays enabled, so only one of them draws and answers
        // clicks.
        first.enabled = type == typeof(PauseMenu);
        second.enabled = !first.enabled;
        Game.Frames(1);
        // Returned as dynamic so callers can read fields such as started, menuMode and currpage on
        // either type.
        return first.enabled ? first : second;
    }

    // a click answers in the next frame; the frame after it draws the page it led to
    static void Click(string text)
    {
        Game.Run("click " + text);
        Game.Frames(2);
    }

    [Fact]
    public void Intro_ShowsEachSlideForTwoSecondsThenLoadsTheMainMenu()
    {
        Game.Start(0);
        Renderer screen = Game.Get<Renderer>("IntroScreen");
        // At 50 frames a second each slide lasts 100 frames. The checks at 90, 110 and 210 frames
        // fall on either side of the slide changes.
        Game.Frames(90);
        Assert.Equal("Slide1", screen.material.mainTexture.name);
        Game.Frames(20);
        Assert.Equal("Slide2", screen.material.mainTexture.name);
        Game.Frames(100);
        Assert.Equal("Slide3", screen.material.mainTexture.name);
        Game.Frames(80);
        // The intro level is still loaded at frame 290; the main menu takes over by frame 310.
        Assert.Equal(0, Application.loadedLevel);
        Game.Frames(20);
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(Game.Shows("Button \"Reach Stacker\""));
    }

    [Fact]
    public void MainMenu_ButtonsLoadLevels2To4AndQuitQuits()
    {
        var picks = new[] { ("Reach Stacker", 2, "ReachStacker"), ("Crane", 3, "Crane"), ("Ship Docking", 4, "Tug1") };
        foreach (var (button, level, probe) in picks)
        {
            Game.Start(1);
            Game.Frames(3);
            Assert.Equal(1, Application.loadedLevel);
            Game.Run("click " + button);
            Game.Frames(1);
            Assert.Equal(level, Application.loadedLevel);
            // The probe object exists only in the level the button should load, and MainMenu's
            // absence shows the menu scene was replaced.
            Assert.NotNull(Game.Find(probe));
            Assert.Null(Game.Find("MainMenu"));
            Assert.False(Host.Quit);
        }
        // Quitting sets Host.Quit but does not load another level.
        Game.Start(1);
        Game.Run("click Quit");
        Game.Frames(1);
        Assert.True(Host.Quit);
        Assert.Equal(1, Application.loadedLevel);
    }

    [Theory]
    [InlineData(typeof(PauseMenu))]
    [InlineData(typeof(PauseMenu2))]
    public void PauseMenus_PlayStartsTheGameAndMenuPausesIt(Type type)
    {
        dynamic m = Menu(type);
        Camera startCam = Game.Find("StartCam").camera;
        // Level 2 starts paused until Play is clicked.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.Shows("Button \"Play\" (412,100,200,40)"));
        // before the game starts PauseMenu shows the instructions under its buttons; PauseMenu2 does not
        Assert.Equal(type == typeof(PauseMenu), Game.Shows("TextArea \"VISPORT"));

        Click("Play");
        Assert.True((bool)m.started);
        Assert.False((bool)m.menuMode);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(startCam.enabled);
        Assert.False(Game.Shows("\"Play\""));
        Assert.True(Game.Shows("Button \"Menu\" (10,559,100,40)"));   // above the minimap
        // Turning the minimap off moves the Menu button from y 559 down to y 712 on the next
        // frame.
        m.minimap = false;
        Game.Frames(1);
        Assert.True(Game.Shows("Button \"Menu\" (10,712,100,40)"));   // at the bottom without one

        Click("Menu");
        Assert.True((bool)m.menuMode);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.Shows("Button \"Continue\" (412,100,200,40)"));
        // The paused main page draws no TextArea, unlike PauseMenu's page before the game starts.
        Assert.False(Game.Shows("TextArea"));
        Click("Continue");
        Assert.False((bool)m.menuMode);
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData(typeof(PauseMenu))]
    [InlineData(typeof(PauseMenu2))]
    public void PauseMenus_OptionsShowVolumeAndApplyFullScreenAndResolution(Type type)
    {
        dynamic m = Menu(type);
        // AudioListener.volume is global and survives Game.Start, so the finally block resets it
        // for later tests.
        try
        {
            Click("Options");
            Assert.Equal(Page.Options, (Page)m.currpage);
            Assert.Equal(1, (int)m.curidx);   // 1024 x 768 comes after the one smaller resolution
            Assert.True(Game.Shows("Box \"1024X768\""));
            Game.Run("slide 0.25", "frames 2");
            Assert.Equal(0.25f, AudioListener.volume);
            Assert.True(Game.Shows("Slider \"0.25\""));
            Game.Run("slide 3", "frames 1");
            Assert.Equal(1f, AudioListener.volume); // held to the slider's range
            Assert.True(Game.Shows("Toggle \"FullScreen: False\""));
            // The resolution index runs from 0 to 2, and the arrows stop at either end instead of
            // wrapping.
            Click(">");
            Assert.True(Game.Shows("Box \"1280X1024\""));
            Click(">");                       // already the largest
            Assert.Equal(2, (int)m.curidx);
            Click("<");
            Click("<");
            Click("<");                       // already the smallest
            Assert.Equal(0, (int)m.curidx);
            Assert.True(Game.Shows("Box \"800X600\""));
            // The toggle changes only the menu's fs field; Screen stays untouched until Apply.
            Click("FullScreen");
            Assert.True((bool)m.fs);
            Assert.True(Game.Shows("Toggle \"FullScreen: True\""));
            Assert.Equal(1024, Screen.width);  // nothing changes before Apply
            Assert.False(Screen.fullScreen);
            Click("Apply");
            Assert.Equal(800, Screen.width);
            Assert.Equal(600, Screen.height);
            Assert.True(Screen.fullScreen);
            Click("Main Menu");                // back to the menu's first page, not to level 1
            Assert.Equal(Page.Main, (Page)m.currpage);
            Assert.Equal(2, Application.loadedLevel);
            Assert.True(Game.Shows("Button \"Options\""));
        }
        finally { AudioListener.volume = 1f; }
    }

    [Theory]
    [InlineData(typeof(PauseMenu))]
    [InlineData(typeof(PauseMenu2))]
    public void PauseMenus_HelpOpensInstructionsKeyboardAndJoystickPages(Type type)
    {
        dynamic m = Menu(type);
        Click("Play");
        Click("Help");
        Assert.True((bool)m.menuMode);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Page.Instructions, (Page)m.currpage);
        Assert.True(Game.Shows("TextArea \"VISPORT"));
        Click("Keyboard");
        // The keyboard and joystick pages each draw one texture, told apart by their rects.
        Assert.True(Game.Shows("Texture \"\" (98,220,828,390)"));
        Assert.False(Game.Shows("TextArea"));
        Click("Joystick");
        Assert.True(Game.Shows("Texture \"\" (128,220,768,576)"));
        Click("Instructions");
        Assert.True(Game.Shows("TextArea \"VISPORT"));
        Click("Main Menu");
        Assert.Equal(Page.Main, (Page)m.currpage);
        Assert.Equal(2, Application.loadedLevel);
        Assert.True(Game.Shows("Button \"Continue\""));
        // PauseMenu's first page also leads to the instructions; PauseMenu2's has no such button
        Assert.Equal(type == typeof(PauseMenu), Game.Shows("Button \"Instructions\""));
        if (type == typeof(PauseMenu))
        {
            Click("Instructions");
            Assert.Equal(Page.Instructions, (Page)m.currpage);
        }
    }

    [Theory]
    [InlineData(typeof(PauseMenu))]
    [InlineData(typeof(PauseMenu2))]
    public void PauseMenus_MainMenuLoadsLevel1AndRestartReloadsTheLevel(Type type)
    {
        // Menu is called again below because each call restarts level 2 from scratch.
        Menu(type);
        Click("Main Menu");
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(Game.Shows("Button \"Crane\""));

        Menu(type);
        Click("Play");
        Click("Menu");
        GameObject sim = Game.Find("Sim");
        Click("Restart");
        Assert.Equal(2, Application.loadedLevel);
        // == is used instead of Assert.Null because Unity's overloaded equality reports a
        // destroyed object as null.
        Assert.True(sim == null);              // the old level is gone
        Assert.NotNull(Game.Find("Sim"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.Shows("Button \"Play\""));
    }

    [Theory]
    [InlineData(typeof(PauseMenu))]
    [InlineData(typeof(PauseMenu2))]
    public void PauseMenus_GameOverShowsTheFinalScoreThenPlayAgainOrQuit(Type type)
    {
        dynamic m = Menu(type);
        Click("Play");
        if (type == typeof(PauseMenu))
        {
            // the coordinator ends the game at EndTime and hands its score to PauseMenu
            ReachStackerArcadeCoordinator game = Game.Get<ReachStackerArcadeCoordinator>("Sim");
            game.Score = 350;
            // gametime is set just below EndTime so the next frames cross it and the coordinator
            // ends the game.
            game.gametime = game.EndTime - 0.01f;
        }
        else
        {
            // PauseMenu2 has no coordinator here, so its game-over fields are set directly.
            m.finalScore = 350;
            m.gameOver = true;
        }
        Game.Frames(3);
        Assert.Equal(Page.GameOver, (Page)m.currpage);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.Shows("Label \"Game Over\""));
        Assert.True(Game.Shows("Label \"Final Score: 350\""));
        Assert.False(Game.Shows("\"Menu\""));
        // Pressing MainMenu is ignored once the game is over, so the Game Over page and the final
        // score stay on screen.
        Game.Run("press MainMenu");             // ignored once the game is over
        Game.Frames(3);
        Assert.False((bool)m.menuMode);
        Assert.True(Game.Shows("Label \"Final Score: 350\""));

        // Play Again reloads level 2 in its paused starting state.
        Click("Play Again");
        Assert.Equal(2, Application.loadedLevel);
        Assert.True(Game.Shows("Button \"Play\""));

        // A fresh level 2 is forced straight to game over to reach its Quit button.
        m = Menu(type);
        m.gameOver = true;
        Game.Frames(2);
        Click("Quit");
        Assert.True(Host.Quit);
    }

    [Theory]
    [InlineData(typeof(PauseMenu))]
    [InlineData(typeof(PauseMenu2))]
    public void PauseMenus_MainMenuInputButtonStartsAndPausesTheGame(Type type)
    {
        dynamic m = Menu(type);
        // Holding MainMenu starts nothing; the menu acts on the release.
        Game.Run("hold MainMenu");
        Game.Frames(3);
        Assert.False((bool)m.started);          // on release, not while held
        Game.Run("release MainMenu");
        Game.Frames(1);
        Assert.True((bool)m.started);
        Assert.False((bool)m.menuMode);
        Assert.Equal(1f, Time.timeScale);
        // A second press during play opens the pause menu and stops time, without leaving level 2.
        Game.Run("press MainMenu");
        Game.Frames(2);
        Assert.True((bool)m.menuMode);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.Shows("Button \"Continue\""));
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void ReturnToMenu_MainMenuInputButtonLoadsLevel1()
    {
        Game.Start(4);
        // In level 4, holding the button keeps the level loaded; level 1 loads only on release,
        // and the handler logs "button pressed".
        Game.Run("hold MainMenu");
        Game.Frames(5);
        Assert.Equal(4, Application.loadedLevel);
        Game.Run("release MainMenu");
        Game.Frames(1);
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(Game.Printed("button pressed"));
    }
}

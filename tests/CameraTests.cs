/*
 * Plays level scenes through the Game host and checks the free camera, the drivable vehicles,
 * free-look, the orbit camera, the minimap and the Manager's road-truck draws by reading component
 * fields, transforms, the drawn GUI text (Game.Shows) and the printed output (Game.Printed). Each
 * test starts a level, sets input through Input or through host commands passed to Game.Run,
 * advances whole frames of 0.02 s of game time at time scale 1, and then asserts. Input values
 * stay set until changed, so a test that turns the camera must set the mouse axes back to zero
 * before it moves on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The free camera and the drivables (GlobalCameraControl, GlobalInterface), free-look (MainCameraMovement),
// the orbit camera (PortCamControl), the minimap (MiniMap), and the Manager's road-truck interarrival times (level 5).
public class CameraTests
{
    /// <summary>
    /// The non-generic GetComponent returns a Component, so the result is cast. Only the seven real
    /// drivable slots are ever passed in.
    /// </summary>
    static GlobalInterface GI(Transform t) { return (GlobalInterface)t.GetComponent(typeof(GlobalInterface)); }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // The tolerance is an absolute 1 cm. The message prints both vectors with one decimal, so
        // a failing pair can look equal in the message, for example (5.0, 0.0, 0.0) against 5.04.
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + " but was " + actual);
    }

    static GlobalCameraControl Level5()
    {
        // One frame is run before the controller is fetched, so its Drivables array and
        // GlobalCamera are already filled in when the tests read them.
        Game.Start(5);
        Game.Frames(1);
        return Game.Get<GlobalCameraControl>("GlobalCameraControl");
    }

    // the mouse axes (the host's `axis` command takes one-word names only)
    static void Mouse(float x, float y)
    {
        // Both axes keep their values across frames until they are set again. That is why the
        // tests call Mouse(0, 0) after a turn.
        Input.SetAxis("Mouse X", x);
        Input.SetAxis("Mouse Y", y);
    }

    static void Toggle()
    {
        // The toggle is a single press, and two frames run before the caller reads CurrentDrivable
        // or the camera flags.
        Game.Run("press ToggleDriveable");
        Game.Frames(2);
    }

    [Fact]
    public void ToggleDriveable_CyclesEveryDrivableThenBackToTheFreeCamera()
    {
        GlobalCameraControl gcc = Level5();
        GameObject free = gcc.GlobalCamera;
        Transform[] d = gcc.Drivables;
        Assert.Equal(8, d.Length);              // 2 cranes, reach stacker, tractor, 3 straddles, SimInit's empty slot
        // The outer loop steps through slots 0 to 6 in order. The inner loop checks all seven real
        // drivables each time: only slot i, the current one, may be controlled and have its camera
        // active.
        for (int i = 0; i < 7; i++)
        {
            Toggle();
            Assert.Equal(i, gcc.CurrentDrivable);
            Assert.False(free.active);
            for (int k = 0; k < 7; k++)
            {
                Assert.Equal(k == i, GI(d[k]).isCameraActive);
                Assert.Equal(k == i, GI(d[k]).isControlled);
            }
        }
        Toggle();                               // the empty slot ends the cycle
        Assert.Equal(-1, gcc.CurrentDrivable);
        Assert.True(free.active);
        Assert.All(d.Take(7), t => Assert.False(GI(t).isControlled || GI(t).isCameraActive));
        Assert.True(Game.Printed("Change Camera View"));

        gcc.Drivables = new[] { d[0], d[1] };   // without an empty slot the cycle ends at the array's end
        // Trace: the first toggle goes from -1 to 0, the second from 0 to 1, and the third runs
        // past the end of the two-slot array, giving -1 and the free camera again.
        Toggle();
        Toggle();
        Assert.Equal(1, gcc.CurrentDrivable);
        Toggle();
        Assert.Equal(-1, gcc.CurrentDrivable);
        Assert.True(free.active);
        Assert.False(GI(d[1]).isControlled);
    }

    [Fact]
    public void MouseSelect_DriveMeTakesTheClickedDrivableAndFreeViewGivesItBack()
    {
        GlobalCameraControl gcc = Level5();
        Transform[] d = gcc.Drivables;
        // Free View sits at the top left. Best Res is expected to be absent while the stub screen
        // is windowed, as it is after start-up; the BestRes test below turns on full screen to
        // bring it up.
        Assert.True(Game.Shows("Button \"Free View\" (10,10,60,20)"));
        Assert.False(Game.Shows("Best Res"));   // windowed

        // The host's mouseup command releases the mouse over the named object. SelectedDrivable is
        // then the index of CraneB in Drivables.
        Game.Run("mouseup CraneB");
        Game.Frames(2);
        Assert.Equal(1, gcc.SelectedDrivable);
        Assert.True(GI(d[1]).isSelected);
        // While a drivable is selected but not driven, a box titled with its name and showing its
        // ObjectText replaces the Free View button.
        Assert.True(Game.Shows("Box \"CraneB\" (10,10,300,200)"));
        Assert.True(Game.Shows("Label \"" + GI(d[1]).ObjectText + "\" (20,40,260,50)"));
        Assert.False(Game.Shows("Free View"));
        Game.Run("click Drive Me!");
        Game.Frames(2);
        Assert.Equal(1, gcc.CurrentDrivable);
        Assert.True(GI(d[1]).isControlled && GI(d[1]).isCameraActive);
        Assert.False(gcc.GlobalCamera.active);
        Assert.True(Game.Shows("Button \"Free View\""));   // the selected one is driven: no Drive Me! box

        // only a click of the last two frames selects: CraneB's older click no longer counts
        Game.Frames(10);
        // Ten frames are 0.2 s, far older than the two-frame window, so this release selects
        // CraneA on its own.
        Game.Run("mouseup CraneA");
        Game.Frames(2);
        Assert.Equal(0, gcc.SelectedDrivable);
        Game.Run("click Drive Me!");
        Game.Frames(2);
        Assert.Equal(0, gcc.CurrentDrivable);
        // Driving CraneA takes both control and camera away from CraneB, so only one drivable is
        // active at a time.
        Assert.False(GI(d[1]).isControlled || GI(d[1]).isCameraActive);
        Assert.True(GI(d[0]).isControlled && GI(d[0]).isCameraActive);
        Game.Run("mouseup Sim");                // a release over no drivable selects nothing else
        Game.Frames(2);
        Assert.Equal(0, gcc.SelectedDrivable);

        // Free View clears the driven index and the selected index alike, and turns the free
        // camera back on.
        Game.Run("click Free View");
        Game.Frames(2);
        Assert.Equal(-1, gcc.CurrentDrivable);
        Assert.Equal(-1, gcc.SelectedDrivable);
        Assert.True(gcc.GlobalCamera.active);
        Assert.False(GI(d[0]).isControlled || GI(d[0]).isCameraActive);
    }

    [Fact]
    public void BestRes_InFullScreenPicksTheLargestResolution()
    {
        Level5();
        Screen.SetResolution(800, 600, true);
        Game.Frames(1);
        // On the 800 x 600 screen the button's right edge is at 700 + 90 = 790 px, 10 px in from
        // the right.
        Assert.True(Game.Shows("Button \"Best Res\" (700,10,90,20)"));
        Game.Run("click Best Res");
        Game.Frames(1);
        // The stub screen lists 800 x 600, 1024 x 768 and 1280 x 1024, so the largest is 1280 x
        // 1024. The test expects full screen to stay on.
        Assert.Equal(1280, Screen.width);
        Assert.Equal(1024, Screen.height);
        Assert.True(Screen.fullScreen);
    }

    [Fact]
    public void FreeLook_WasdMovesTheFreeCameraAndShiftMouseTurnsItWithClampedPitch()
    {
        GlobalCameraControl gcc = Level5();
        Transform cam = gcc.GlobalCamera.transform;
        MainCameraMovement look = gcc.GlobalCamera.GetComponent<MainCameraMovement>();
        Vector3 p = cam.position;
        // Each key is held long enough for its step. A 5 m step takes 10 frames and a 2.5 m step
        // takes 5, which is 0.5 m per frame, or 25 m/s at 0.02 s a frame.
        foreach (var (key, step) in new[] { ("w", new Vector3(0, 0, 5)), ("d", new Vector3(5, 0, 0)),
                                            ("s", new Vector3(0, 0, -2.5f)), ("a", new Vector3(-2.5f, 0, 0)) })
        {
            Game.Run("hold " + key);
            Game.Frames(step.magnitude > 3 ? 10 : 5);
            Game.Run("release " + key);
            p += step;
            Near(p, cam.position);
        }

        Mouse(1, 0);
        Game.Frames(3);
        Assert.Equal(0f, look.rotationX);       // the mouse turns only with shift or the right button held
        Game.Run("hold LeftShift");
        Game.Frames(6);                         // 15 degrees a frame
        Game.Run("release LeftShift");
        Mouse(0, 0);
        // Six frames at 15 degrees give 90, and the camera's yaw reads the same 90 degrees.
        Assert.Equal(90f, look.rotationX);
        Assert.Equal(90f, cam.eulerAngles.y, 2);
        Game.Run("hold w");
        Game.Frames(2);
        Game.Run("release w");
        // Two frames at 0.5 m give 1 m, now along +x because the yaw is 90 degrees.
        Near(p + new Vector3(1, 0, 0), cam.position);   // forward is now +x

        Mouse(0, 1);
        Game.Run("hold RightShift");
        Game.Frames(5);
        Game.Run("release RightShift");
        // The pitch is stored as +60, while the transform reports the upward tilt as 360 - 60 =
        // 300 about x.
        Assert.Equal(60f, look.rotationY);     // pitch stops at 60
        Assert.Equal(300f, cam.eulerAngles.x, 2);

        Mouse(1, 0);
        Game.Run("hold EnableHeadTracker");
        Game.Frames(10);                        // head tracking turns at 9 % speed
        Game.Run("release EnableHeadTracker");
        // Nine percent of 15 degrees is 1.35 degrees a frame. Over 10 frames that is 13.5, so the
        // yaw goes from 90 to 103.5.
        Assert.Equal(103.5f, look.rotationX, 3);

        // Mouse X is still 1 from the head-tracker step, so one frame with the right button held
        // adds 15 degrees. That gives 350 + 15 = 365, which is kept as 5.
        look.rotationX = 350;
        Input.SetMouseButton(1, true);
        Game.Frames(1);
        Input.SetMouseButton(1, false);
        Assert.Equal(5f, look.rotationX, 3);    // past 360 wraps round

        Toggle();                               // handed to a drivable: the free camera is off and stays put
        p = cam.position;
        Game.Run("hold w");
        Game.Frames(5);
        Near(p, cam.position);
    }

    [Fact]
    public void Orbit_CirclesTheShipWithTheMouseZoomsWithTheKeypadAndPansWithArrows()
    {
        Game.Start(4);
        Game.Frames(2);
        Transform cam = Game.Find("Main Camera").transform;
        Vector3 ship = Game.Find("Ship").transform.position;
        // The level 4 camera starts 200 m behind the ship along -z.
        Near(ship + new Vector3(0, 0, -200), cam.position);

        Mouse(1, 0);
        Game.Frames(15);                        // 6 degrees a frame
        Mouse(0, 0);
        Game.Frames(1);
        // Fifteen frames at 6 degrees make a quarter turn, which puts the camera 200 m on the
        // ship's -x side, facing +x.
        Near(ship + new Vector3(-200, 0, 0), cam.position);
        Assert.Equal(90f, cam.eulerAngles.y, 2);
        Game.Run("press KeypadPlus");
        Game.Frames(2);
        // Each keypad press changes the orbit distance by 10 m: 200 to 190, then two KeypadMinus
        // presses give 210.
        Near(ship + new Vector3(-190, 0, 0), cam.position);
        Game.Run("press KeypadMinus");
        Game.Frames(2);
        Game.Run("press KeypadMinus");
        Game.Frames(2);
        Near(ship + new Vector3(-210, 0, 0), cam.position);

        Mouse(0, -1);
        Game.Frames(40);                        // tilts up 4.5 degrees a frame, at most to 120
        Assert.Equal(210f, Vector3.Distance(ship, cam.position), 1);
        // The expected height is the ship's y plus 210 · sin 60°, about 181.9 m, at an unchanged
        // 210 m distance.
        Assert.Equal(ship.y + 210 * Mathf.Sin(60 * Mathf.Deg2Rad), cam.position.y, 1);
        Mouse(0, 1);
        Game.Frames(40);                        // down to -20, but never below 31 m
        Assert.Equal(31f, cam.position.y, 3);

        Mouse(1, 0);
        Game.Run("hold LeftControl");
        Vector3 held = cam.position;
        Game.Frames(5);
        Game.Run("release LeftControl");
        Mouse(0, 0);
        Near(held, cam.position);               // LeftControl freezes the camera

        Game.Start(4);
        Game.Frames(2);
        cam = Game.Find("Main Camera").transform;
        Game.Run("hold LeftArrow", "hold UpArrow");
        Game.Frames(5);                         // 3 m left and 1 m on a frame
        Game.Run("release LeftArrow", "release UpArrow");
        Game.Frames(1);
        // Five frames give 3 · 5 = 15 m along -x and 1 · 5 = 5 m toward the ship, so z goes from
        // -200 to -195 relative to the ship.
        Near(ship + new Vector3(-15, 0, -195), cam.position);
    }

    [Fact]
    public void MiniMap_RendersItsCameraEveryFrame()
    {
        Game.Start(2);
        MiniMap map = Game.Get<MiniMap>("MiniMap");
        Assert.Same(Game.Find("MiniMapCam").camera, map.MiniMapCam);
        Game.Frames(5);
        // The frames do not throw into the test. Exceptions are looked for in the printed output
        // instead.
        Assert.False(Game.Printed("NullReferenceException"));
        map.MiniMapCam = null;                  // the next render fails: it is still rendering each frame
        Game.Frames(1);
        Assert.True(Game.Printed("NullReferenceException"));
    }

    [Fact]
    public void Manager_WaitsEachInterarrivalBeforeDrawingTheNext()
    {
        Game.Start(5);
        Manager m = Game.Get<Manager>("Sim");
        m.RoadTruckInterarrival = 0.08f;        // mean 0.08 s instead of the level's 60 s
        var draws = new List<(double time, float wait)>();
        // Each frame's Interarrival is compared with the last one recorded, and a new draw is
        // noted with the Time.time of the first frame in which it is seen.
        for (int i = 0; i < 100; i++)
        {
            Game.Frames(1);
            if (draws.Count == 0 || m.Interarrival != draws[draws.Count - 1].wait) draws.Add((Time.time, m.Interarrival));
        }
        Assert.Equal(0.02, draws[0].time, 3);   // the first one in the first frame
        Assert.True(draws.Count > 10, "draws: " + draws.Count);
        for (int k = 1; k < draws.Count; k++)
            Assert.InRange(draws[k].time - draws[k - 1].time, draws[k - 1].wait - 1e-4, draws[k - 1].wait + 0.02 + 1e-4);
        Assert.All(draws, d => Assert.True(d.wait > 0));
        // The last value is matched through float-to-string concatenation, so it must be printed
        // in the same default format.
        Assert.True(Game.Printed("Interarrival: " + draws[draws.Count - 1].wait));
    }

    [Fact]
    public void Manager_GetExponential_HasMeanOneOverLambdaAndAnExponentialSpread()
    {
        Game.Start(5);
        Manager m = Game.Get<Manager>("Sim");
        // 4000 draws with lambda 1/60 are sorted. An exponential law with mean 60 has median 60 ·
        // ln 2 ≈ 41.6 and 90th percentile 60 · ln 10 ≈ 138.2. Indexes 2000 and 3600 of the sorted
        // array stand for those points, each allowed ±7 %, and the mean is allowed ±5 %.
        float[] x = Enumerable.Range(0, 4000).Select(_ => m.GetExponential(1 / 60f)).OrderBy(v => v).ToArray();
        Assert.True(x[0] >= 0);
        Assert.InRange(x.Average(), 57, 63);
        Assert.InRange(x[2000], 60 * Math.Log(2) * 0.93, 60 * Math.Log(2) * 1.07);      // median
        Assert.InRange(x[3600], 60 * Math.Log(10) * 0.93, 60 * Math.Log(10) * 1.07);    // 90th percentile
    }
}

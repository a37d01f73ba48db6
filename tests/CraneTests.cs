/*
 * Plays the crane levels through the Game host and checks three things: the crane game of level 3,
 * the crane worked by hand through its input axes, and the crane AI of level 5. Straddle carriers
 * do not drive themselves here. Drive and Deliver place their transforms frame by frame. Crane
 * axes are held for a number of frames worked out from a distance and a speed. Results are read
 * from component fields, transforms, the GUI text, and the order of lines in the printed output.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Level3;

// Jobs 7-9: the crane game (level 3), the crane by hand, the crane AI (level 5).
public class CraneTests
{
    static CraneArcadeCoordinator Coord() => Game.Get<CraneArcadeCoordinator>("Sim");
    static CraneControl Crane3() => Game.Get<CraneControl>("Crane");
    static int Destroyed() => Game.Get<Destroyer>("Destroyer").numDestroyed;
    /// <summary>
    /// Clicking Play and then running three frames leaves the first straddle spawned and the game
    /// clock running.
    /// </summary>
    static void Play3() { Game.Start(3); Game.Run("click Play", "frames 3"); }

    /// <summary>
    /// The list is a snapshot of the scene at the moment of the call. Later spawns need another
    /// call, which the spawn test compares against its earlier list with Except.
    /// </summary>
    static System.Collections.Generic.List<T> All<T>() where T : Component =>
        Engine.SceneObjects.Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();

    // its TrackPoint (the front) placed at p, facing the way it came (the physics engine's part)
    static void Drive(StraddleAI s, Vector3 p, int frames = 2)
    {
        // The rotation is set first, so the translation on the next line uses the front point's
        // position after the turn and lands it exactly on p. The facing direction comes from where
        // the front point was before the move.
        s.transform.rotation = Quaternion.LookRotation(p - s.TrackPiont.position);
        s.transform.position += p - s.TrackPiont.position;
        Game.Frames(frames);
    }

    // along P1..P5 to the straddle's drop point
    static void Deliver(StraddleAI s)
    {
        // Steps 1 to 5 go to P1..P5 shifted by the straddle's own LaneOffset, and step 6 goes to
        // its DropPoint, with two frames at each.
        for (int i = 1; i <= 6; i++) Drive(s, i < 6 ? Game.Find("P" + i).transform.position + s.LaneOffset : s.DropPoint);
    }

    static void Order(params string[] lines)
    {
        int at = -1;
        foreach (string l in lines)
        {
            // Each search starts just past the previous match, so the lines must appear in the
            // given order. A missing line gives -1, which is never greater than at, so the assert
            // fails on it.
            int k = Game.Output.ToString().IndexOf(l, at + 1);
            Assert.True(k > at, "missing in order: " + l);
            at = k;
        }
    }

    // ---- job 7: the crane game ----

    [Fact]
    public void CraneGame_StraddleBringsAContainerToItsLaneThenTheDestroyerCountsIt()
    {
        Play3();
        Assert.True(Game.Shows("Label \"$0\"") && Game.Shows("Label \"Time Left: 359.9\""));
        StraddleAI s = All<StraddleAI>().Single();
        // Vector3 == is the approximate equality, so float noise in the spawn position still
        // matches.
        Assert.True(V(150, 32, 390) == s.transform.position);
        Assert.Equal("MoveToCrane", s.GetComponent<GlobalInterface>().ObjectText);
        GameObject box = s.GetComponent<DriveStraddle>().CarriedContainer;
        Assert.NotNull(box.GetComponent<TrackedContainer>());

        Deliver(s);
        // Delivery alone releases the container: the test expects it unparented and placed at z
        // 430 before the straddle drives on.
        Assert.True(Game.Printed("Opening Clamp / Dropping Container"));
        Assert.Null(box.transform.parent);
        Assert.Equal(430f, box.transform.position.z, 0); // under the crane
        Drive(s, Game.Find("P6").transform.position);
        // Passing P6 takes the straddle through the destroyer, which counts it once and removes it
        // from the scene.
        Assert.Equal(1, Destroyed());
        Assert.Empty(All<StraddleAI>());
    }

    [Fact]
    public void CraneGame_SpawnsOnlyWhenTheStartBoxIsFreeAndFewerThanThreeAreOut()
    {
        Play3();
        StartArea start = Game.Get<StartArea>("StartBox");
        Assert.True(start.collisionStatus);
        Time.timeScale = 25; // a spawn check every 25 s: 50 frames
        Game.Frames(60);
        var spawned = All<StraddleAI>();
        Assert.Single(spawned); // the first still stands in the box
        for (int k = 1; k <= 3; k++)
        {
            if (k == 2) // the first passes through while the second stands in the box
            {
                spawned[0].transform.position = V(150, 32, 395);
                Game.Frames(2);
                spawned[0].transform.position = V(300, 32, 340);
                Game.Frames(1); // the frame it leaves
                Assert.True(start.collisionStatus);
            }
            // Each straddle in turn is parked away from the box and from the others, at z 340, 380
            // and 420.
            spawned[k - 1].transform.position = V(300, 32, 300 + 40 * k); // away
            Game.Frames(2);
            Assert.False(start.collisionStatus);
            // Sixty frames at a time scale of 25 cover more than one of the 50-frame spawn checks.
            Game.Frames(60);
            var now = All<StraddleAI>().Except(spawned).ToList();
            if (k == 3) Assert.Empty(now); // three out: no fourth
            else { spawned.Add(now.Single()); Assert.True(start.collisionStatus); }
        }
        spawned[0].transform.position = V(121, 32, 472); // one leaves through the destroyer
        Game.Frames(60);
        spawned.AddRange(All<StraddleAI>().Except(spawned));
        // The straddle moved to the destroyer frees a place, so a fourth one spawns.
        // TrackedContainers is a UnityScript Array and is still expected to hold 4 entries.
        Assert.Equal(4, spawned.Count);
        Assert.Equal(4, Coord().TrackedContainers.length);
    }

    [Fact]
    public void CraneGame_DestroyerTakesEachStraddleOnceAndNothingElse()
    {
        Play3();
        StraddleAI s = All<StraddleAI>().Single();
        // A container dropped straight into the destroyer does not raise the count; only the
        // straddle does.
        GameObject loose = Container("Loose", V(112, 32, 472));
        Game.Frames(2);
        Assert.True(loose && Destroyed() == 0);
        Drive(s, V(150, 32, 420)); // out of the start box
        Drive(s, V(112, 32, 475)); // roof, clamps and bubble enter the destroyer at once
        Assert.Equal(1, Destroyed());
        // A destroyed object converts to false.
        Assert.False(s);

        StartArea start = Game.Get<StartArea>("StartBox"); // answers vehicles only
        Assert.False(start.collisionStatus);
        loose.transform.position = V(150, 32, 390);
        Game.Frames(2);
        Assert.False(start.collisionStatus);
    }

    [Fact]
    public void CraneGame_ScoresTrackedContainersByDistanceToTheShipDropSpots()
    {
        Play3();
        CraneArcadeCoordinator game = Coord();
        StraddleAI s = All<StraddleAI>().Single();
        GameObject box = s.GetComponent<DriveStraddle>().CarriedContainer;
        Deliver(s);
        Game.Frames(50); // it looks for Ship1 once a second
        // Five drop spots are expected. A ray cast 2 m down from 1 m above a spot must hit the top
        // of a container exactly at the spot's height.
        Assert.Equal(5, game.DropLocations.length);
        Vector3 spot = (Vector3)game.DropLocations[2];
        RaycastHit hit; // the spots sit on the ship's stacks
        Assert.True(Physics.Raycast(spot + Vector3.up, -Vector3.up, out hit, 2) && hit.transform.name.StartsWith("Container"));
        Assert.Equal(spot.y, hit.point.y, 3);

        box.transform.position = spot;
        Container("Untracked", (Vector3)game.DropLocations[4]);
        // 55 frames are 1.1 s, longer than the once-a-second scoring check. The untracked
        // container on spot 4 adds nothing, so the 100 comes from the tracked box alone.
        Game.Frames(55);
        Assert.Equal(100, game.Score);
        box.transform.position = spot + V(0, 0, 0.4f);
        Game.Frames(55);
        // Moving the box 0.4 m off the spot lowers the score to 60, and 1.2 m off drops it to 0.
        Assert.Equal(60, game.Score);
        box.transform.position = spot + V(1.2f, 0, 0);
        Game.Frames(55);
        Assert.Equal(0, game.Score);
    }

    [Fact]
    public void CraneGame_IsOverAt360SecondsWithTheFinalScore()
    {
        Play3();
        CraneArcadeCoordinator game = Coord();
        game.gametime = 359.95f;
        // One frame takes gametime from 359.95 to 359.97, still under 360. The remaining 0.03 s is
        // shown as ".0". Three more frames pass 360, and the game ends.
        Game.Frames(1);
        Assert.False(game.gameOver);
        Assert.True(Game.Shows("Time Left: .0"));
        Game.Frames(3);
        Assert.True(game.gameOver);
        PauseMenu menu = Game.Get<PauseMenu>("Sim");
        Assert.True(menu.gameOver && menu.finalScore == game.Score);
        Game.Frames(1);
        Assert.True(Game.Shows("Game Over") && Game.Shows("Final Score: " + game.Score));
        Assert.False(Game.Shows("Time Left"));
        // The end of the game sets the time scale to 0.
        Assert.Equal(0, Time.timeScale);
    }

    // ---- job 8: the crane by hand ----

    // hold an axis at +-1 for as many frames as `distance` takes at `speed` m/s
    static void Hold(string axis, float distance, float speed)
    {
        // The hold time is worked out from the distance and speed. Example: 10 m at 5 m/s is 10 /
        // (5 · 0.02) = 100 frames. Rounding leaves at most half a frame of travel, 0.05 m at 5
        // m/s. The axis is set back to 0 afterwards.
        int n = Mathf.RoundToInt(Mathf.Abs(distance) / (speed * 0.02f));
        Game.Run("axis " + axis + " " + (distance > 0 ? 1 : -1), "frames " + n, "axis " + axis + " 0");
    }

    /// <summary>
    /// The rope length is read as the linear limit of the hook's joint.
    /// </summary>
    static float Rope(CraneControl cc) => cc.theJoint.linearLimit.limit;

    [Fact]
    public void CraneByHand_PlayerLiftsTheDeliveredContainerOntoAShipDropSpot()
    {
        Play3();
        StraddleAI s = All<StraddleAI>().Single();
        Transform box = s.GetComponent<DriveStraddle>().CarriedContainer.transform;
        Deliver(s);
        Drive(s, Game.Find("P6").transform.position); // it leaves
        CraneControl cc = Crane3();
        Transform hook = cc.hook.transform;

        // The directions follow the crane's axes. +1 on CraneTrolley moves the cart toward -x, and
        // +1 on CraneHoist lengthens the rope, so the hook ends 2.4 m above the container.
        Hold("CraneGantry", box.position.z - hook.position.z, 5);
        Hold("CraneTrolley", hook.position.x - box.position.x, 2);
        Hold("CraneHoist", hook.position.y - (box.position.y + 2.4f), 2);
        Assert.True(Vector3.Distance(hook.position, box.position + V(0, 2.4f, 0)) < 0.1f);
        Game.Run("frames 2", "press Pickup", "frames 2");
        Assert.True(Game.Printed("Picked up"));
        Assert.Same(box.gameObject, cc.CarriedContainer);
        Assert.Same(hook, box.parent);

        // off is the carried container's offset from the hook, so the hook is steered to spot -
        // off to bring the container itself onto the spot.
        Vector3 spot = (Vector3)Coord().DropLocations[4], off = box.position - hook.position;
        // The hoist runs first, so the container reaches its final height before the gantry and
        // trolley carry it across.
        Hold("CraneHoist", hook.position.y - (spot.y - off.y), 2);
        Hold("CraneGantry", spot.z - off.z - hook.position.z, 5);
        Hold("CraneTrolley", hook.position.x - (spot.x - off.x), 2);
        Game.Run("frames 2", "press Pickup", "frames 60");
        Assert.True(Game.Printed("Opening Clamp / Dropping Container"));
        Assert.Null(cc.CarriedContainer);
        Assert.Null(box.parent);
        Assert.InRange(Coord().Score, 91, 100);
        Assert.True(Game.Shows("Label \"$" + Coord().Score + "\""));
    }

    [Fact]
    public void CraneByHand_GantryTrolleyHoistAndSpreaderStopAtTheirLimits()
    {
        Play3();
        CraneControl cc = Crane3();
        Transform crane = cc.theCrane, cart = cc.wholeCart;
        crane.position = V(112.7f, 32, 800);
        Game.Run("axis CraneGantry 1", "frames 3");
        Assert.Equal(800, crane.position.z, 3);
        Game.Run("axis CraneGantry -1", "frames 3");
        // The gantry moves at 5 m/s, 0.1 m a frame: from the 800 limit it cannot go further, and
        // moving back for three frames gives 799.7. At 100 it is held at the other limit.
        Assert.Equal(799.7f, crane.position.z, 3);
        crane.position = V(112.7f, 32, 100);
        Game.Run("frames 3", "axis CraneGantry 0");
        Assert.Equal(100, crane.position.z, 3);

        cart.localPosition = V(-54.9f, 32, 0);
        Game.Run("axis CraneTrolley 1", "frames 5");
        // The trolley moves 0.04 m a frame and stops at -55 and 26. Five frames from -54.9 would
        // reach -55.1, but it stops at -55.
        Assert.Equal(-55, cart.localPosition.x, 3);
        Assert.Equal(13.35f * 78.5f / 81, cc.anim["cartMovement"].time, 3);
        cart.localPosition = V(25.9f, 32, 0);
        Game.Run("axis CraneTrolley -1", "frames 5");
        Assert.Equal(26, cart.localPosition.x, 3);
        cart.localPosition = V(0, 32, 0);
        Game.Run("axis CraneTrolley -0.004", "frames 5"); // dead band
        Assert.Equal(0f, cart.localPosition.x);

        Game.Run("axis CraneHoist -1", "frames 3");
        // The rope starts at its 7.5 m minimum, so -1 cannot shorten it, and an input of 0.04
        // leaves it at 7.5 too.
        Assert.Equal(7.5f, Rope(cc), 3);
        Game.Run("axis CraneHoist 0.04", "frames 3");
        Assert.Equal(7.5f, Rope(cc), 3);
        var lim = cc.theJoint.linearLimit; lim.limit = 32.6f; cc.theJoint.linearLimit = lim;
        Game.Run("frames 1", "axis CraneHoist 1", "frames 5", "axis CraneHoist 0");
        // From 32.6 m, five frames at 0.04 m would reach 32.8 m, but the rope stops at its 32.65 m
        // maximum.
        Assert.Equal(32.65f, Rope(cc), 3);

        Transform left = cc.hookLeftSide, right = cc.hookRightSide;
        // An input of 0.1 leaves the spreader at -2.3. Full input opens it to about -1.79 and full
        // reverse closes it to about -2.81, while the two sides stay 4.6 m apart.
        Game.Run("axis CraneSpreader 0.1", "frames 5");
        Assert.Equal(-2.3f, left.localPosition.z, 3);
        Game.Run("axis CraneSpreader 1", "frames 40");
        Assert.InRange(left.localPosition.z, -1.8001f, -1.779f);
        Game.Run("axis CraneSpreader -1", "frames 80");
        Assert.InRange(left.localPosition.z, -2.821f, -2.7999f);
        Assert.Equal(4.6f, right.localPosition.z - left.localPosition.z, 3);

        Game.Run("hold N", "frames 10", "release N", "frames 10"); // the boom folds only while N is held
        Assert.Equal(4.799f, cc.controls.fold, 3);
    }

    [Fact]
    public void CraneByHand_RopeGoesSlackWhenTheHookRestsAndTheHoistHolds()
    {
        Play3();
        CraneControl cc = Crane3();
        Transform hook = cc.hook.transform;
        Game.Run("axis CraneHoist 1", "frames 5");
        float limit = Rope(cc);
        // Five frames at 0.04 m take the rope from 7.5 to 7.7 m.
        Assert.Equal(7.7f, limit, 3);
        hook.position += V(0, 0.5f, 0); // resting on something: the rope is slack
        Game.Frames(1);
        Assert.Equal(limit, Rope(cc), 3);
        // While the hook rests, the rope length is held and the main line is drawn with 4 points.
        // When the hook hangs free again, the rope takes up another 0.04 m and the line goes back
        // to 2 points.
        Assert.Equal(4, cc.mainLineR.positions.Length);
        Game.Frames(1); // hanging free again
        Assert.Equal(limit + 0.04f, Rope(cc), 3);
        Assert.Equal(2, cc.mainLineR.positions.Length);

        limit = Rope(cc);
        Game.Run("axis CraneHoist -1");
        hook.position -= V(0, 0.5f, 0); // held down: no hoisting
        Game.Frames(1);
        // With the hook held down, the shortening is skipped for that frame and resumes with 0.04
        // m on the next.
        Assert.Equal(limit, Rope(cc), 3);
        Game.Frames(1);
        Assert.Equal(limit - 0.04f, Rope(cc), 3);
    }

    [Fact]
    public void CraneByHand_LockNeedsAllFourClampsOnOneContainerAndDropFreesIt()
    {
        Play3();
        CraneControl cc = Crane3();
        Transform hook = cc.hook.transform;
        Component[] clamps = hook.GetComponentsInChildren(typeof(ImplementClamp));
        // The container 2.3 m below the hook sits in the clamps' place. Container A is shifted 1 m
        // toward -x, so it reaches only the left clamps.
        Vector3 under = hook.position - V(0, 2.3f, 0), far = V(300, 32, 300);
        GameObject a = Container("A", under - V(1, 0, 0)), b = Container("B", far); // a under the left clamps only
        Game.Run("frames 2", "press Pickup", "frames 2");
        // A pickup with only some clamps on the container locks nothing and raises no exception.
        Assert.True(cc.CarriedContainer == null && !Game.Printed("Exception"));

        b.transform.position = under + V(1, 0, 0); // the right clamps on another one
        Game.Run("frames 2", "press Pickup", "frames 2");
        // Every clamp is touching a container, but they are on two different ones, so there is
        // still no lock.
        Assert.All(clamps, c => Assert.NotNull(((ImplementClamp)c).AttachedTo));
        Assert.Null(cc.CarriedContainer);

        b.transform.position = far;
        a.transform.position = under;
        Game.Run("frames 2", "press Pickup", "frames 2");
        Assert.Same(a, cc.CarriedContainer);
        Assert.Same(hook, a.transform.parent);
        // Locking makes the container a child of the hook. Its rigidbody becomes kinematic, its
        // box collider becomes a trigger, and it gains a CarriedContainerBehavior.
        Assert.True(a.rigidbody.isKinematic && a.GetComponent<BoxCollider>().isTrigger && a.GetComponent<CarriedContainerBehavior>());
        Collider proxy = cc.hookCenter.GetComponent<Collider>();
        Game.Frames(6); // after 0.1 s the hook's container proxy turns solid
        Assert.False(proxy.isTrigger);

        Game.Run("press Pickup", "frames 2");
        Assert.Null(cc.CarriedContainer);
        Assert.Null(a.transform.parent);
        // Dropping undoes each of these steps and turns the hook's proxy collider back into a
        // trigger.
        Assert.False(a.rigidbody.isKinematic || a.GetComponent<BoxCollider>().isTrigger || a.GetComponent<CarriedContainerBehavior>());
        Assert.True(proxy.isTrigger);
        a.transform.position = far; // clamps let go
        Game.Frames(2);
        Assert.All(clamps, c => Assert.Null(((ImplementClamp)c).AttachedTo));
    }

    [Fact]
    public void CraneByHand_FireSwapsCabinAndOutsideCamerasAllDarkWhenInactive()
    {
        Play3();
        CraneControl cc = Crane3();
        Camera cabin = cc.CabinCamera.camera, hook = cc.ImplementCamera.camera, outside = cc.ExternalCamera.camera;
        // At start the cabin and hook cameras are on and the outside camera is off. Fire3 swaps
        // the cabin and outside views, and Fire swaps them back.
        Assert.True(cabin.enabled && hook.enabled && !outside.enabled);
        Game.Run("press Fire3", "frames 3"); // swapped on release, shown by the next Update
        Assert.Equal(0, cc.cameramode);
        Assert.True(!cabin.enabled && hook.enabled && outside.enabled);
        Game.Run("press Fire", "frames 3");
        Assert.Equal(1, cc.cameramode);
        Assert.True(cabin.enabled && !outside.enabled);
        cc.GetComponent<GlobalInterface>().isCameraActive = false;
        Game.Frames(1);
        // When the crane's GlobalInterface camera flag is off, all three cameras are disabled.
        Assert.False(cabin.enabled || hook.enabled || outside.enabled);
    }

    [Fact]
    public void CraneManual_ReadsTheSticksOnlyWhileTheCraneIsControlled()
    {
        Play3();
        CraneControl cc = Crane3();
        GlobalInterface gi = cc.GetComponent<GlobalInterface>();
        Transform cam = cc.CabinCamera.transform;
        Vector3 look = cam.localEulerAngles;
        gi.isControlled = false;
        Game.Run("axis CraneGantry 1", "axis CraneLookUpDown 1", "frames 5");
        // The axes stay set while the crane is not controlled, but nothing moves. Once control
        // returns, five frames give 0.1 m a frame on the gantry (430 to 430.5) and 0.15 degrees a
        // frame on each look axis.
        Assert.Equal(430, cc.theCrane.position.z, 3);
        Assert.True(look == cam.localEulerAngles);
        gi.isControlled = true;
        Game.Frames(5);
        Assert.Equal(430.5f, cc.theCrane.position.z, 3);
        Assert.True(look + V(0.75f, 0, 0) == cam.localEulerAngles, cam.localEulerAngles.ToString());
        Game.Run("axis CraneLookUpDown 0", "axis CraneLookLeftRight 1", "frames 5");
        Assert.Equal(look.x + 0.75f, cam.localEulerAngles.x, 2);
        Assert.Equal(look.y + 0.75f, cam.localEulerAngles.y, 2);
    }

    // ---- job 9: the crane AI (level 5) ----

    static CraneTask[] Tasks(UnityScript.Lang.Array a) => (CraneTask[])a.ToBuiltin(typeof(CraneTask));

    [Fact]
    public void CraneAI_LoadsTheContainerAStraddleDroppedInItsLaneOntoTheLowestShipStack()
    {
        Game.Start(5);
        // Moving the lane containers away empties CraneA's lanes for this run.
        Game.Run("move Container_Lane1 600 32 900", "move Container_Lane2 600 32 920"); // CraneA's lanes empty
        Game.Frames(5);
        AI_Crane ai = Game.Get<AI_Crane>("CraneA");
        StraddleAI s = Game.Get<StraddleAI>("Straddle(Clone)");
        DriveStraddle ds = s.GetComponent<DriveStraddle>();
        Assert.Same(ai.transform, s.theCrane);
        Transform box = Container("ContainerBrought", s.transform.position).transform; // from the yard
        // The straddle is put by hand into the state of carrying this container toward the crane
        // in lane 3, and its lane offset and drop point are worked out for that lane.
        ds.ForceContainerPickup(box.gameObject);
        s.HighState = HighLevelStates.CraneDrop;
        s.OpState = StraddleOpStates.MoveToCrane;
        s.mtcwp = 6;
        s.LaneOffset = s.GetLaneOffset(3);
        s.DropPoint = s.GetDropPoint();
        Drive(s, Game.Find("P5").transform.position + s.LaneOffset);
        // the last stretch as its own controls would move it: a short step a frame while it does not brake
        for (int f = 0; f < 1000 && box.parent != null; f++)
        {
            Vector3 left = s.DropPoint - s.TrackPiont.position;
            // The straddle is moved 0.05 m a frame toward the drop point, and the last shorter
            // step lands it exactly there. While it brakes, time passes without moving it. The
            // loop is capped at 1000 frames.
            if (ds.controls.brake == 0) Drive(s, s.TrackPiont.position + (left.magnitude > 0.05f ? left.normalized * 0.05f : left), 1);
            else Game.Frames(1);
        }
        Assert.Null(box.parent);
        Assert.True(Vector3.Distance(box.position, V(109, 32, 496.3f)) < 0.5f, box.position.ToString()); // at the crane's z, as it stops 0.2 m short
        Drive(s, Game.Find("P6").transform.position + s.LaneOffset); // it leaves
        // Ten crane tasks are expected. The first loads onto row 1 and must finish before the
        // second does.
        Assert.Equal(10, ai.theTasks.Length);
        CraneTask task = ai.theTasks[0];
        Assert.True(task.loading && task.shipStack.row == 1);
        // Frames run in blocks of 100, up to 4500 frames (90 s), and stop once DONE! has been
        // printed.
        for (int f = 0; f < 4500 && !Game.Printed("DONE!"); f += 100) Game.Frames(100);
        Order("Best container is at: (109.0, 32.0, 495.9)", "Closing Clamp / Attempting Pickup", "Picked up",
              "Raising container", "Moving to edge of ship", "Lowering", "Opening Clamp / Dropping Container", "DONE!");
        Assert.True(task.done && !ai.theTasks[1].done && box.parent == null);
        // The expected resting place is level 2 of the task's row 1 stack, turned into world space
        // through the ship's transform.
        Vector3 onStack = task.ship.transform.TransformPoint(task.shipScript.ContainerPosition(1, task.shipStack.col, 2));
        Assert.True(Vector3.Distance(box.position, onStack) < 0.5f, box.position + " vs " + onStack); // held where it was dropped
    }

    [Fact]
    public void CraneAI_LoadingFillsTheLowestStacksAndUnloadingEmptiesTheFullest()
    {
        Game.Start(5);
        Game.Frames(1);
        AI_Crane ai = Game.Get<AI_Crane>("CraneB");
        GameObject ship = Game.Find("Ship1");
        FillContainer fc = ship.GetComponent<FillContainer>();
        // at gives the world point of the container slot at a column and level of row 3 on Ship1.
        System.Func<int, int, Vector3> at = (col, level) => ship.transform.TransformPoint(fc.ContainerPosition(3, col, level));
        // row 3 holds one container a stack: empty stack 7, stack 4 three high, stack 10 two high
        Engine.SceneObjects.First(g => g.GetComponent<ContainerScript>() != null && Vector3.Distance(g.transform.position, at(7, 1)) < 0.5f)
            .transform.position = V(600, 32, 900);
        // The extra containers take the second and third levels of stack 4 and the second of stack
        // 10, each turned to match the ship.
        foreach (Vector3 p in new[] { at(4, 2), at(4, 3), at(10, 2) })
            Container("Extra", p).transform.rotation = ship.transform.rotation;
        Assert.Equal(new[] { 1, 3, 0, 2 }, new[] { 1, 4, 7, 10 }.Select(c => ai.ContainersInStack(ship, 3, c)));

        CraneJob job = new CraneJob { ship = ship, script = fc, row = 3, numCont = 3 };
        CraneTask[] load = Tasks(ai.DecomposeLoadingTask(job));
        // Trace: stack 7 is empty and is filled first. After that every stack holds one, and the
        // picks go to columns 1 and 2.
        Assert.Equal(new[] { 7, 1, 2 }, load.Select(t => t.shipStack.col));
        Assert.All(load, t => Assert.True(t.loading && !t.done && t.ship == ship && t.shipStack.row == 3 && t.shipStack.num == 1));
        job.numCont = 4;
        CraneTask[] unload = Tasks(ai.DecomposeUnloadingTask(job));
        // Trace: stack 4 (3) is picked, then stacks 4 and 10 both hold 2 and stack 4 is picked,
        // then stack 10 (2), then all hold 1 and column 1 is picked.
        Assert.Equal(new[] { 4, 4, 10, 1 }, unload.Select(t => t.shipStack.col));
        Assert.All(unload, t => Assert.False(t.loading));
        ai.controlScript.hook.transform.position = V(100, 50, 470.3f); // home: it plans its way over stacks 4..13
        // Only the coroutine's first step runs inside StartCoroutine, before the assert reads the
        // state and the printed hull hit.
        ai.StartCoroutine(ai.CraneUnloadSM(unload[0]));
        Assert.True(ai.curState == CraneOpStates.Unload_MoveOntoShip && Game.Printed("  Hit Hull, elev=31.9")); // stack 7's deck

        job.row = 1; // twelve stacks in row 1
        job.numCont = 13;
        // Each of row 1's twelve stacks holds one, so thirteen loads cover columns 1 to 12 and
        // then start again at column 1.
        Assert.Equal(Enumerable.Range(1, 12).Concat(new[] { 1 }), Tasks(ai.DecomposeLoadingTask(job)).Select(t => t.shipStack.col));
        Assert.Equal(12, ai.DecomposeUnloadingTask(job).length); // all it holds
        job.numCont = 30; // room for 36 - 12
        Assert.Equal(24, ai.DecomposeLoadingTask(job).length);
        job.row = 2; // nothing to unload from an empty row, all of it to load
        Assert.Equal(0, ai.DecomposeUnloadingTask(job).length);
        // Row 2 has thirteen stacks, so 30 loads cycle through columns 1 to 13 twice and then
        // columns 1 to 4.
        Assert.Equal(Enumerable.Range(0, 30).Select(k => k % 13 + 1), Tasks(ai.DecomposeLoadingTask(job)).Select(t => t.shipStack.col));
    }

    [Fact]
    public void CraneAI_WaitsWhileAVehicleStandsUnderTheCraneThenGoesOn()
    {
        Game.Start(5);
        Game.Frames(2);
        AI_Crane a = Game.Get<AI_Crane>("CraneA"), b = Game.Get<AI_Crane>("CraneB");
        Assert.False(a.CheckForVehicles()); // containers in the lanes are not vehicles
        Transform s = Game.Find("Straddle(Clone)").transform, hook = a.controlScript.hookCenter;
        Vector3 home = s.position, under = V(112.7f, 32, 492);
        s.position = under;
        // A straddle placed at z 492 under CraneA is seen by CraneA only, not by CraneB.
        Assert.True(a.CheckForVehicles() && !b.CheckForVehicles());
        Game.Frames(10); // while it looks for a container
        Assert.Equal(CraneOpStates.WaitForNoVehicles, a.curState);
        Assert.True(Game.Printed("Seeing vehicles"));
        Assert.False(a.IsClear());
        s.position = home;
        // 130 frames are 2.6 s after the straddle leaves, and by then the crane is expected to be
        // picking its container again.
        Game.Frames(130);
        Assert.True(Game.Printed("Clear"));
        Assert.Equal(CraneOpStates.Load_PickCont, a.curState);

        s.position = under; // while the hook goes down to it
        Game.Frames(10);
        Assert.Equal(CraneOpStates.WaitForNoVehicles, a.curState);
        Vector3 held = hook.position;
        Game.Frames(40);
        // While the crane waits, the hook must stay within 1 cm. After the vehicle leaves, it
        // moves on by more than 0.5 m.
        Assert.True(Vector3.Distance(held, hook.position) < 0.01f);
        s.position = home;
        Game.Frames(80);
        Assert.Equal(CraneOpStates.Load_PickCont, a.curState);
        Assert.True(Vector3.Distance(held, hook.position) > 0.5f);
    }
}

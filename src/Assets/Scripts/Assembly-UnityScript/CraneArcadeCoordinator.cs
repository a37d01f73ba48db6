/*
 * Runs a timed arcade round around one crane. It marks the crane as controlled, spawns straddle
 * carriers that each carry a random container, and scores containers resting near slots on a ship.
 * Awake resets the state. Start sets up the crane and launches StraddleManager, which spawns
 * straddles on a 25-second tick, and CalcScore, which rescans the containers once a second. Update
 * advances the clock to EndTime; after that, OnGUI passes the score to the pause menu instead of
 * drawing the HUD.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class CraneArcadeCoordinator : MonoBehaviour
{
    public Transform TheCrane;
    /// <summary>
    /// Seconds since the round began; Awake starts it at 0 and Update advances it.
    /// </summary>
    public float gametime;
    public bool gameOver;
    /// <summary>
    /// Round length in seconds; Awake sets it to 360.
    /// </summary>
    public int EndTime;
    /// <summary>
    /// Number of ShowWarning calls still inside their duration; thewarning holds the latest text.
    /// </summary>
    public int warnings;
    public string thewarning;
    public int Score;
    public Transform[] Cameras;
    public Transform StraddleTemplate;
    public Transform[] ContainerTemplate;
    public GameObject StartBox;
    /// <summary>
    /// World positions of the five ship slots that CalcScore scores against.
    /// </summary>
    public UnityScript.Lang.Array DropLocations;
    public GameObject Ship;
    /// <summary>
    /// Every container spawned by CreateStraddle, in spawn order.
    /// </summary>
    public UnityScript.Lang.Array TrackedContainers;
    public int numcontainers;
    /// <summary>
    /// Number of straddles created, held as an object and updated through runtime operators.
    /// </summary>
    public object TotalStraddles;
    public Destroyer DestroyerScript;
    public GUISkin customSkin;
    /// <summary>
    /// Pre-rolled lane for each of up to 15 straddles.
    /// </summary>
    public int[] lanes;
    public virtual IEnumerator CalcScore()
    {
        DropLocations = new UnityScript.Lang.Array();
        Score = 0;
        float dist = 5f;
        // Polls once a second until an object named Ship1 exists.
        while (Ship == null)
        {
            print("No Ship Yet");
            Ship = GameObject.Find("Ship1");
            yield return new WaitForSeconds(1);
        }
        int i = 0;
        while (i < 5)
        {
            // Slot positions come from the ship's FillContainer in ship space and are converted to
            // world space once, so they do not follow later ship motion.
            DropLocations.Add(Ship.transform.TransformPoint((Vector3) RuntimeServices.Invoke(Ship.GetComponent(typeof(FillContainer)), "ContainerPosition", new object[]   {5, i + 5, 4})));
            i++;
        }
        while (true)
        {
            // Score is rebuilt on every pass, so it reflects current positions rather than a
            // running total.
            Score = 0;
            IEnumerator containerEnumerator = UnityRuntimeServices.GetEnumerator(TrackedContainers);
            while (containerEnumerator.MoveNext())
            {
                object tc = containerEnumerator.Current;
                IEnumerator dropEnumerator = UnityRuntimeServices.GetEnumerator(DropLocations);
                while (dropEnumerator.MoveNext())
                {
                    object dl = dropEnumerator.Current;
                    dist = Vector3.Distance((Vector3)UnityRuntimeServices.GetProperty(tc, "position"), (Vector3) dl);
                    UnityRuntimeServices.Update(containerEnumerator, tc);
                    UnityRuntimeServices.Update(dropEnumerator, dl);
                    // Only a container within 1 unit of a slot scores, worth 100*(1-dist)
                    // truncated; for example, 0.25 away adds 75. A container near two slots counts
                    // for both.
                    if (!(dist >= 1f))
                    {
                        Score = checked((int)(Score + 100 * (1 - dist)));
                    }
                }
            }
            yield return new WaitForSeconds(1);
        }
    }
    public virtual void OnDrawGizmos()
    {
    }
    public virtual void Start()
    {
        RuntimeServices.SetProperty(TheCrane.GetComponent("GlobalInterface"), "isControlled", true);
        RuntimeServices.SetProperty(TheCrane.GetComponent("GlobalInterface"), "isCameraActive", true);
        RuntimeServices.SetProperty(TheCrane.GetComponent("GlobalInterface"), "isSelected", true);
        UnityRuntimeServices.Invoke(GetComponent("Globals"), "addCrane", new object[] {TheCrane}, typeof(MonoBehaviour));
        if (gametime >= EndTime)
        {
            gameOver = true;
        }
        // Expects a child named Destroyer; its numDestroyed feeds the spawn limit.
        DestroyerScript = (Destroyer)transform.Find("Destroyer").GetComponent("Destroyer");
        StartCoroutine(StraddleManager());
        StartCoroutine(CalcScore());
    }
    public virtual void Update()
    {
        gametime = gametime + Time.deltaTime;
        if (gametime >= EndTime)
        {
            gameOver = true;
        }
    }
    public virtual void Awake()
    {
        Score = 0;
        thewarning = "";
        TrackedContainers = new UnityScript.Lang.Array();
        numcontainers = 0;
        gametime = 0;
        gameOver = false;
        EndTime = 360;
        TotalStraddles = 0;
    }
    /// <summary>
    /// Raises the warning count for the given duration; overlapping calls add to the count, and the
    /// most recent text wins.
    /// </summary>
    public virtual IEnumerator ShowWarning(string warning, float duration)
    {
        warnings++;
        thewarning = warning;
        yield return new WaitForSeconds(duration);
        warnings--;
    }
    public virtual void OnGUI()
    {
        // Sepia effects are turned off on every GUI pass and back on only while the pause menu is
        // in menu mode.
        for (int cam = 0; cam < Cameras.Length; cam++)
        {
            RuntimeServices.SetProperty(Cameras[cam].GetComponent("SepiaToneEffect"), "enabled", false);
        }
        if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(GetComponent("PauseMenu"), "menuMode")))
        {
            for (int cam = 0; cam < Cameras.Length; cam++)
            {
                RuntimeServices.SetProperty(Cameras[cam].GetComponent("SepiaToneEffect"), "enabled", true);
            }
        }
        else if (gameOver)
        {
            RuntimeServices.SetProperty
            (
                GetComponent("PauseMenu"), 
                "gameOver", true
            );
            RuntimeServices.SetProperty
            (
                GetComponent("PauseMenu"), 
                "finalScore", Score
            );
        }
        else
        {
            GUI.skin = customSkin;
            // Scales a 1024x768 layout to the screen, so the rects below are in that space; at
            // 2048x1536 everything draws at twice the size.
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f * Screen.width / 1024, 1f * Screen.height / 768, 1f));
            GUI.Label(new Rect(924, 0, 100, 50), RuntimeServices.op_Addition("$", Score));
            GUI.skin.label.normal.textColor = Color.black;
            // "#.0" shows one decimal and drops the leading zero, so 0.5 seconds prints as ".5".
            GUI.Label(new Rect(10, 0, 500, 50), RuntimeServices.op_Addition("Time Left: ",(EndTime - gametime).ToString("#.0")));
        }
    }
    public virtual void CreateStraddle(int row, Transform Crane)
    {
        Transform straddle = null;
        Transform container = null;
        // Both spawned objects face world -x.
        Quaternion myquat = Quaternion.LookRotation(new Vector3(-1, 0, 0));
        straddle = 
            (Transform) 
            Instantiate
            (
                StraddleTemplate, 
                new Vector3(150, 32, 390), 
                myquat
            );
        // The straddle's AI receives its crane, lane and starting states before SetGlobals is
        // called.
        RuntimeServices.SetProperty(straddle.GetComponent(typeof(StraddleAI)), "theCrane", Crane);
        RuntimeServices.SetProperty(straddle.GetComponent(typeof(StraddleAI)), "lane", row);
        RuntimeServices.SetProperty(
            straddle.GetComponent(typeof(StraddleAI)),
            "HighState",
            HighLevelStates.CraneDrop
        );
        RuntimeServices.SetProperty(
            straddle.GetComponent(typeof(StraddleAI)), 
            "OpState", 
            StraddleOpStates.MoveToCrane
        );
        UnityRuntimeServices.Invoke
        (
            straddle.GetComponent(typeof(StraddleAI)), 
            "SetGlobals", 
            new object[]   {GetComponent(typeof(Globals))},
            typeof(MonoBehaviour)
        );
        // Truncates Random.value times the template count; with 4 templates, 0.6 gives index 2.
        int getCon = 
            (int)(Random.value * ContainerTemplate.Length);
        container = 
            (Transform) 
            Instantiate
            (
                ContainerTemplate[getCon], 
                new Vector3(130, 32, 390), 
                myquat
            );
        // The container spawns 20 units along x from the straddle, is handed to it through
        // AttachContainer and is recorded for scoring.
        container.gameObject.AddComponent(typeof(TrackedContainer));
        UnityRuntimeServices.Invoke(straddle.GetComponent(typeof(DriveStraddle)), "AttachContainer", new object[]   {container}, typeof(MonoBehaviour));
        TrackedContainers.Add(container);
        numcontainers++;
    }
    public virtual IEnumerator StraddleManager()
    {
        lanes = new int[15];
        int i = 0;
        while (i < 15)
        {
            // Lane is Random.value*4+1 truncated; for example, 0.3 gives 2.
            lanes[i] = (int)(Random.value * 4 + 1);
            i++;
        }
        i = 0;
        while (true)
        {
            // Spawns only when the start box reports no collision, fewer than 15 straddles have
            // spawned, and spawned minus destroyed is under 3. Otherwise a blocked spawn waits for
            // the next 25-second tick.
            if (RuntimeServices.EqualityOperator(((StartArea) StartBox.GetComponent(typeof(StartArea))).collisionStatus, false) && i < 15 && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", RuntimeServices.InvokeBinaryOperator("op_Subtraction", TotalStraddles, DestroyerScript.numDestroyed), 3)))
            {
                CreateStraddle(lanes[i], TheCrane);
                TotalStraddles = RuntimeServices.InvokeBinaryOperator("op_Addition", TotalStraddles, 1);
                // i both indexes lanes and counts spawns.
                i++;
            }
            yield return new WaitForSeconds(25);
        }
    }
    public virtual void Main()
    {
    }
}

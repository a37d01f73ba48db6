using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class CraneArcadeCoordinator : MonoBehaviour
{
    public Transform TheCrane;
    public float gametime;
    public bool gameOver;
    public int EndTime;
    public int warnings;
    public string thewarning;
    public int Score;
    public Transform[] Cameras;
    public Transform StraddleTemplate;
    public Transform[] ContainerTemplate;
    public GameObject StartBox;
    public UnityScript.Lang.Array DropLocations;
    public GameObject Ship;
    public UnityScript.Lang.Array TrackedContainers;
    public int numcontainers;
    public object TotalStraddles;
    public Destroyer DestroyerScript;
    public GUISkin customSkin;
    public int[] lanes;
    public virtual IEnumerator CalcScore()
    {
        DropLocations = new UnityScript.Lang.Array();
        Score = (int)0;
        float dist = 5f;
        while (Ship == null)
        {
            MonoBehaviour.print("No Ship Yet");
            Ship = GameObject.Find("Ship1");
            yield return new WaitForSeconds(1);
        }
        int i = (int) 0;
        i = (int) 0;
        while (i < 5)
        {
            DropLocations.Add((object) Ship.transform.TransformPoint((Vector3) RuntimeServices.Invoke(Ship.GetComponent(typeof(FillContainer)), "ContainerPosition", new object[]   {5, checked(i + 5), 4})));
            i = checked(i + 1);
        }
        while (true)
        {
            Score = (int)0;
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
                    if (!(dist >= 1f))
                    {
                        Score = checked((int)(Score + 100 * (1 - dist)));
                    }
                }
            }
            yield return new WaitForSeconds((float)1);
        }
    }
    public virtual void OnDrawGizmos()
    {
    }
    public virtual void Start()
    {
        RuntimeServices.SetProperty(((Component)TheCrane).GetComponent("GlobalInterface"), "isControlled", true);
        RuntimeServices.SetProperty(((Component)TheCrane).GetComponent("GlobalInterface"), "isCameraActive", true);
        RuntimeServices.SetProperty(((Component)TheCrane).GetComponent("GlobalInterface"), "isSelected", true);
        UnityRuntimeServices.Invoke(((Component)this).GetComponent("Globals"), "addCrane", new object[] {TheCrane}, typeof(MonoBehaviour));
        if (gametime >= EndTime)
        {
            gameOver = true;
        }
        DestroyerScript = (Destroyer) ((Component)transform.Find("Destroyer")).GetComponent("Destroyer");
        StartCoroutine_Auto(this.StraddleManager());
        StartCoroutine_Auto(this.CalcScore());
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
    public virtual IEnumerator ShowWarning(string warning, float duration)
    {
        warnings = checked(warnings + 1);
        thewarning = warning;
        yield return new WaitForSeconds(duration);
        warnings = checked(warnings - 1);
    }
    public virtual void OnGUI()
    {
        for (int cam = 0; cam < Cameras.Length; cam = checked(cam + 1))
        {
            RuntimeServices.SetProperty(((Component)Cameras[cam]).GetComponent("SepiaToneEffect"), "enabled", false);
        }
        if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(((Component) this).GetComponent("PauseMenu"), "menuMode")))
        {
            for (int cam = 0; cam < Cameras.Length; cam = checked(cam + 1))
            {
                RuntimeServices.SetProperty(((Component)Cameras[cam]).GetComponent("SepiaToneEffect"), "enabled", true);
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
            Matrix4x4 guiMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f * Screen.width / 1024, 1f * Screen.height / 768, 1f));
            GUI.matrix = guiMatrix;
            GUI.Label(new Rect((float)924, (float)0, (float)100, (float)50), RuntimeServices.op_Addition("$", Score));
            GUI.skin.label.normal.textColor = Color.black;
            GUI.Label(new Rect((float)10, (float)0, (float)500, (float)50), RuntimeServices.op_Addition("Time Left: ",(EndTime - gametime).ToString("#.0")));
        }
    }
    public virtual void CreateStraddle(int row, Transform Crane)
    {
        Transform straddle = null;
        Transform container = null;
        Quaternion myquat = new Quaternion();
        myquat = Quaternion.LookRotation(new Vector3((float) -1, (float)0, (float)0));
        straddle = 
            (Transform) 
            Instantiate
            (
                StraddleTemplate, 
                new Vector3((float)150, (float)32, (float)390), 
                myquat
            );
        RuntimeServices.SetProperty(((StraddleAI) ((Component) straddle).GetComponent(typeof(StraddleAI))), "theCrane", Crane);
        RuntimeServices.SetProperty(((StraddleAI) ((Component) straddle).GetComponent(typeof(StraddleAI))), "lane", (int)row);
        RuntimeServices.SetProperty(
            ((StraddleAI) ((Component) straddle).GetComponent(typeof(StraddleAI))),
            "HighState",
            HighLevelStates.CraneDrop
        );
        RuntimeServices.SetProperty(
            ((StraddleAI) ((Component) straddle).GetComponent(typeof(StraddleAI))), 
            "OpState", 
            StraddleOpStates.MoveToCrane
        );
        UnityRuntimeServices.Invoke
        (
            (StraddleAI) ((Component) straddle).GetComponent(typeof(StraddleAI)), 
            "SetGlobals", 
            new object[]   {((Component) this).GetComponent(typeof(Globals))},
            typeof(MonoBehaviour)
        );
        float getConValue = Random.value;
        int getCon = 
            (int)(getConValue * ContainerTemplate.Length);
        container = 
            (Transform) 
            Instantiate
            (
                ContainerTemplate[getCon], 
                new Vector3((float)130, (float)32, (float)390), 
                myquat
            );
        ((Component) container).gameObject.AddComponent(typeof(TrackedContainer));
        UnityRuntimeServices.Invoke(straddle.GetComponent(typeof(DriveStraddle)), "AttachContainer", new object[]   {container}, typeof(MonoBehaviour));
        TrackedContainers.Add(container);
        numcontainers = checked(numcontainers + 1);
    }
    public virtual IEnumerator StraddleManager()
    {
        lanes = new int[15];
        int i;
        i = default(int);
        i = 0;
        while (i < 15)
        {
            lanes[i] = ((int) (Random.value * 4 + 1));
            i = ((int)i) + 1;
        }
        i = (int) 0;
        while (true)
        {
            if (RuntimeServices.EqualityOperator(((StartArea) StartBox.GetComponent(typeof(StartArea))).collisionStatus, false) && i < 15 && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", RuntimeServices.InvokeBinaryOperator("op_Subtraction", TotalStraddles, DestroyerScript.numDestroyed), 3)))
            {
                CreateStraddle(lanes[i], TheCrane);
                TotalStraddles = RuntimeServices.InvokeBinaryOperator("op_Addition", TotalStraddles, 1);
                i = checked(i + 1);
            }
            yield return new WaitForSeconds(25);
        }
    }
    public virtual void Main()
    {
    }
}

// Stand-in for the Unity standard-asset image effect SepiaToneEffect (Unity is not here): only its enabled flag matters.
using UnityEngine;

public class SepiaToneEffect : MonoBehaviour
{
}

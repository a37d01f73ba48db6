// Stand-in for the Unity standard-asset script CombineChildren (Unity is not here): a mesh combiner with no meshes to combine.
using UnityEngine;

public class CombineChildren : MonoBehaviour
{
}

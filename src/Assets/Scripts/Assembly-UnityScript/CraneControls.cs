/// <summary>
/// Holds six public float fields in one serializable object and has no methods or logic of its own.
/// </summary>
[System.Serializable]
public class CraneControls
{
	public float shift;

	public float fold;

	public float foldDrive;

	public float cartMovement;

	public float hookMovement;

	public float hookShift;

}

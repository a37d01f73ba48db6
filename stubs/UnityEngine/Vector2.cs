// Stand-in for UnityEngine.Vector2 (Unity is not here): a plain 2D vector.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public override string ToString() => "(" + Vector3.F1(x) + ", " + Vector3.F1(y) + ")";
    }
}

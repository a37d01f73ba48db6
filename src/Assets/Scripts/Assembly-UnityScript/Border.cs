/*
 * Draws one texture as a GUI overlay near the bottom-left, sized as a fraction of the screen.
 */
using UnityEngine;

[System.Serializable]
public class Border : MonoBehaviour
{
    public Texture2D tex;
    public int ulc;
    public int llc;
    public int urc;
    public int lrc;
    public virtual void Update()
    {
    }
    public virtual void OnGUI()
    {
        // At 1920x1080 this rect sits at (19.2, 864) and is 480x108.
        GUI.DrawTexture(new Rect(Screen.width * 0.01f, Screen.height - Screen.height * 0.2f, Screen.width * 0.25f, Screen.height * 0.1f), tex);
    }
    public virtual void Main()
    {
    }
}

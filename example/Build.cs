/*
 * Static helpers the level builders use to create named objects, attach components, add box
 * colliders, load text from the Data folder beside the program and fill unset public art fields
 * with placeholders through reflection. Box, Template and Art return what they set up, so calls
 * can nest, as in Art(Add<MainMenu>(menu)).
 */
using System.IO;
using System.Reflection;
using UnityEngine;

// Small helpers every level uses to create and place objects.
public static class Build
{
    public static GameObject Obj(string name, Vector3 position, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return (T)go.AddComponent(typeof(T));
    }

    public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider box = Add<BoxCollider>(go);
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    public static GameObject Template(GameObject go)
    {
        Engine.MakeTemplate(go);
        return go;
    }

    public static TextAsset Text(string fileName)
    {
        TextAsset t = new TextAsset();
        t.name = Path.GetFileNameWithoutExtension(fileName);
        // The asset takes the file name without its extension (Level2.txt gives Level2), and its
        // text comes from Data under the program's base directory; a missing file makes
        // ReadAllText throw.
        t.text = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Data", fileName));
        return t;
    }

    public static Texture2D Blank()
    {
        return new Texture2D();
    }

    // Fills every empty art field of a script (textures, skins, audio clips) with a blank placeholder.
    public static T Art<T>(T script) where T : Component
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields that already hold a value are kept, and fields of types other than textures,
            // audio clips and skins stay null.
            if (f.GetValue(script) != null) continue;
            object art = null;
            if (f.FieldType == typeof(Texture) || f.FieldType == typeof(Texture2D)) art = Blank();
            else if (f.FieldType == typeof(AudioClip)) art = new AudioClip();
            else if (f.FieldType == typeof(GUISkin)) art = new GUISkin();
            // Each placeholder takes its field's name, so Host's Fmt, which prints an object's
            // name, shows which field it fills.
            if (art is Object o) o.name = f.Name;
            if (art != null) f.SetValue(script, art);
        }
        return script;
    }
}

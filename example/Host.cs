/*
 * Turns typed lines into engine actions. Execute splits a line into tokens and dispatches on the
 * first one. Load rebuilds a level between Engine.BeginLoad and EndLoad, and Frames steps the
 * engine. Input that should last one step ("press", "mouseup") is parked in toRelease and
 * mouseUpOver and cleared by Frames right after the next step. Frames also stops on a quit request
 * and carries out a pending level switch. Inspect and Fmt print an object's components and public
 * fields through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The host: loads levels, runs frames and carries out the typed commands.
public static class Host
{
    public static bool Quit;
    /// <summary>
    /// Buttons set down by "press" and released by Frames after the next step.
    /// </summary>
    static readonly List<string> toRelease = new List<string>();
    /// <summary>
    /// The object that gets a mouse-up after the next step, or null when none is waiting.
    /// </summary>
    static GameObject mouseUpOver;
    /// <summary>
    /// The invariant culture makes "1.5" parse and print the same on every machine locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Load(int level)
    {
        // Clears Quit so that a level loaded after a quit can run frames again.
        Quit = false;
        Engine.BeginLoad(level);
        Levels.Build(level);
        Engine.EndLoad();
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n && !Quit; i++)
        {
            Engine.Step();
            // Releasing after Step means a pressed button is down for one step only: "press Jump"
            // followed by "frames 3" holds it in the first step alone.
            foreach (string b in toRelease) Input.SetButton(b, false);
            toRelease.Clear();
            if (mouseUpOver != null)
            {
                Engine.MouseUp(mouseUpOver);
                Input.SetMouseButton(0, false);
                mouseUpOver = null;
            }
            // The loop breaks before a pending level is handled, so a quit wins over a level
            // switch in the same step.
            if (Engine.QuitRequested) { Quit = true; break; }
            // -1 means no switch is pending. It is reset before Load, and the new level runs from
            // the next iteration of the loop.
            if (Engine.PendingLevel >= 0)
            {
                int level = Engine.PendingLevel;
                Engine.PendingLevel = -1;
                Load(level);
            }
        }
    }

    public static bool Execute(string line)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries collapses runs of
        // spaces.
        string[] t = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # do nothing and report the current state.
        if (t.Length == 0 || t[0].StartsWith("#")) return !Quit;
        string rest = t.Length > 1 ? string.Join(" ", t.Skip(1)) : "";
        try
        {
            switch (t[0])
            {
                case "level": Load(int.Parse(t[1], Inv)); break;
                case "frames": Frames(int.Parse(t[1], Inv)); break;
                case "click":
                    int k;
                    // A trailing integer is a click count: "click Start Game 2" clicks "Start
                    // Game" twice. "click 3" has only two tokens, so it clicks a label "3" once.
                    if (t.Length > 2 && int.TryParse(t[t.Length - 1], NumberStyles.Integer, Inv, out k))
                        GUI.Click(string.Join(" ", t.Skip(1).Take(t.Length - 2)), k);
                    else GUI.Click(rest, 1);
                    break;
                // The last token is the value and the tokens between are the axis name: "axis
                // Mouse X 0.5" sets "Mouse X" to 0.5.
                case "axis": Input.SetAxis(string.Join(" ", t.Skip(1).Take(t.Length - 2)), F(t[t.Length - 1])); break;
                case "press": Input.SetButton(rest, true); toRelease.Add(rest); break;
                case "hold": Input.SetButton(rest, true); break;
                case "release": Input.SetButton(rest, false); break;
                case "mouseup":
                    mouseUpOver = Find(rest);
                    if (mouseUpOver != null) Input.SetMouseButton(0, true);
                    break;
                case "move":
                {
                    // Only a one-word name works here. "move Truck 10 32 5 90 4" places it at (10,
                    // 32, 5) with yaw 90 and speed 4.
                    GameObject go = Find(t[1]);
                    if (go == null) break;
                    go.transform.position = new Vector3(F(t[2]), F(t[3]), F(t[4]));
                    if (t.Length > 5) go.transform.rotation = Quaternion.Euler(0, F(t[5]), 0);
                    // the speed the physics engine would report until the next move: velocity, and wheel rpm by radius
                    float speed = t.Length > 6 ? F(t[6]) : 0;
                    if (go.rigidbody != null) go.rigidbody.velocity = go.transform.forward * speed;
                    foreach (WheelCollider w in go.GetComponentsInChildren(typeof(WheelCollider)))
                        w.rpm = speed * 60 / (2 * Mathf.PI * w.radius);
                    break;
                }
                case "slide": GUI.Slide(F(t[1])); break;
                case "show": foreach (string s in GUI.Screen) Console.WriteLine(s); break;
                case "inspect": Inspect(rest); break;
                case "quit": Quit = true; break;
                default: Console.WriteLine("unknown command: " + line.Trim()); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
        {
            Console.WriteLine("bad command: " + line.Trim());
        }
        return !Quit;
    }

    static float F(string s) { return float.Parse(s, Inv); }

    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) Console.WriteLine("no object " + name);
        return go;
    }

    static void Inspect(string name)
    {
        GameObject go = Find(name);
        if (go == null) return;
        Console.WriteLine(go.name + " position " + Fmt(go.transform.position, 0) + " rotation " + Fmt(go.transform.eulerAngles, 0)
            + (go.active ? "" : " (inactive)"));
        foreach (Component c in go.GetComponents(typeof(Component)))
        {
            Type type = c.GetType();
            // Transform is skipped because the header line already shows position and rotation.
            if (c is Transform) continue;
            Behaviour b = c as Behaviour;
            Console.WriteLine("  " + type.Name + (b != null && !b.enabled ? " (disabled)" : ""));
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                Console.WriteLine("    " + f.Name + " = " + Fmt(f.GetValue(c), 0));
        }
    }

    static string Fmt(object v, int depth)
    {
        if (v is Material m) return "Material(" + Fmt(m.mainTexture, depth) + ")";
        UnityEngine.Object o = v as UnityEngine.Object;
        // The check compares through UnityEngine.Object's own ==, so an object that compares equal
        // to null prints "null" instead of its name.
        if (o is object) return o == null ? "null" : o.name;
        if (v == null) return "null";
        if (v is string str)
        {
            str = str.Replace("\n", "\\n");
            // A 100-character string prints its first 70 characters followed by "...".
            return "\"" + (str.Length > 70 ? str.Substring(0, 70) + "..." : str) + "\"";
        }
        // Components keep up to three decimals: (1.5, 32, 0.12345) prints as (1.5, 32, 0.123).
        if (v is Vector3 p) return "(" + p.x.ToString("0.###", Inv) + ", " + p.y.ToString("0.###", Inv) + ", " + p.z.ToString("0.###", Inv) + ")";
        if (v is float || v is double) return Convert.ToDouble(v).ToString("0.####", Inv);
        Type type = v.GetType();
        if (v is IEnumerable e && !(v is string))
        {
            List<object> items = e.Cast<object>().ToList();
            if (depth > 0) return type.Name + "(" + items.Count + ")";
            // Only the top-level collection lists items: 12 items show the first 8, then ", ...
            // 12". Nested collections show only their type name and count.
            return "[" + string.Join(", ", items.Take(8).Select(x => Fmt(x, depth + 1))) + (items.Count > 8 ? ", ... " + items.Count : "") + "]";
        }
        // Serializable classes in the global namespace are expanded to their public fields one
        // level deep; deeper down they show only the type name.
        if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Namespace == null)
        {
            if (depth > 0) return type.Name;
            return "{" + string.Join(", ", type.GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Select(f => f.Name + " = " + Fmt(f.GetValue(v), depth + 1))) + "}";
        }
        return Convert.ToString(v, Inv);
    }
}

// Stand-in for UnityEngine.KeyCode (Unity is not here): the keys the scripts read; a key's name is its ToString().
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        N = 110,
        V = 118,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad6 = 262,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadMinus = 269,
        KeypadPlus = 270,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        LeftControl = 306,
    }
}

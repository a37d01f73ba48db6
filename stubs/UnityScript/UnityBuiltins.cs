// Stand-in for UnityScript.Lang.UnityBuiltins (UnityScript is not here): the builtin functions the scripts call.
using System.Globalization;

namespace UnityScript.Lang
{
    public static class UnityBuiltins
    {
        public static float parseFloat(string value) =>
            float.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}

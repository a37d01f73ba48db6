// Stand-in for UnityScript.Lang.UnityRuntimeServices (UnityScript is not here): late-bound calls of compiled UnityScript, by reflection.
using System;
using System.Collections;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
    public static class UnityRuntimeServices
    {
        public static object GetProperty(object target, string name) => RuntimeServices.GetProperty(target, name);

        public static object SetProperty(object target, string name, object value) => RuntimeServices.SetProperty(target, name, value);

        /// <summary>Calls target.name(args); a Type as target means a static method of that type.</summary>
        public static object Invoke(object target, string name, object[] args, Type scriptBaseType) =>
            RuntimeServices.Invoke(target, name, args);

        /// <summary>What `for (x in list)` iterates: an Array, a System.Array or any IEnumerable (null: nothing).</summary>
        public static IEnumerator GetEnumerator(object obj)
        {
            switch (obj)
            {
                case null: return new object[0].GetEnumerator();
                case Array a: return new ListEnumerator(a.items);
                case System.Array arr when arr.Rank == 1: return new ListEnumerator(arr);
                case IEnumerator e: return e;
                case IEnumerable en: return en.GetEnumerator();
                default: throw new ArgumentException("Cannot iterate over " + obj.GetType());
            }
        }

        /// <summary>Writes the loop value back into the list being iterated (a no-op unless the value changed).</summary>
        public static void Update(IEnumerator enumerator, object newValue)
        {
            if (enumerator is ListEnumerator le) le.Update(newValue);
        }
    }
}

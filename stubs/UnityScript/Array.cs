// Stand-in for UnityScript.Lang.Array (UnityScript is not here): UnityScript's growable, untyped list.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        internal readonly List<object> items = new List<object>();

        public Array() { }
        public Array(IEnumerable items) { foreach (object o in items) this.items.Add(o); }
        public Array(params object[] items) { if (items != null) this.items.AddRange(items); }

        public int length => items.Count;

        public object this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public void Add(object value) => items.Add(value);
        public int Push(object value) { items.Add(value); return items.Count; }

        public object Pop()
        {
            if (items.Count == 0) return null;
            object last = items[items.Count - 1];
            items.RemoveAt(items.Count - 1);
            return last;
        }

        public object Shift()
        {
            if (items.Count == 0) return null;
            object first = items[0];
            items.RemoveAt(0);
            return first;
        }

        /// <summary>Puts the values at the front, in the order given; returns the new length.</summary>
        public int Unshift(object value, params object[] more)
        {
            var front = new List<object> { value };
            if (more != null) front.AddRange(more);
            items.InsertRange(0, front);
            return items.Count;
        }

        public void RemoveAt(int index) => items.RemoveAt(index);
        public void Clear() => items.Clear();

        /// <summary>A typed System.Array holding the items, each converted to the element type.</summary>
        public System.Array ToBuiltin(Type type)
        {
            System.Array result = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++)
                result.SetValue(Boo.Lang.Runtime.RuntimeServices.ConvertTo(items[i], type), i);
            return result;
        }

        public IEnumerator GetEnumerator() => new ListEnumerator(items);
    }

    /// <summary>Index-based enumerator over a list; UnityRuntimeServices.Update writes the loop value back through it.</summary>
    internal sealed class ListEnumerator : IEnumerator
    {
        private readonly IList list;
        private int index = -1;

        public ListEnumerator(IList list) { this.list = list; }

        public object Current => index >= 0 && index < list.Count ? list[index] : null;
        public bool MoveNext() => ++index < list.Count;
        public void Reset() => index = -1;

        internal void Update(object value)
        {
            if (index < 0 || index >= list.Count || Equals(list[index], value)) return;
            Type element = list.GetType().IsArray ? list.GetType().GetElementType() : typeof(object);
            list[index] = Boo.Lang.Runtime.RuntimeServices.ConvertTo(value, element);
        }
    }
}

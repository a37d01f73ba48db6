// Stand-in for Boo.Lang.Runtime.RuntimeServices (Boo is not here): duck-typed member access, calls and operators, by reflection.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        private const BindingFlags Declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const BindingFlags NoWrap = BindingFlags.DoNotWrapExceptions;

        // ---- members -------------------------------------------------------------------------

        /// <summary>Field or property `name` of target (a Type: a static member), public or not, base types included.
        /// "length" of a string or System.Array is its Length.</summary>
        public static object GetProperty(object target, string name)
        {
            if (target == null) throw new NullReferenceException("Cannot get '" + name + "' of null");
            if (name == "length")
            {
                if (target is string s) return s.Length;
                if (target is System.Array a) return a.Length;
            }
            MemberInfo m = FindMember(target, name, out object instance);
            if (m is FieldInfo f) return f.GetValue(instance);
            if (m is PropertyInfo p && p.CanRead) return p.GetValue(instance, NoWrap, null, null, null);
            throw new MissingMemberException(TypeOf(target).FullName, name);
        }

        /// <summary>Sets field or property `name`, the value converted to its type; returns the value.</summary>
        public static object SetProperty(object target, string name, object value)
        {
            if (target == null) throw new NullReferenceException("Cannot set '" + name + "' of null");
            MemberInfo m = FindMember(target, name, out object instance);
            if (m is FieldInfo f) { f.SetValue(instance, ConvertTo(value, f.FieldType)); return value; }
            if (m is PropertyInfo p && p.CanWrite)
            {
                p.SetValue(instance, ConvertTo(value, p.PropertyType), NoWrap, null, null, null);
                return value;
            }
            throw new MissingMemberException(TypeOf(target).FullName, name);
        }

        private static Type TypeOf(object target) => target as Type ?? target.GetType();

        private static MemberInfo FindMember(object target, string name, out object instance)
        {
            bool isStatic = target is Type;
            instance = isStatic ? null : target;
            BindingFlags flags = Declared | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            for (Type t = TypeOf(target); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null) return f;
                foreach (PropertyInfo p in t.GetProperties(flags))
                    if (p.Name == name && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        // ---- slicing -------------------------------------------------------------------------

        /// <summary>target[args] (empty name) or target.name[args].</summary>
        public static object GetSlice(object target, string name, object[] args)
        {
            object obj = string.IsNullOrEmpty(name) ? target : GetProperty(target, name);
            switch (obj)
            {
                case null: throw new NullReferenceException("Cannot index null" + (string.IsNullOrEmpty(name) ? "" : " '" + name + "'"));
                case UnityScript.Lang.Array a: return a[Index(args[0])];
                case string s: return s[Index(args[0])];
                case System.Array arr: return arr.GetValue(Indices(args));
                case IList list when args.Length == 1: return list[Index(args[0])];
                case IDictionary dict when args.Length == 1: return dict[args[0]];
            }
            return CallIndexer(obj, args, null, false);
        }

        /// <summary>target[args[0..n-2]] = args[n-1] (empty name) or target.name[...] = value; returns the value.</summary>
        public static object SetSlice(object target, string name, object[] args)
        {
            object obj = string.IsNullOrEmpty(name) ? target : GetProperty(target, name);
            object value = args[args.Length - 1];
            object[] keys = new object[args.Length - 1];
            System.Array.Copy(args, keys, keys.Length);
            switch (obj)
            {
                case null: throw new NullReferenceException("Cannot index null" + (string.IsNullOrEmpty(name) ? "" : " '" + name + "'"));
                case UnityScript.Lang.Array a: a[Index(keys[0])] = value; return value;
                case System.Array arr: arr.SetValue(ConvertTo(value, arr.GetType().GetElementType()), Indices(keys)); return value;
                case IList list when keys.Length == 1: list[Index(keys[0])] = value; return value;
                case IDictionary dict when keys.Length == 1: dict[keys[0]] = value; return value;
            }
            CallIndexer(obj, keys, value, true);
            return value;
        }

        private static int Index(object i) => (int)ConvertTo(i, typeof(int));

        private static int[] Indices(object[] args)
        {
            int[] result = new int[args.Length];
            for (int i = 0; i < args.Length; i++) result[i] = Index(args[i]);
            return result;
        }

        private static object CallIndexer(object obj, object[] keys, object value, bool set)
        {
            PropertyInfo best = null;
            object[] bestArgs = null;
            int bestCost = int.MaxValue;
            foreach (PropertyInfo p in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetIndexParameters().Length == 0 || (set ? !p.CanWrite : !p.CanRead)) continue;
                object[] bound = Bind(p.GetIndexParameters(), keys, out int cost);
                if (bound != null && cost < bestCost) { best = p; bestArgs = bound; bestCost = cost; }
            }
            if (best == null) throw new MissingMemberException(obj.GetType().FullName, "indexer");
            if (!set) return best.GetValue(obj, NoWrap, null, bestArgs, null);
            best.SetValue(obj, ConvertTo(value, best.PropertyType), NoWrap, null, bestArgs, null);
            return value;
        }

        // ---- calls ---------------------------------------------------------------------------

        /// <summary>target.name(args), the overload chosen by the arguments' runtime types; a Type as target: a static call.</summary>
        public static object Invoke(object target, string name, object[] args)
        {
            if (target == null) throw new NullReferenceException("Cannot call '" + name + "' on null");
            args = args ?? new object[0];
            bool isStatic = target is Type;
            Type type = TypeOf(target);
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic |
                                 (isStatic ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
            MethodInfo best = null;
            object[] bestArgs = null;
            int bestCost = int.MaxValue;
            // This stub looks the method up by reflection on every call and caches nothing. Boo's
            // RuntimeServices keeps a dispatcher cache keyed on the target type, member name and
            // argument types. The method chosen is the same, but repeated calls cost more here.
            foreach (MethodInfo m in type.GetMethods(flags))
            {
                if (m.Name != name || m.IsGenericMethodDefinition) continue;
                object[] bound = Bind(m.GetParameters(), args, out int cost);
                if (bound == null) continue;
                if (!m.IsPublic) cost += 1000;
                if (cost < bestCost) { best = m; bestArgs = bound; bestCost = cost; }
            }
            if (best == null) throw new MissingMethodException(type.FullName, name);
            return best.Invoke(isStatic ? null : target, NoWrap, null, bestArgs, null);
        }

        /// <summary>Arguments converted to the parameters (params arrays expanded), or null when they do not fit.</summary>
        private static object[] Bind(ParameterInfo[] ps, object[] args, out int cost)
        {
            cost = 0;
            bool isParams = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
            if (ps.Length == args.Length)
            {
                object[] direct = BindFixed(ps, args, ps.Length, out cost);
                if (direct != null || !isParams) return direct;
            }
            if (!isParams || args.Length < ps.Length - 1) return null;
            int n = ps.Length - 1;
            object[] bound = BindFixed(ps, args, n, out cost);
            if (bound == null) return null;
            Type element = ps[n].ParameterType.GetElementType();
            System.Array rest = System.Array.CreateInstance(element, args.Length - n);
            for (int i = n; i < args.Length; i++)
            {
                int c = Cost(args[i], element);
                if (c < 0) return null;
                cost += c + 1;
                rest.SetValue(ConvertTo(args[i], element), i - n);
            }
            object[] result = new object[ps.Length];
            System.Array.Copy(bound, result, n);
            result[n] = rest;
            return result;
        }

        private static object[] BindFixed(ParameterInfo[] ps, object[] args, int count, out int cost)
        {
            cost = 0;
            object[] result = new object[count];
            for (int i = 0; i < count; i++)
            {
                int c = Cost(args[i], ps[i].ParameterType);
                if (c < 0) return null;
                cost += c;
                result[i] = ConvertTo(args[i], ps[i].ParameterType);
            }
            return result;
        }

        /// <summary>How far a value is from a parameter type: 0 exact, higher is worse, -1 impossible.</summary>
        private static int Cost(object arg, Type p)
        {
            if (p.IsByRef || p.IsPointer) return -1;
            if (arg == null) return p.IsValueType && Nullable.GetUnderlyingType(p) == null ? -1 : 1;
            Type a = arg.GetType();
            if (a == p) return 0;
            if (p.IsAssignableFrom(a)) return p == typeof(object) ? 3 : 1;
            if (IsNumericType(a) && IsNumericType(p))
                return a.IsEnum || p.IsEnum ? 6 : Rank(a) < Rank(p) ? 2 : 4;
            return FindConversion(a, p) != null ? 5 : -1;
        }

        // ---- operators -----------------------------------------------------------------------

        /// <summary>lhs OP rhs on boxed values: numbers (promoted int&lt;long&lt;float&lt;double), strings, user operators.</summary>
        public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
        {
            if (operatorName == "op_Addition" && (lhs is string || rhs is string)) return Format(lhs) + Format(rhs);
            if (IsNumeric(lhs) && IsNumeric(rhs)) return Numeric(operatorName, lhs, rhs);
            if (TryUserOperator(operatorName, lhs, rhs, out object result)) return result;
            if (operatorName == "op_Equality") return EqualityOperator(lhs, rhs);
            if (operatorName == "op_Inequality") return !EqualityOperator(lhs, rhs);
            throw new InvalidOperationException("Operator " + operatorName + " is not defined for " +
                                                (lhs?.GetType().Name ?? "null") + " and " + (rhs?.GetType().Name ?? "null"));
        }

        /// <summary>lhs == rhs: numbers by value, user == operators (a destroyed UnityEngine.Object equals null), else Equals.</summary>
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (ReferenceEquals(lhs, rhs)) return true;
            if (IsNumeric(lhs) && IsNumeric(rhs)) return (bool)Numeric("op_Equality", lhs, rhs);
            if (TryUserOperator("op_Equality", lhs, rhs, out object result)) return (bool)result;
            if (lhs == null || rhs == null) return false;
            return lhs.Equals(rhs);
        }

        private static bool TryUserOperator(string name, object lhs, object rhs, out object result)
        {
            result = null;
            object[] args = { lhs, rhs };
            MethodInfo best = null;
            object[] bestArgs = null;
            int bestCost = int.MaxValue;
            foreach (object side in args)
            {
                if (side == null) continue;
                foreach (MethodInfo m in side.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != 2) continue;
                    object[] bound = BindFixed(ps, args, 2, out int cost);
                    if (bound != null && cost < bestCost) { best = m; bestArgs = bound; bestCost = cost; }
                }
            }
            if (best == null) return false;
            result = best.Invoke(null, NoWrap, null, bestArgs, null);
            return true;
        }

        private static object Numeric(string op, object lhs, object rhs)
        {
            int rank = Math.Max(Rank(lhs.GetType()), Rank(rhs.GetType()));
            if (rank >= 4)
            {
                // float operands are exact as doubles, and one double rounding to float gives the float result.
                double a = Convert.ToDouble(Underlying(lhs), CultureInfo.InvariantCulture);
                double b = Convert.ToDouble(Underlying(rhs), CultureInfo.InvariantCulture);
                double v;
                switch (op)
                {
                    case "op_Addition": v = a + b; break;
                    case "op_Subtraction": v = a - b; break;
                    case "op_Multiply": v = a * b; break;
                    case "op_Division": v = a / b; break;
                    case "op_Modulus": v = a % b; break;
                    default: return Compare(op, a < b, a > b, a == b);
                }
                return rank == 4 ? (object)(float)v : v;
            }
            else
            {
                long a = Convert.ToInt64(Underlying(lhs), CultureInfo.InvariantCulture);
                long b = Convert.ToInt64(Underlying(rhs), CultureInfo.InvariantCulture);
                long v;
                switch (op)
                {
                    case "op_Addition": v = unchecked(a + b); break;
                    case "op_Subtraction": v = unchecked(a - b); break;
                    case "op_Multiply": v = unchecked(a * b); break;
                    case "op_Division": v = a / b; break;
                    case "op_Modulus": v = a % b; break;
                    default: return Compare(op, a < b, a > b, a == b);
                }
                return rank == 3 ? (object)v : unchecked((int)v);
            }
        }

        private static object Compare(string op, bool less, bool greater, bool equal)
        {
            switch (op)
            {
                case "op_LessThan": return less;
                case "op_GreaterThan": return greater;
                case "op_LessThanOrEqual": return less || equal;
                case "op_GreaterThanOrEqual": return greater || equal;
                case "op_Equality": return equal;
                case "op_Inequality": return !equal;
            }
            throw new InvalidOperationException("Operator " + op + " is not defined for numbers");
        }

        // ---- conversions ---------------------------------------------------------------------

        /// <summary>UnityScript truth: null false, numbers non-zero, strings non-empty, an implicit bool operator
        /// (a UnityEngine.Object is false once destroyed), anything else true.</summary>
        public static bool ToBool(object value)
        {
            switch (value)
            {
                case null: return false;
                case bool b: return b;
                case string s: return s.Length != 0;
            }
            if (IsNumeric(value)) return Convert.ToDouble(Underlying(value), CultureInfo.InvariantCulture) != 0;
            MethodInfo op = FindConversion(value.GetType(), typeof(bool));
            return op == null || (bool)op.Invoke(null, NoWrap, null, new[] { value }, null);
        }

        /// <summary>The cast of a late-bound value to a type (numbers converted, user conversion operators used).</summary>
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            return ConvertTo(value, toType);
        }

        public static bool UnboxBoolean(object value) => value is bool b ? b : ToBool(value);
        public static double UnboxDouble(object value) => (double)ConvertTo(value, typeof(double));
        public static int UnboxInt32(object value) => (int)ConvertTo(value, typeof(int));
        public static float UnboxSingle(object value) => (float)ConvertTo(value, typeof(float));

        /// <summary>value as a `to` (numbers truncate toward zero as casts do; an int becomes an enum).</summary>
        internal static object ConvertTo(object value, Type to)
        {
            if (value == null)
                return to.IsValueType && Nullable.GetUnderlyingType(to) == null ? Activator.CreateInstance(to) : null;
            if (to.IsInstanceOfType(value)) return value;
            Type from = value.GetType();
            if (IsNumericType(from) && IsNumericType(to))
            {
                Type target = to.IsEnum ? Enum.GetUnderlyingType(to) : to;
                object v = Underlying(value);
                object r;
                if (v is float || v is double || v is decimal)
                {
                    double d = Convert.ToDouble(v, CultureInfo.InvariantCulture);
                    r = target == typeof(double) ? d : target == typeof(float) ? (float)d : target == typeof(decimal) ? (decimal)d
                        : Truncate(unchecked((long)d), target);
                }
                else
                {
                    long l = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                    r = target == typeof(double) ? (double)l : target == typeof(float) ? (float)l : target == typeof(decimal) ? (decimal)l
                        : Truncate(l, target);
                }
                return to.IsEnum ? Enum.ToObject(to, r) : r;
            }
            if (to == typeof(bool) && IsNumeric(value)) return ToBool(value);
            MethodInfo op = FindConversion(from, to);
            if (op != null) return op.Invoke(null, NoWrap, null, new[] { value }, null);
            throw new InvalidCastException("Cannot convert " + from.FullName + " to " + to.FullName);
        }

        private static object Truncate(long l, Type t)
        {
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Int32: return unchecked((int)l);
                case TypeCode.UInt32: return unchecked((uint)l);
                case TypeCode.Int16: return unchecked((short)l);
                case TypeCode.UInt16: return unchecked((ushort)l);
                case TypeCode.Byte: return unchecked((byte)l);
                case TypeCode.SByte: return unchecked((sbyte)l);
                case TypeCode.UInt64: return unchecked((ulong)l);
                default: return l;
            }
        }

        /// <summary>A public op_Implicit/op_Explicit (implicit first) from `from` to `to`, on either type or their bases.</summary>
        private static MethodInfo FindConversion(Type from, Type to)
        {
            MethodInfo found = null;
            foreach (Type owner in new[] { from, to })
                foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
                {
                    if ((m.Name != "op_Implicit" && m.Name != "op_Explicit") || !to.IsAssignableFrom(m.ReturnType)) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != 1 || !ps[0].ParameterType.IsAssignableFrom(from)) continue;
                    if (m.Name == "op_Implicit") return m;
                    found = found ?? m;
                }
            return found;
        }

        private static bool IsNumeric(object v) => v != null && IsNumericType(v.GetType());

        private static bool IsNumericType(Type t) => Rank(t) > 0;

        /// <summary>1 small ints, 2 int, 3 long, 4 float, 5 double/decimal; 0 not a number (enums rank as their underlying type).</summary>
        private static int Rank(Type t)
        {
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16: return 1;
                case TypeCode.Int32: return 2;
                case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64: return 3;
                case TypeCode.Single: return 4;
                case TypeCode.Double: case TypeCode.Decimal: return 5;
                default: return 0;
            }
        }

        private static object Underlying(object v) =>
            v is Enum ? Convert.ChangeType(v, Enum.GetUnderlyingType(v.GetType()), CultureInfo.InvariantCulture) : v;

        // ---- strings -------------------------------------------------------------------------

        public static string op_Addition(string lhs, string rhs) => lhs + rhs;
        public static string op_Addition(string lhs, object rhs) => lhs + Format(rhs);
        public static string op_Addition(object lhs, string rhs) => Format(lhs) + rhs;

        /// <summary>A value as UnityScript writes it into a string: null is "", numbers in the invariant culture.</summary>
        private static string Format(object value)
        {
            if (value == null) return "";
            if (value is IConvertible c) return c.ToString(CultureInfo.InvariantCulture);
            return value.ToString();
        }
    }
}

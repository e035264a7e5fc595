// A plain stand-in for the UnityScript runtime helpers that decompiled scripts call: string addition,
// coercion and enumeration as UnityScript compiled them.
using System;
using System.Collections;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string a, object b) => a + b;
        public static string op_Addition(object a, string b) => a + b;
        public static string op_Addition(string a, string b) => a + b;
        public static object Coerce(object o, Type t)
        {
            if (o == null || t.IsInstanceOfType(o)) return o;
            if (t == typeof(string)) return o.ToString();
            return Convert.ChangeType(o, t);
        }
        public static int UnboxInt32(object o) => Convert.ToInt32(o);
    }
}

namespace Boo.Lang { }
namespace UnityScript { }

namespace UnityScript.Lang
{
    public static class UnityRuntimeServices
    {
        public static IEnumerator GetEnumerator(object o) => o is IEnumerable e ? e.GetEnumerator() : ((IEnumerator)o);
        // UnityScript wrote a loop variable back to the collection; the game's loops only read.
        public static void Update(IEnumerator e, object wartosc) { }
    }
}

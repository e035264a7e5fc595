// A plain stand-in for the Unity engine: Instantiate as a deep copy of a hierarchy. Each component's
// serialized fields (public or [SerializeField], not [NonSerialized], not static) are copied, arrays and
// lists too; references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Kopia
    {
        static readonly Dictionary<Type, FieldInfo[]> pola = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Pola(Type t)
        {
            if (pola.TryGetValue(t, out FieldInfo[] p)) return p;
            var lista = new List<FieldInfo>();
            for (Type x = t; x != null && x != typeof(Component) && x != typeof(object); x = x.BaseType)
                lista.AddRange(x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly));
            return pola[t] = lista.ToArray();
        }

        internal static Object Klonuj(Object o, Vector3? p, Quaternion? r, Transform rodzic)
        {
            if (!o) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(o is GameObject) && !(o is Component))
            {
                Object kopia = (Object)Activator.CreateInstance(o.GetType());
                KopiujPola(o, kopia, new Dictionary<object, object>());
                kopia.name = o.name + "(Clone)";
                return kopia;
            }
            GameObject zrodlo = o as GameObject ?? ((Component)o).gameObject;
            var mapa = new Dictionary<object, object>();
            bool przed = Silnik.budowanieZasobow;
            Silnik.budowanieZasobow = true;
            GameObject g;
            try { g = KopiujDrzewo(zrodlo, mapa); }
            finally { Silnik.budowanieZasobow = przed; }
            foreach (var para in mapa.ToList())
                if (para.Key is Component k && !(k is Transform)) KopiujPola(k, para.Value, mapa);
                else if (para.Key is Transform t) KopiujPola(t, para.Value, mapa);
            g.name = zrodlo.name + "(Clone)";
            if (rodzic != null) g.transform.SetParent(rodzic, false);
            if (p.HasValue) g.transform.position = p.Value;
            if (r.HasValue) g.transform.rotation = r.Value;
            if (!przed)
            {
                foreach (Transform t in g.transform.Drzewo()) { t.gameObject.zasob = false; Silnik.obiekty.Add(t.gameObject); }
                if (g.activeInHierarchy) Silnik.ZmianaAktywnosci(g, true);
            }
            return o is GameObject ? (Object)g : (Object)mapa[o];
        }

        static GameObject KopiujDrzewo(GameObject z, Dictionary<object, object> mapa)
        {
            Type tr = z.transform.GetType();
            GameObject g = new GameObject(z.name, tr == typeof(Transform) ? Type.EmptyTypes : new[] { tr }) { tag = z.tag, layer = z.layer };
            g.aktywny = z.aktywny;
            mapa[z] = g;
            mapa[z.transform] = g.transform;
            foreach (Component k in z.skladniki.Skip(1).Where(k => k.Zyje))
            {
                Component n = (Component)Activator.CreateInstance(k.GetType());
                n.gameObject = g;
                g.skladniki.Add(n);
                mapa[k] = n;
            }
            foreach (Transform d in z.transform.dzieci.Where(d => d.Zyje))
            {
                GameObject dz = KopiujDrzewo(d.gameObject, mapa);
                dz.transform.rodzic = g.transform;
                g.transform.dzieci.Add(dz.transform);
            }
            return g;
        }

        static void KopiujPola(object z, object n, Dictionary<object, object> mapa)
        {
            if (z is Transform tz)
            {
                Transform tn = (Transform)n;
                tn.localPosition = tz.localPosition; tn.localRotation = tz.localRotation; tn.localScale = tz.localScale;
            }
            if (z is Behaviour bz) ((Behaviour)n).WlaczBezZdarzen(bz.enabled);
            foreach (FieldInfo f in Pola(z.GetType())) f.SetValue(n, Wartosc(f.GetValue(z), mapa));
            if (z is IKopiowalny k) k.Kopiuj(n, x => Wartosc(x, mapa));
        }

        static object Wartosc(object v, Dictionary<object, object> mapa)
        {
            switch (v)
            {
                case null: return null;
                case Object u: return mapa.TryGetValue(u, out object m) ? m : u;
                case string _: return v;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Wartosc(a.GetValue(i), mapa), i);
                    return na;
                // Any generic IList type is copied element by element here, while Unity serializes
                // List<T> but no other generic collection type.
                case IList l when v.GetType().IsGenericType:
                    IList nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object x in l) nl.Add(Wartosc(x, mapa));
                    return nl;
            }
            Type t = v.GetType();
            // Fields holding an object of a non-serializable class, or a delegate, keep the
            // original's reference here, so the clone and the original share it; Unity does not
            // serialize such fields, so its clone gets the field's initial value instead.
            if (t.IsValueType || !t.IsSerializable || t.IsSubclassOf(typeof(Delegate))) return v;
            object kopia = Activator.CreateInstance(t);
            foreach (FieldInfo f in Pola(t)) f.SetValue(kopia, Wartosc(f.GetValue(v), mapa));
            return kopia;
        }
    }

    // Engine parts whose state is not in serialized fields copy it themselves.
    interface IKopiowalny { void Kopiuj(object nowy, Func<object, object> wartosc); }
}

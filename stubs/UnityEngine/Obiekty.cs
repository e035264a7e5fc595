// A plain stand-in for the Unity engine: objects, game objects, components and transforms, with the
// life cycle (Awake, OnEnable, Start, OnDisable, OnDestroy), messages by name, Instantiate as a deep copy
// and Destroy at the end of the frame. Written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string nazwa;
        internal bool zniszczony;
        /// <summary>
        /// Reading or setting the name of a destroyed object still works here; Unity throws a
        /// MissingReferenceException instead.
        /// </summary>
        public virtual string name { get => nazwa; set => nazwa = value; }

        internal bool Zyje => !zniszczony;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.zniszczony;
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.zniszczony, bn = ReferenceEquals(b, null) || b.zniszczony;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && zniszczony;
        /// <summary>
        /// The hash comes from the runtime's identity hash, not from an instance ID as in Unity, so
        /// the values differ from Unity's, although one object still always hashes alike.
        /// </summary>
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// This gives the short type name, as in "Door (GameObject)"; Unity prints the
        /// namespace-qualified name, as in "Door (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object o) => Destroy(o, 0);
        public static void Destroy(Object o, float t)
        {
            if (!o) return;
            if (t <= 0) Silnik.DoZniszczenia(o);
            else Silnik.ZniszczPo(o, t);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject g = o as GameObject ?? (o as Component)?.gameObject;
            if (g) g.transform.root.gameObject.trwaly = true;
        }

        public static T Instantiate<T>(T o) where T : Object => (T)Kopia.Klonuj(o, null, null, null);
        public static T Instantiate<T>(T o, Vector3 p, Quaternion r) where T : Object => (T)Kopia.Klonuj(o, p, r, null);
        public static T Instantiate<T>(T o, Vector3 p, Quaternion r, Transform rodzic) where T : Object => (T)Kopia.Klonuj(o, p, r, rodzic);
        public static Object Instantiate(Object o) => Kopia.Klonuj(o, null, null, null);
        public static Object Instantiate(Object o, Vector3 p, Quaternion r) => Kopia.Klonuj(o, p, r, null);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type t) => FindObjectsOfType(t).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type t)
        {
            Object[] w = t == typeof(GameObject) ? Silnik.Aktywne().ToArray()
                : Silnik.Aktywne().SelectMany(g => g.skladniki).Where(k => t.IsInstanceOfType(k) && (!(k is Behaviour b) || b.enabled)).ToArray();
            // As in Unity the array's element type is T, so a script may cast it to T[].
            Array a = Array.CreateInstance(t, w.Length);
            Array.Copy(w, a, w.Length);
            return (Object[])a;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> skladniki = new List<Component>();
        internal bool aktywny = true, trwaly, zasob;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string nazwa, params Type[] typy)
        {
            name = nazwa;
            zasob = Silnik.budowanieZasobow;
            Type t = typy.FirstOrDefault(x => typeof(Transform).IsAssignableFrom(x)) ?? typeof(Transform);
            Transform tr = (Transform)Activator.CreateInstance(t);
            tr.gameObject = this;
            skladniki.Add(tr);
            if (!zasob) Silnik.obiekty.Add(this);
            foreach (Type x in typy) if (!typeof(Transform).IsAssignableFrom(x)) AddComponent(x);
        }

        public Transform transform => (Transform)skladniki[0];
        public GameObject gameObject => this;
        public bool activeSelf => aktywny;
        public bool activeInHierarchy => aktywny && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool wartosc)
        {
            if (aktywny == wartosc) return;
            bool przed = activeInHierarchy;
            aktywny = wartosc;
            if (!zasob && przed != activeInHierarchy) Silnik.ZmianaAktywnosci(this, activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            Component k = (Component)Activator.CreateInstance(t);
            k.gameObject = this;
            skladniki.Add(k);
            if (!zasob && activeInHierarchy) Silnik.Obudz(k);
            return k;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) => skladniki.FirstOrDefault(k => t.IsInstanceOfType(k) && k.Zyje);
        public T[] GetComponents<T>() => skladniki.Where(k => k is T && k.Zyje).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool nieaktywne = false) => transform.GetComponentInChildren<T>(nieaktywne);
        public T[] GetComponentsInChildren<T>(bool nieaktywne = false) => transform.GetComponentsInChildren<T>(nieaktywne);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public void SendMessage(string nazwa, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => Wiadomosci.Wyslij(this, nazwa, arg, o == SendMessageOptions.RequireReceiver);

        /// <summary>
        /// Only an active object whose name matches exactly is found; Unity also reads a name
        /// containing '/' as a path down the hierarchy, which this stub does not.
        /// </summary>
        public static GameObject Find(string nazwa) => Silnik.Aktywne().FirstOrDefault(g => g.name == nazwa);
        /// <summary>
        /// A tag that no active object carries gives null here, whether or not the tag is defined,
        /// unlike Unity, which throws when the tag is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string t) => Silnik.Aktywne().FirstOrDefault(g => g.tag == t);
        /// <summary>
        /// An undefined tag gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string t) => Silnik.Aktywne().Where(g => g.tag == t).ToArray();
    }

    public class Component : Object
    {
        internal bool obudzony, wystartowany, wlaczonyStan;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type t) => gameObject.GetComponent(t);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool nieaktywne = false) => transform.GetComponentInChildren<T>(nieaktywne);
        public T[] GetComponentsInChildren<T>(bool nieaktywne = false) => transform.GetComponentsInChildren<T>(nieaktywne);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
        public void SendMessage(string nazwa, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(nazwa, arg, o);
    }

    public class Behaviour : Component
    {
        bool wlaczony = true;
        public bool enabled
        {
            get => wlaczony;
            set
            {
                if (wlaczony == value) return;
                wlaczony = value;
                if (gameObject != null && !gameObject.zasob && gameObject.activeInHierarchy) Silnik.ZmianaWlaczenia(this, value);
            }
        }
        public bool isActiveAndEnabled => wlaczony && gameObject.activeInHierarchy;
        internal void WlaczBezZdarzen(bool w) => wlaczony = w;
    }

    public class Transform : Component
    {
        internal Transform rodzic;
        internal readonly List<Transform> dzieci = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => rodzic; set => SetParent(value, true); }
        public Transform root => rodzic == null ? this : rodzic.root;
        public int childCount => dzieci.Count;
        public Transform GetChild(int i) => dzieci[i];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool zachowaj)
        {
            Vector3 poz = position, skala = lossyScale;
            Quaternion obr = rotation;
            bool przed = gameObject.activeInHierarchy;
            rodzic?.dzieci.Remove(this);
            rodzic = p;
            p?.dzieci.Add(this);
            if (zachowaj)
            {
                position = poz;
                rotation = obr;
                Vector3 s = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(skala.x / s.x, skala.y / s.y, skala.z / s.z);
            }
            if (!gameObject.zasob && przed != gameObject.activeInHierarchy) Silnik.ZmianaAktywnosci(gameObject, !przed);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return rodzic == null ? v : rodzic.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 v = rodzic == null ? w : rodzic.InverseTransformPoint(w);
            v = Quaternion.Inverse(localRotation) * (v - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public Vector3 position
        {
            get => rodzic == null ? localPosition : rodzic.TransformPoint(localPosition);
            set => localPosition = rodzic == null ? value : rodzic.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => rodzic == null ? localRotation : rodzic.rotation * localRotation;
            set => localRotation = rodzic == null ? value : Quaternion.Inverse(rodzic.rotation) * value;
        }
        public Vector3 lossyScale => rodzic == null ? localScale : Vector3.Scale(rodzic.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        static Quaternion ZKierunku(Vector3 z, Vector3 na)
        {
            na = na.normalized;
            Vector3 os = Vector3.Cross(z, na);
            float kat = (float)Math.Acos(Mathf.Clamp(Vector3.Dot(z, na), -1, 1)) * Mathf.Rad2Deg;
            if (os.sqrMagnitude < 1e-8f) os = kat > 90 ? Vector3.forward : Vector3.up;
            return Quaternion.AngleAxis(kat, os);
        }

        public void Translate(Vector3 v) => position += rotation * v;
        public void RotateAround(Vector3 punkt, Vector3 os, float kat)
        {
            Quaternion q = Quaternion.AngleAxis(kat, os);
            position = punkt + q * (position - punkt);
            rotation = q * rotation;
        }
        public void LookAt(Vector3 cel)
        {
            Vector3 f = (cel - position).normalized;
            if (f.sqrMagnitude < 1e-8f) return;
            Quaternion q = ZKierunku(Vector3.forward, f);
            // keep world up as close to up as possible by turning about the new forward
            Vector3 u = q * Vector3.up;
            Vector3 chciane = (Vector3.up - f * Vector3.Dot(Vector3.up, f));
            if (chciane.sqrMagnitude > 1e-8f)
            {
                chciane = chciane.normalized;
                float kat = (float)Math.Atan2(Vector3.Dot(Vector3.Cross(u, chciane), f), Vector3.Dot(u, chciane)) * Mathf.Rad2Deg;
                q = Quaternion.AngleAxis(kat, f) * q;
            }
            rotation = q;
        }

        public Transform Find(string sciezka)
        {
            Transform t = this;
            foreach (string czesc in sciezka.Split('/'))
            {
                t = t.dzieci.FirstOrDefault(d => d.name == czesc && d.Zyje);
                if (t == null) return null;
            }
            return t;
        }

        internal IEnumerable<Transform> Drzewo()
        {
            yield return this;
            foreach (Transform d in dzieci.ToList()) foreach (Transform x in d.Drzewo()) yield return x;
        }
        // This object and the active ones below it: what lies under the start counts, not whether the
        // start or its parents are active.
        IEnumerable<Transform> DrzewoAktywne(bool nieaktywne, bool start = true)
        {
            if (!start && !nieaktywne && !gameObject.activeSelf) yield break;
            yield return this;
            foreach (Transform d in dzieci.ToList()) foreach (Transform x in d.DrzewoAktywne(nieaktywne, false)) yield return x;
        }
        public new T GetComponentInChildren<T>(bool nieaktywne = false) => GetComponentsInChildren<T>(nieaktywne).FirstOrDefault();
        public new T[] GetComponentsInChildren<T>(bool nieaktywne = false) => DrzewoAktywne(nieaktywne).SelectMany(x => x.gameObject.GetComponents<T>()).ToArray();
        public new T GetComponentInParent<T>()
        {
            for (Transform t = this; t != null; t = t.rodzic)
            {
                T k = t.gameObject.GetComponent<T>();
                if (k is Object o && o) return k;
            }
            return default;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
    }

    // Finds and calls a script's method by name: the most derived one, private ones too, as Unity does
    // for messages, Invoke and coroutines started by name.
    static class Wiadomosci
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> pamiec = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Metody(Type t, string nazwa)
        {
            if (pamiec.TryGetValue((t, nazwa), out MethodInfo[] m)) return m;
            var wynik = new List<MethodInfo>();
            for (Type x = t; x != null && x != typeof(object); x = x.BaseType)
                foreach (MethodInfo mi in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == nazwa && !mi.IsGenericMethod && !wynik.Any(w => w.GetBaseDefinition() == mi.GetBaseDefinition() || Sygnatura(w) == Sygnatura(mi)))
                        wynik.Add(mi);
            return pamiec[(t, nazwa)] = wynik.ToArray();
        }
        static string Sygnatura(MethodInfo m) => string.Join(",", m.GetParameters().Select(p => p.ParameterType.FullName));

        internal static MethodInfo Znajdz(Type t, string nazwa, object arg, bool zArgumentem)
        {
            MethodInfo[] m = Metody(t, nazwa);
            if (zArgumentem)
                return m.FirstOrDefault(x => x.GetParameters().Length == 1 && Pasuje(x.GetParameters()[0].ParameterType, arg))
                    ?? m.FirstOrDefault(x => x.GetParameters().Length == 0);
            return m.FirstOrDefault(x => x.GetParameters().Length == 0) ?? m.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].IsOptional);
        }

        static bool Pasuje(Type t, object arg) => arg == null ? !t.IsValueType : t.IsInstanceOfType(arg) || (t.IsPrimitive && arg is IConvertible && arg.GetType().IsPrimitive);

        internal static object[] Argumenty(MethodInfo m, object arg)
        {
            ParameterInfo[] p = m.GetParameters();
            if (p.Length == 0) return Array.Empty<object>();
            if (arg == null) return new object[] { p[0].IsOptional ? p[0].DefaultValue : null };
            if (!p[0].ParameterType.IsInstanceOfType(arg)) arg = Convert.ChangeType(arg, p[0].ParameterType);
            return new[] { arg };
        }

        // Calls METHOD on every script of the object; a method returning IEnumerator runs as a coroutine.
        internal static void Wyslij(GameObject g, string nazwa, object arg, bool wymagany)
        {
            bool odebrano = false;
            foreach (Component k in g.skladniki.ToList())
            {
                if (!(k is MonoBehaviour mb) || !k.Zyje) continue;
                MethodInfo m = Znajdz(k.GetType(), nazwa, arg, true);
                if (m == null) continue;
                odebrano = true;
                Silnik.Wywolaj(mb, m, Argumenty(m, arg));
            }
            if (!odebrano && wymagany)
                Debug.LogError("SendMessage " + nazwa + " has no receiver! (" + g.name + ")");
        }
    }
}

// A plain stand-in for the Unity engine: time, input, application, PlayerPrefs kept in a file,
// Resources, scenes, logging and the attributes the scripts carry. The host sets input and settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The menu path is dropped in this stub; only the attribute's presence is kept.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }
    /// <summary>
    /// The bounds are dropped in this stub, unlike Unity's RangeAttribute, which keeps them as its
    /// min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float a, float b) { } }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;

    }

    public enum KeyCode { Escape, Alpha2, Alpha3, E, F, H, Q, R, Keypad0, Keypad4, Keypad5, Keypad7, Keypad8 }

    public enum TouchPhase { Began, Moved, Ended }
    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public float deltaTime;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        static readonly HashSet<int> trzymane = new HashSet<int>(), wcisniete = new HashSet<int>();
        static readonly HashSet<KeyCode> klawisze = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> osie = new Dictionary<string, float>();

        /// <summary>
        /// Fixed at zero in this stub, unlike Unity, which counts the touches on the screen.
        /// </summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int i) => new Touch();
        public static bool GetMouseButton(int b) => trzymane.Contains(b);
        public static bool GetMouseButtonDown(int b) => wcisniete.Contains(b);
        public static bool GetKeyDown(KeyCode k) => klawisze.Contains(k);
        /// <summary>
        /// An axis the host never set gives 0 here, unlike Unity, which throws for an axis name
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string nazwa) => osie.TryGetValue(nazwa, out float v) ? v : 0;

        // Set by the host before a frame; one-frame states clear after it.
        public static void Wcisnij(int przycisk) { trzymane.Add(przycisk); wcisniete.Add(przycisk); }
        public static void Pusc(int przycisk) => trzymane.Remove(przycisk);
        public static void Klawisz(KeyCode k) => klawisze.Add(k);
        public static void Os(string nazwa, float v) => osie[nazwa] = v;
        internal static void PoKlatce() { wcisniete.Clear(); klawisze.Clear(); mouseScrollDelta = Vector2.zero; }
        internal static void Wyczysc() { PoKlatce(); trzymane.Clear(); osie.Clear(); mousePosition = Vector3.zero; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Always true in this stub, unlike Unity, where it is true only when running inside the
        /// editor.
        /// </summary>
        public static bool isEditor => true;
        /// <summary>From the setting SIEC (0 = offline), read by the host.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string url) => Silnik.Wypisz("OpenURL: " + url);
        public static void Quit() { Silnik.Wypisz("Application.Quit"); Silnik.Zakonczono = true; }
    }

    public static class Screen
    {
        public static float dpi => 0;
    }

    public static class Debug
    {
        public static void Log(object o) => Silnik.Wypisz(o?.ToString());
        public static void LogError(object o) => Silnik.Wypisz("Error: " + o);
    }

    public static class PlayerPrefs
    {
        /// <summary>The file the values are kept in; the host sets it from the setting PREFS.</summary>
        public static string Plik = "PlayerPrefs.txt";
        static Dictionary<string, string> wartosci = new Dictionary<string, string>();

        public static void Wczytaj()
        {
            wartosci = new Dictionary<string, string>();
            if (!File.Exists(Plik)) return;
            foreach (string l in File.ReadAllLines(Plik))
            {
                int i = l.IndexOf('=');
                if (i > 0) wartosci[l.Substring(0, i)] = l.Substring(i + 1);
            }
        }
        public static void Save() => File.WriteAllLines(Plik, wartosci.Select(p => p.Key + "=" + p.Value));
        public static bool HasKey(string k) => wartosci.ContainsKey(k);
        public static int GetInt(string k, int d = 0) => wartosci.TryGetValue(k, out string v) && int.TryParse(v, out int i) ? i : d;
        public static string GetString(string k, string d = "") => wartosci.TryGetValue(k, out string v) ? v : d;
        /// <summary>
        /// Each SetInt and SetString rewrites the whole file at once here, unlike Unity, which
        /// writes PlayerPrefs to disk on Save or on quitting.
        /// </summary>
        public static void SetInt(string k, int v) { wartosci[k] = v.ToString(); Save(); }
        public static void SetString(string k, string v) { wartosci[k] = v; Save(); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> zasoby = new Dictionary<string, Object>();
        /// <summary>The host registers what a Resources folder would hold under PATH.</summary>
        public static void Dodaj(string sciezka, Object o) => zasoby[sciezka] = o;
        public static Object Load(string sciezka) => zasoby.TryGetValue(sciezka, out Object o) ? o : null;
        public static Object Load(string sciezka, Type t) => Load(sciezka) is Object o && t.IsInstanceOfType(o) ? o : null;
        public static T Load<T>(string sciezka) where T : Object => Load(sciezka) as T;
        public static Object[] LoadAll(string sciezka) => zasoby.Where(p => p.Key.StartsWith(sciezka.TrimEnd('/') + "/")).Select(p => p.Value).ToArray();
        public static Object[] LoadAll(string sciezka, Type t) => LoadAll(sciezka).Where(t.IsInstanceOfType).ToArray();
        public static T[] LoadAll<T>(string sciezka) where T : Object => LoadAll(sciezka).OfType<T>().ToArray();
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class AsyncOperation : YieldInstruction { }

    public enum LightShadows { None, Hard }
    public static class RenderSettings
    {
        public static Rendering.AmbientMode ambientMode;
        public static Color ambientLight = Color.white;
    }
}

namespace UnityEngine.Rendering { public enum AmbientMode { Skybox, Flat } }

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }
    public static class SceneManager
    {
        internal static int aktualna;
        public static void LoadScene(int i) { Silnik.Wypisz("LoadScene: " + i); Silnik.Wczytaj(i); }
        public static Scene GetActiveScene() => new Scene { buildIndex = aktualna };
    }
}

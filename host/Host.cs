using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: registers the assets, builds each scene's objects, runs the frame
/// loop and turns typed commands into the player's input. Wykonaj returns what changed on screen.
/// </summary>
public static class Host
{
    /// <summary>The map editor scene's index (after the game's scenes 0, 1, 2).</summary>
    public const int Edytor = 3;
    static readonly StringBuilder wyjscie = new StringBuilder();
    static readonly Dictionary<Text, string> teksty = new Dictionary<Text, string>();
    static Dictionary<FieldInfo, object> statyczne;

    public static string Folder => AppContext.BaseDirectory;

    /// <summary>Starts the program at scene START: settings, assets, the scene and its first frame.</summary>
    public static string Uruchom(int start = 0)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        PlayerPrefs.Plik = Ustawienie("PREFS", "PlayerPrefs.txt");
        Application.internetReachability = Ustawienie("SIEC", "1") == "0" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        Silnik.Reset();
        // A new start of the program: the scripts' static fields as a new process has them.
        statyczne ??= typeof(MenuGlowne).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly && !f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute))).ToDictionary(f => f, f => f.GetValue(null));
        foreach (var p in statyczne) p.Key.SetValue(null, p.Value is System.Collections.IList l && !l.IsFixedSize ? Activator.CreateInstance(l.GetType()) : p.Value);
        // The project's physics setting: Panel.PoszukiwanieWrogowie makes a target a trigger to see past it.
        Physics.queriesHitTriggers = false;
        Silnik.Wypisz = s => wyjscie.AppendLine(s);
        Silnik.Sceny = new Action[] { Scena0.Buduj, Scena1.Buduj, Scena2.Buduj, ScenaEdytor.Buduj };
        Silnik.Zasob(() => { Zasoby.Rejestruj(); return 0; });
        teksty.Clear();
        Silnik.ZmianaTekstu = Tekst;
        Silnik.WczytajScene(start);
        Silnik.Krok();
        return Zmiany();
    }

    public static string Ustawienie(string nazwa, string domyslna) => Environment.GetEnvironmentVariable(nazwa) is string s && s != "" ? s : domyslna;

    public static string Dane(string plik) => File.ReadAllText(Path.Combine(Folder, "Dane", plik));

    /// <summary>Runs one typed command and returns what it printed and what changed.</summary>
    public static string Wykonaj(string linia)
    {
        string[] s = linia.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (s.Length == 0) return "";
        switch (s[0])
        {
            case "call": Wywolaj(s[1], s.Length > 2 ? string.Join(" ", s.Skip(2)) : null); Silnik.Krok(); break;
            case "key": Input.Klawisz(Enum.Parse<KeyCode>(s[1])); Silnik.Krok(); break;
            case "hold": Trzymaj(s[1], float.Parse(s[2])); break;
            case "scroll": Input.mouseScrollDelta = new Vector2(0, float.Parse(s[1])); Silnik.Krok(); break;
            case "mouse": Input.mousePosition = Punkt(s, 1); Silnik.Krok(); break;
            case "click": Klik(0, Punkt(s, 1)); break;
            case "rclick": Klik(1, Punkt(s, 1)); break;
            case "drag":
                Vector3 a = Punkt(s, 1), b = Punkt(s, 3);
                Input.mousePosition = a; Input.Wcisnij(0); Silnik.Krok();
                for (int i = 1; i <= 5; i++) { Input.mousePosition = Vector3.Lerp(a, b, i / 5f); Silnik.Krok(); }
                Input.Pusc(0); Silnik.Krok(); Silnik.Krok();
                break;
            case "wait": Silnik.Czekaj(float.Parse(s[1])); break;
            case "show": return Pokaz();
            case "quit": Silnik.Zakonczono = true; break;
            default: return "Unknown command: " + s[0] + "\n";
        }
        return Zmiany();
    }

    static void Klik(int przycisk, Vector3 p)
    {
        Input.mousePosition = p;
        Input.Wcisnij(przycisk);
        Silnik.Krok();
        Input.Pusc(przycisk);
        Silnik.Krok();
    }

    // An arrow key held for SECONDS: the Horizontal or Vertical axis at -1 or 1.
    static void Trzymaj(string strzalka, float sekundy)
    {
        int i = Array.IndexOf(new[] { "Left", "Right", "Down", "Up" }, strzalka);
        if (i < 0) throw new ArgumentException("No arrow key " + strzalka);
        string os = i < 2 ? "Horizontal" : "Vertical";
        Input.Os(os, i % 2 * 2 - 1);
        Silnik.Czekaj(sekundy);
        Input.Os(os, 0);
    }

    // X Y as a world point, or the name of an object (a shown button of that name first): its position,
    // or its collider's centre, for a camera's UI the screen point that meets it.
    static Vector3 Punkt(string[] s, int i)
    {
        if (s.Length > i + 1 && float.TryParse(s[i], out float x) && float.TryParse(s[i + 1], out float y)) return new Vector3(x, y, 0);
        GameObject g = UnityEngine.Object.FindObjectsOfType<BoxCollider>().FirstOrDefault(k => k.name == s[i] && k.gameObject.layer == Warstwy.UI)?.gameObject ?? Znajdz(s[i]);
        if (!g) throw new ArgumentException("No object named " + s[i]);
        Vector3 w = g.GetComponent<BoxCollider>() is BoxCollider k ? g.transform.TransformPoint(k.center) : g.transform.position;
        Transform c = g.layer == Warstwy.UI ? g.GetComponentInParent<Camera>()?.transform : null;
        return c ? c.position + c.InverseTransformPoint(w) : w;
    }

    /// <summary>An object of the scene by name, active first, then inactive ones too; "A/B" is the A that holds a B.</summary>
    public static GameObject Znajdz(string nazwa)
    {
        string[] s = nazwa.Split('/');
        if (s.Length == 2) return Korzenie().SelectMany(Drzewo).FirstOrDefault(t => t.name == s[0] && t.Find(s[1]))?.gameObject;
        return GameObject.Find(nazwa) ?? Korzenie().SelectMany(Drzewo).FirstOrDefault(t => t.name == nazwa)?.gameObject;
    }

    static IEnumerable<Transform> Korzenie() =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root).Distinct();
    static IEnumerable<Transform> Drzewo(Transform t) =>
        new[] { t }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Drzewo(t.GetChild(i))));

    // What a button of the scene does: METHOD on the scene's script, with ARG as the button passes it.
    static void Wywolaj(string metoda, string arg)
    {
        GameObject kamera = GameObject.FindGameObjectWithTag("MainCamera");
        foreach (MonoBehaviour mb in kamera.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = mb.GetType().GetMethods().FirstOrDefault(x => x.Name == metoda && x.GetParameters().Length == (arg == null ? 0 : 1))
                ?? mb.GetType().GetMethods().FirstOrDefault(x => x.Name == metoda);
            if (m == null) continue;
            object[] args = m.GetParameters().Select(p => Argument(p.ParameterType, arg)).ToArray();
            Silnik.Wywolaj(mb, m, args);
            return;
        }
        wyjscie.AppendLine("No method " + metoda + " on the scene's scripts");
    }

    static object Argument(Type t, string arg)
    {
        if (t == typeof(string)) return arg;
        if (t == typeof(int)) return int.Parse(arg);
        if (t == typeof(float)) return float.Parse(arg);
        if (t == typeof(bool)) return bool.Parse(arg);
        // A button is pressed only where the player sees it and it takes clicks.
        GameObject g = Znajdz(arg) ?? throw new ArgumentException("No object named " + arg);
        if (g.GetComponent<Graphic>() is Graphic b && (!b.raycastTarget || !g.activeInHierarchy)) throw new ArgumentException(arg + " can't be pressed");
        if (t == typeof(GameObject)) return g;
        if (t == typeof(Transform)) return g.transform;
        return g.GetComponent(t);
    }

    // A text of the scene that now reads otherwise is printed as it changes.
    static void Tekst(Text t)
    {
        if (t.text == "" || (teksty.TryGetValue(t, out string stary) && stary == t.text)) return;
        teksty[t] = t.text;
        wyjscie.AppendLine("[" + t.name + "] " + t.text.Replace("\n", " | "));
    }

    // Printed log lines and texts since the last command.
    static string Zmiany()
    {
        string w = wyjscie.ToString();
        wyjscie.Clear();
        return w;
    }

    /// <summary>What the screen shows: the scene, open windows, texts, and in play resources and units.</summary>
    public static string Pokaz()
    {
        var s = new StringBuilder(Zmiany());
        s.AppendLine("scene " + SceneManager.GetActiveScene().buildIndex + ", time " + Time.time.ToString("0.00") + ", timeScale " + Time.timeScale);
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas) s.AppendLine("windows: " + string.Join(", ", Enumerable.Range(0, canvas.transform.childCount).Select(canvas.transform.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name)));
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
            s.AppendLine("  [" + t.name + "] " + t.text.Replace("\n", " | ") + (t.color.a < 1 ? " (alpha " + t.color.a + ")" : ""));
        foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.color.a < 1 && i.transform.parent && i.transform.parent.name == "WyborMisja"))
            s.AppendLine("  locked: " + i.name + (i.raycastTarget ? "" : " (not clickable)"));
        Scena1.Pokaz(s);
        ScenaEdytor.Pokaz(s);
        return s.ToString();
    }
}

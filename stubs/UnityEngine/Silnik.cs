// A plain stand-in for the Unity engine: the frame loop, the life cycle of scripts, coroutines, timed
// destruction and scene loading. Silnik is the small entry the console host uses to build scenes, run
// frames and feed input; the game's scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float czas; public WaitForSeconds(float s) { czas = s; } }
    public class WaitForFixedUpdate : YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour wlasciciel;
        internal string nazwa;
        internal readonly Stack<IEnumerator> stos = new Stack<IEnumerator>();
        internal object czekanie;
        internal float doCzasu;
        internal int klatka;
        internal bool koniec;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator e) => Silnik.StartKorutyna(this, e, null);
        public Coroutine StartCoroutine(string nazwa, object arg = null)
        {
            MethodInfo m = Wiadomosci.Znajdz(GetType(), nazwa, arg, arg != null);
            if (m == null) { Debug.LogError("Coroutine '" + nazwa + "' couldn't be started!"); return null; }
            return Silnik.Wywolaj(this, m, Wiadomosci.Argumenty(m, arg));
        }
        public void StopCoroutine(string nazwa) { foreach (Coroutine c in Silnik.korutyny.Where(c => c.wlasciciel == this && c.nazwa == nazwa)) c.koniec = true; }

        public void Invoke(string nazwa, float czas) => Silnik.StartKorutyna(this, Wywolanie(nazwa, czas), "#Invoke " + nazwa);
        IEnumerator Wywolanie(string nazwa, float czas)
        {
            yield return new WaitForSeconds(czas);
            MethodInfo m = Wiadomosci.Znajdz(GetType(), nazwa, null, false);
            if (m == null) Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + nazwa + " couldn't be called.");
            else Silnik.Wywolaj(this, m, Array.Empty<object>());
        }
    }

    public static class Silnik
    {
        public const float KrokCzasu = 0.02f;
        internal static bool budowanieZasobow;
        internal static readonly List<GameObject> obiekty = new List<GameObject>();
        internal static readonly List<Coroutine> korutyny = new List<Coroutine>();
        // Awake scripts in the order they woke: the frame's messages go to these, not to every object.
        static readonly List<MonoBehaviour> skrypty = new List<MonoBehaviour>();
        static readonly List<Component> doStartu = new List<Component>();
        static readonly List<Object> doZniszczenia = new List<Object>();
        static readonly List<(Object o, float czas)> zniszczeniaCzas = new List<(Object, float)>();
        static float czasStaly;
        static int? scenaDoWczytania;

        /// <summary>Everything a script threw; a test fails its job when this is not empty.</summary>
        public static readonly List<Exception> Wyjatki = new List<Exception>();
        /// <summary>Where the engine prints logs, errors and what Application does.</summary>
        public static Action<string> Wypisz = Console.WriteLine;
        /// <summary>Told each time a scene's UI text is set, so the host can print what the screen shows as it changes.</summary>
        public static Action<UI.Text> ZmianaTekstu;
        /// <summary>The host's scenes by build index: each builds the objects its scene holds.</summary>
        public static Action[] Sceny = Array.Empty<Action>();
        public static bool Zakonczono;
        public static int Klatka;

        /// <summary>Builds prefabs and assets: objects made inside are outside the scene and run nothing.</summary>
        public static T Zasob<T>(Func<T> budowa)
        {
            bool przed = budowanieZasobow;
            budowanieZasobow = true;
            try { return budowa(); } finally { budowanieZasobow = przed; }
        }

        /// <summary>Forgets everything: the state a new start of the program has (PlayerPrefs stay on disk).</summary>
        public static void Reset()
        {
            obiekty.Clear(); skrypty.Clear(); korutyny.Clear(); Fizyka.kolidery.Clear(); doStartu.Clear(); doZniszczenia.Clear(); zniszczeniaCzas.Clear();
            Wyjatki.Clear(); Resources.zasoby.Clear(); Random.InitState(1);
            Time.time = 0; Time.timeScale = 1; czasStaly = 0; Klatka = 0;
            scenaDoWczytania = null; Zakonczono = false; Input.Wyczysc(); PlayerPrefs.Wczytaj();
        }

        public static void WczytajScene(int i)
        {
            SceneManager.aktualna = i;
            Sceny[i]();
        }

        // By index, so objects made while a caller walks the list are met too.
        internal static IEnumerable<GameObject> Aktywne()
        {
            for (int i = 0; i < obiekty.Count; i++)
                if (obiekty[i].Zyje && obiekty[i].activeInHierarchy) yield return obiekty[i];
        }

        internal static void Blad(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Wyjatki.Add(e);
            Wypisz(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>Calls a script's method as Unity does a message: a thrown exception is printed and kept, a returned IEnumerator runs as a coroutine.</summary>
        public static Coroutine Wywolaj(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            object wynik;
            try { wynik = m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Blad(e.InnerException); return null; }
            return wynik is IEnumerator ie ? StartKorutyna(mb, ie, m.Name) : null;
        }

        static void Zdarzenie(Component k, string nazwa)
        {
            if (!(k is MonoBehaviour mb)) return;
            MethodInfo m = Wiadomosci.Znajdz(k.GetType(), nazwa, null, false);
            if (m != null && m.GetParameters().Length == 0) Wywolaj(mb, m, Array.Empty<object>());
        }

        internal static void Obudz(Component k)
        {
            if (!k.obudzony) { k.obudzony = true; if (k is MonoBehaviour m) skrypty.Add(m); Zdarzenie(k, "Awake"); }
            if (k.Zyje && (!(k is Behaviour b) || b.enabled) && k.gameObject.activeInHierarchy && !k.wlaczonyStan)
            {
                k.wlaczonyStan = true;
                if (k is Collider kol) Fizyka.kolidery.Add(kol);
                Zdarzenie(k, "OnEnable");
                if (k is MonoBehaviour && !k.wystartowany && !doStartu.Contains(k)) doStartu.Add(k);
            }
        }

        static void Wylacz(Component k)
        {
            if (!k.wlaczonyStan) return;
            k.wlaczonyStan = false;
            if (k is Collider kol) Fizyka.kolidery.Remove(kol);
            Zdarzenie(k, "OnDisable");
        }

        internal static void ZmianaAktywnosci(GameObject g, bool aktywny)
        {
            foreach (Transform t in g.transform.Drzewo().ToList())
            {
                if (t.gameObject != g && !t.gameObject.aktywny) continue;
                foreach (Component k in t.gameObject.skladniki.ToList())
                {
                    if (aktywny && t.gameObject.activeInHierarchy) Obudz(k);
                    else if (!aktywny) { Wylacz(k); if (k is MonoBehaviour mb) Zatrzymaj(mb); }
                }
            }
        }

        internal static void ZmianaWlaczenia(Behaviour b, bool wlaczony)
        {
            if (wlaczony) Obudz(b); else Wylacz(b);
        }

        static void Zatrzymaj(MonoBehaviour mb) { foreach (Coroutine c in korutyny.Where(c => c.wlasciciel == mb)) c.koniec = true; }

        // Coroutines
        internal static Coroutine StartKorutyna(MonoBehaviour mb, IEnumerator e, string nazwa)
        {
            Coroutine c = new Coroutine { wlasciciel = mb, nazwa = nazwa };
            if (!mb.Zyje || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                c.koniec = true;
                return c;
            }
            c.stos.Push(e);
            korutyny.Add(c);
            KrokKorutyny(c);
            return c;
        }

        static void KrokKorutyny(Coroutine c)
        {
            while (!c.koniec)
            {
                if (!c.wlasciciel.Zyje) { c.koniec = true; return; }
                IEnumerator e = c.stos.Peek();
                bool dalej;
                try { dalej = e.MoveNext(); }
                catch (Exception ex) { Blad(ex); c.koniec = true; return; }
                if (!dalej)
                {
                    c.stos.Pop();
                    if (c.stos.Count == 0) { c.koniec = true; return; }
                    continue;
                }
                object w = e.Current;
                if (w is IEnumerator zagn) { c.stos.Push(zagn); continue; }
                c.czekanie = w;
                c.klatka = Klatka;
                if (w is WaitForSeconds ws) c.doCzasu = Time.time + ws.czas;
                return;
            }
        }

        static void Korutyny(Func<Coroutine, bool> gotowa)
        {
            foreach (Coroutine c in korutyny.ToList())
                if (!c.koniec && gotowa(c)) KrokKorutyny(c);
            korutyny.RemoveAll(c => c.koniec);
        }

        static bool PoKlatce(Coroutine c)
        {
            switch (c.czekanie)
            {
                case WaitForSeconds _: return Time.time >= c.doCzasu;
                case WaitForFixedUpdate _: case WaitForEndOfFrame _: return false;
                case Coroutine inna: return inna.koniec;
                default: return c.klatka < Klatka;
            }
        }

        // Destruction
        internal static void DoZniszczenia(Object o) { if (!doZniszczenia.Contains(o)) doZniszczenia.Add(o); }
        internal static void ZniszczPo(Object o, float t) => zniszczeniaCzas.Add((o, Time.time + t));

        internal static void Zniszcz(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                foreach (Transform t in g.transform.Drzewo().Reverse().ToList())
                {
                    // As in Unity, every component of the object is disabled before any is destroyed, and
                    // all can still be got in OnDisable and OnDestroy.
                    List<Component> skladniki = t.gameObject.skladniki.Where(k => !k.zniszczony).ToList();
                    skladniki.ForEach(Wylacz);
                    foreach (Component k in skladniki) if (k.obudzony) Zdarzenie(k, "OnDestroy");
                    foreach (Component k in skladniki) { k.zniszczony = true; if (k is MonoBehaviour mb) Zatrzymaj(mb); }
                    t.gameObject.zniszczony = true;
                }
                g.transform.rodzic?.dzieci.Remove(g.transform);
            }
            else if (o is Component k && !(k is Transform))
            {
                ZniszczSkladnik(k);
                k.gameObject.skladniki.Remove(k);
            }
            else o.zniszczony = true;
        }

        static void ZniszczSkladnik(Component k)
        {
            if (k.zniszczony) return;
            Wylacz(k);
            if (k.obudzony) Zdarzenie(k, "OnDestroy");
            k.zniszczony = true;
            if (k is MonoBehaviour mb) Zatrzymaj(mb);
        }

        internal static void Wczytaj(int i) => scenaDoWczytania = i;

        static void Wywolaj(string nazwa)
        {
            foreach (MonoBehaviour mb in skrypty.ToList())
                if (mb.enabled && mb.Zyje && mb.wystartowany && mb.gameObject.activeInHierarchy) Zdarzenie(mb, nazwa);
        }

        static void Starty()
        {
            while (doStartu.Count > 0)
            {
                Component k = doStartu[0];
                doStartu.RemoveAt(0);
                // A script disabled since it was made starts once it is enabled again (Obudz queues it).
                if (!k.Zyje || k.wystartowany || k is Behaviour b && !b.isActiveAndEnabled) continue;
                k.wystartowany = true;
                Zdarzenie(k, "Start");
            }
        }

        /// <summary>One frame: fixed steps for the game time that passed, Update, coroutines, destruction, scene loads.</summary>
        public static void Krok()
        {
            Klatka++;
            Time.deltaTime = KrokCzasu * Time.timeScale;
            Time.time += Time.deltaTime;
            Starty();
            while (czasStaly + KrokCzasu <= Time.time + 1e-5f)
            {
                czasStaly += KrokCzasu;
                float dt = Time.deltaTime;
                Time.deltaTime = KrokCzasu;
                Wywolaj("FixedUpdate");
                Fizyka.Styki();
                Fizyka.Zdarzenia();
                Korutyny(c => c.czekanie is WaitForFixedUpdate && c.klatka <= Klatka);
                Time.deltaTime = dt;
                Starty();
            }
            Wywolaj("Update");
            Korutyny(PoKlatce);
            Wywolaj("LateUpdate");
            // Objects go after the frame's update, before its WaitForEndOfFrame coroutines run; what
            // those destroy goes after them.
            Zniszczenia();
            Korutyny(c => c.czekanie is WaitForEndOfFrame);
            Zniszczenia();
            obiekty.RemoveAll(x => x.zniszczony);
            skrypty.RemoveAll(m => m.zniszczony);
            Input.PoKlatce();
            if (scenaDoWczytania is int s)
            {
                scenaDoWczytania = null;
                foreach (GameObject g in obiekty.Where(g => g.transform.parent == null && !g.trwaly).ToList()) Zniszcz(g);
                obiekty.RemoveAll(x => x.zniszczony);
                korutyny.RemoveAll(c => c.koniec);
                WczytajScene(s);
            }
        }

        static void Zniszczenia()
        {
            foreach (var z in zniszczeniaCzas.Where(z => Time.time >= z.czas).ToList()) { zniszczeniaCzas.Remove(z); DoZniszczenia(z.o); }
            while (doZniszczenia.Count > 0)
            {
                Object o = doZniszczenia[0];
                doZniszczenia.RemoveAt(0);
                Zniszcz(o);
            }
        }

        /// <summary>Runs frames until SECONDS of real time passed (game time runs at Time.timeScale).</summary>
        public static void Czekaj(float sekundy)
        {
            int n = (int)Math.Round(sekundy / KrokCzasu);
            for (int i = 0; i < n && !Zakonczono; i++) Krok();
        }
    }
}

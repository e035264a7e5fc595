using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine and the game keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the host as a user does, in a fresh folder with its own PlayerPrefs, and drives it with typed commands.</summary>
public abstract class Gra : IDisposable
{
    protected readonly string folder = Directory.CreateTempSubdirectory("gra").FullName;
    protected string wyjscie = "";

    protected Gra()
    {
        Environment.SetEnvironmentVariable("PREFS", Path.Combine(folder, "prefs.txt"));
        Environment.SetEnvironmentVariable("SIEC", "0");
        Directory.SetCurrentDirectory(folder);
    }

    /// <summary>A new start of the program at scene START (PlayerPrefs stay).</summary>
    protected string Start(int start = 0) => wyjscie = Host.Uruchom(start);

    /// <summary>A new start at the menu with the saved progress at mission N or past it, then mission N from its chapter's list.</summary>
    protected string Misja(int n)
    {
        Start();
        if (PlayerPrefs.GetInt("Misja") < n) { PlayerPrefs.SetInt("Misja", n); Start(); }
        return Wpisz("call UstawianieOkna " + (n < 14 ? "0014" : "1428"), "call Gra " + n);
    }

    /// <summary>A new start at the menu, then survival with HERO from the Survival window (offline, it reads the record on disk).</summary>
    protected string Survival(string bohater)
    {
        Start();
        File.WriteAllText("Wynik.txt", "00:00:00");
        return Wpisz("call NoweOkno Survival", "call Gra Survival/" + bohater);
    }

    protected string Wpisz(params string[] komendy)
    {
        foreach (string k in komendy) wyjscie += Host.Wykonaj(k);
        return wyjscie;
    }

    protected static T Skrypt<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    protected static Panel Panel => Skrypt<Panel>();
    protected static Transform Wlasny(string nazwa) => Panel.wlasneJednostki.FirstOrDefault(t => t && t.name == nazwa);

    /// <summary>A job's normal path throws nothing.</summary>
    protected static void BezBledow() => Assert.Empty(Silnik.Wyjatki);

    public void Dispose() => Directory.SetCurrentDirectory(Path.GetTempPath());
}

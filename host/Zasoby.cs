using System;
using UnityEngine;

/// <summary>
/// The project's assets: prefabs as blank placeholders with the components and values the scripts
/// read, and what its Resources folders hold.
/// </summary>
public static partial class Zasoby
{
    /// <summary>A prefab: an object outside the scene that Instantiate copies.</summary>
    public static GameObject Prefab(string nazwa, params Type[] typy) => Silnik.Zasob(() => new GameObject(nazwa, typy));

    public static void Rejestruj()
    {
        // Terrain: ordinary ground, paved ground (refused for building) and corrupted ground.
        foreach (string pole in new[] { "Z", "Kafelki", "SplugawionaZiemia" })
            Resources.Dodaj("Pola/" + pole, new GameObject(pole));
        Resources.Dodaj("Otoczenie/Drzewo", Drzewo());
        Resources.Dodaj("Otoczenie/Kopalnia", Kopalnia());
        Resources.Dodaj("Otoczenie/Woda", new GameObject("Woda", typeof(BoxCollider)) { layer = Warstwy.Przeszkody });
        RejestrujGre();
    }

    public static GameObject Drzewo()
    {
        var g = new GameObject("Drzewo", typeof(BoxCollider), typeof(Surowiec)) { tag = "Drzewo", layer = Warstwy.Przeszkody };
        g.GetComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 4);
        g.GetComponent<Surowiec>().surowiec = 200;
        return g;
    }

    public static GameObject Kopalnia()
    {
        // The collider stands on a child named "kopalnia", the name Siatka lets buildings stand by.
        var g = new GameObject("Kopalnia", typeof(Surowiec)) { tag = "Kopalnia" };
        g.GetComponent<Surowiec>().surowiec = 5000;
        var k = new GameObject("kopalnia", typeof(BoxCollider)) { layer = Warstwy.Przeszkody };
        k.transform.SetParent(g.transform, false);
        k.GetComponent<BoxCollider>().size = new Vector3(2.8f, 2.8f, 4);
        return g;
    }
}

/// <summary>The layers of the scenes: UI on 5, units on 9 (as Efekt checks), and one each for buildings, obstacles and terrain.</summary>
public static class Warstwy
{
    public const int UI = 5, Jednostki = 9, Budynki = 10, Przeszkody = 12, Teren = 13;
}

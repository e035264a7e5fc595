using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The map editor scene: the camera with EdytorMap and its lists of the Resources' terrain, decoration
/// and unit prefabs (so a saved map loads back), the map edges Cube and Cube (1), and the side label.
/// </summary>
public static class ScenaEdytor
{
    public static void Buduj()
    {
        // The editor is entered only at a start of the program, where its static lists are empty.
        EdytorMap.mapa.Clear(); EdytorMap.obiekty.Clear(); EdytorMap.jednostkiGotowe.Clear(); EdytorMap.woda.Clear();
        // Only the editor loads Resources Jednostki/ (the game makes units from Panel.jednostki); here
        // they are models to place, without the game's scripts that need its Panel. Piechur stands in
        // while no unit is registered.
        foreach (string n in Resources.LoadAll<GameObject>("Jednostki").Select(j => j.name).DefaultIfEmpty("Piechur").ToList())
            Resources.Dodaj("Jednostki/" + n, Zasoby.Prefab(n));

        var kamera = Obiekt.Nowy("Main Camera", null, typeof(Camera));
        kamera.tag = "MainCamera";
        kamera.transform.position = new Vector3(16, 16, -10);
        Obiekt.Nowy("Cube", null).transform.position = new Vector3(0, 16, 0);
        Obiekt.Nowy("Cube (1)", null).transform.position = new Vector3(16, 0, 0);
        Transform canvas = Obiekt.Ui("Canvas", null).transform;

        var edytor = kamera.AddComponent<EdytorMap>();
        edytor.rozmiarMapy = new Vector2(32, 32);
        edytor.nazwaMapy = Host.Ustawienie("MAPA", "Mapa");
        edytor.teren = Resources.LoadAll<GameObject>("Pola");
        edytor.zdobienia = Resources.LoadAll<GameObject>("Otoczenie");
        edytor.jednostki = Resources.LoadAll<GameObject>("Jednostki");
        edytor.etykietaTekst = Obiekt.Tekst("Etykieta", canvas, "Wlasne");
    }

    /// <summary>What the editor shows: the map's size and what is placed, with side and angle.</summary>
    public static void Pokaz(StringBuilder s)
    {
        EdytorMap e = Object.FindObjectOfType<EdytorMap>();
        if (!e) return;
        Camera k = Camera.main;
        s.AppendLine("map " + e.rozmiarMapy.x + "x" + e.rozmiarMapy.y + ", brush size " + e.rozmiarPola + ", angle " + e.obrot + ", camera (" + k.transform.position.x + "," + k.transform.position.y + ") size " + k.orthographicSize);
        foreach (var (nazwa, lista) in new[] { ("terrain", EdytorMap.mapa), ("decorations", EdytorMap.obiekty), ("units", EdytorMap.jednostkiGotowe) })
            s.AppendLine(nazwa + ": " + string.Join(", ", lista.Select(t => t.name + (nazwa == "units" ? " " + t.tag : "") + " (" + t.position.x + ", " + t.position.y + ")" + (t.eulerAngles.z != 0 ? " " + Mathf.Round(t.eulerAngles.z) + "°" : ""))));
    }
}

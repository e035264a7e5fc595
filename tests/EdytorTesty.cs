/*
 * Drives the map editor with typed key and click commands, then checks the editor's three static
 * lists, the saved text file and a reload of that file. Rysuj builds one fixed scene and saves it
 * with F. Mapa flattens the three lists through Opis into strings, so a test can compare the state
 * before and after a restart of Host.Edytor. The tests rely on the current directory being Gra's
 * fresh folder, because Mapa.txt is written and read there and outlives each Start.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EdytorTesty : Gra
{
    // What the editor holds: terrain, decorations and units, each as "name side x,y angle".
    static string[] Mapa() => new[] { EdytorMap.mapa, EdytorMap.obiekty, EdytorMap.jednostkiGotowe }
        .Select(l => string.Join("; ", l.Select(Opis))).ToArray();
    /// <summary>
    /// The angle is rounded to a whole degree, so a turned object reads as 270 and not a near
    /// value. Positions print as they are, so stamped cells must sit on whole coordinates for the
    /// expected strings to match.
    /// </summary>
    static string Opis(Transform t) => t.name + " " + t.tag + " " + t.position.x + "," + t.position.y + " " + Mathf.Round(t.eulerAngles.z);

    // A brush of size 1 of ground, one cell deleted; a turned tree, a mine and water; two units of two sides.
    string Rysuj()
    {
        Start(Host.Edytor);
        // Alpha3 and a click stamp a plus of five cells centred on 5,5. After Alpha2, a right
        // click at 6,5 removes that cell, which leaves the four Z cells the test expects.
        Wpisz("key Alpha3", "click 5 5", "key Alpha2", "rclick 6 5");
        // R, Keypad4 and a click place the tree at 5,5 turned to 270. Each E steps to the next
        // object, giving the mine at 12,12 and then water at 10,10.
        Wpisz("key R", "key Keypad4", "click 5 5", "key E", "click 12 12", "key E", "click 10 10");
        // The second R moves on to units. H switches the side: the first unit is Wrogie at 5,5.
        // After two more H presses it is Wlasne, and Keypad5 turns it to 90 before the click at
        // 6,6.
        Wpisz("key R", "key H", "click 5 5", "key H", "key H", "key Keypad5", "click 6 6");
        // Returns the whole output since Start, not just F's, so the save message can come from
        // any step.
        return Wpisz("key F");
    }

    [Fact]
    public void J19_StampDeleteSaveAndTheRestartLoadsTheSameMap()
    {
        Assert.Contains("Zapisano!", Rysuj());
        // The unit name comes from the editor's own first unit, so the expected strings don't
        // depend on what that list holds.
        string j = Skrypt<EdytorMap>().jednostki[0].name;
        string[] mapa = Mapa();
        Assert.Equal(new[] {
            "Z Untagged 4,5 0; Z Untagged 5,4 0; Z Untagged 5,5 0; Z Untagged 5,6 0",
            "Drzewo Drzewo 5,5 270; Kopalnia Kopalnia 12,12 0; Woda Untagged 10,10 0",
            j + " Wrogie 5,5 0; " + j + " Wlasne 6,6 90" }, mapa);
        Assert.Equal("Wlasne", GameObject.Find("Etykieta").GetComponent<Text>().text);
        Assert.Contains("camera (16,21) size 4", Wpisz("hold Up 0.1", "scroll 2", "show"));
        Assert.Contains("camera (16,21) size 6", Wpisz("scroll -4", "show"));
        // The file opens with the map size, then the terrain count 4 and the first Z cell. Its
        // last line is the last unit, with fields split by semicolons.
        string[] plik = File.ReadAllLines("Mapa.txt");
        Assert.Equal(new[] { "32;32", "4", "Z;4;5" }, plik.Take(3));
        Assert.Equal(j + ";Wlasne;6;6;90", plik.Last());

        Start(Host.Edytor);
        Assert.Equal(mapa, Mapa());
        // Every entry must still be a live Unity object after the reload.
        Assert.All(EdytorMap.mapa.Concat(EdytorMap.obiekty).Concat(EdytorMap.jednostkiGotowe), t => Assert.True(t));
        BezBledow();
    }

    [Fact]
    public void Walidacja_EdgesInclusiveTakenCellsAndWaterRefused()
    {
        Start(Host.Edytor);
        var e = Skrypt<EdytorMap>();
        // Bounds are inclusive: 0 and 32 pass on either axis, while -1 and 33 fail.
        foreach (var (x, y, dobrze) in new[] { (0, 0, true), (32, 32, true), (0, 32, true), (-1, 5, false), (33, 5, false), (5, -1, false), (5, 33, false) })
            Assert.Equal(dobrze, e.Walidacja(new Vector2(x, y)));
        // A brush of size 1 at a corner stamps only its three cells inside the map.
        Wpisz("key Alpha3", "click 32 32", "key Alpha2");
        Assert.Equal("Z Untagged 31,32 0; Z Untagged 32,31 0; Z Untagged 32,32 0", Mapa()[0]);
        // Three corner cells plus 4,4 make four, so clicking 4,4 a second time added no duplicate.
        Wpisz("click 4 4", "click 4 4");
        Assert.Equal(4, EdytorMap.mapa.Count);
        // A cell that already holds ground is refused in terrain mode. Once R moves on to objects,
        // the same cell is valid again.
        Assert.False(e.Walidacja(new Vector2(4, 4)));
        Wpisz("key R");
        Assert.True(e.Walidacja(new Vector2(4, 4)));
        // E, E selects water and places it at 6,6. Q, Q steps back to the tree, whose click at 6,6
        // is refused because water holds that cell, so the tree lands only at 4,4.
        Wpisz("key E", "key E", "click 6 6", "key Q", "key Q", "click 6 6", "click 4 4");
        Assert.False(e.Walidacja(new Vector2(6, 6)));
        Assert.Equal("Woda Untagged 6,6 0; Drzewo Drzewo 4,4 0", Mapa()[1]);

        // Water stays refused after the map is saved and loaded back, for units too.
        Wpisz("key F");
        Start(Host.Edytor);
        // Two R presses reach unit mode after the reload. There the water at 6,6 still refuses the
        // cell, but the tree at 4,4 does not.
        Wpisz("key R", "key R");
        e = Skrypt<EdytorMap>();
        Assert.False(e.Walidacja(new Vector2(6, 6)));
        Assert.True(e.Walidacja(new Vector2(4, 4)));
        BezBledow();
    }

    /// <summary>A mission whose new units are only recorded, so Poczatek reads a map without the game scene.</summary>
    class MisjaZapis : Misja
    {
        /// <summary>
        /// Every Transform made through Nowa, in order of creation, for comparison with the
        /// editor's unit list.
        /// </summary>
        public readonly List<Transform> nowe = new List<Transform>();
        public override Transform Nowa(string nazwa, string etykieta, Vector2 pozycja)
        {
            // The side becomes the tag, which Opis prints second. No rotation is set here, so the
            // 90 in the expected string comes from Poczatek turning the returned Transform.
            Transform t = new GameObject(nazwa) { tag = etykieta }.transform;
            t.position = pozycja;
            nowe.Add(t);
            return t;
        }
    }

    [Fact]
    public void ASavedMapsUnitsAreReadByMisjaPoczatek()
    {
        Rysuj();
        // All these components share one GameObject, so each can be fetched from it with
        // GetComponent, as the lines below do.
        GameObject g = Silnik.Zasob(() => new GameObject("Kamera", typeof(Panel), typeof(Gracz), typeof(Inicjalizator), typeof(MisjaZapis)));
        var panel = g.GetComponent<Panel>();
        panel.surowceTekst = new[] { g.AddComponent<Text>(), g.AddComponent<Text>() };
        g.GetComponent<Inicjalizator>().podloze = g.transform;
        var misja = g.GetComponent<MisjaZapis>();
        // The mission reads the file the editor just saved.
        misja.misja = new TextAsset(File.ReadAllText("Mapa.txt"));
        misja.Poczatek(panel, 0);
        Assert.Equal(Mapa()[2], string.Join("; ", misja.nowe.Select(Opis)));
        // The size comes from the file's first line, 32;32.
        Assert.Equal(new Vector2(32, 32), misja.rozmiarMapy);
        BezBledow();
    }
}

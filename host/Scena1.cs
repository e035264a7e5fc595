/*
 * Builds the game scene and hands its objects to the camera's scripts through their fields. The UI
 * hangs under the camera, and each world-space layer keeps an inactive template as its first child
 * for the scripts to copy. Buttons are Image objects with a BoxCollider, which is what Host's
 * click and call commands aim at and check. During play, Pokaz reads Panel and Gracz back to print
 * resources, units per side, the selection and building placement.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 1, the game: the camera with Panel, Gracz, Siatka, Rozwoj and Inicjalizator and, under its
/// "Interfejs", the UI their fields and Find calls name; the world-space bars, markers and floating
/// texts; the floor on the terrain layer; the light. Inicjalizator starts the mission.
/// </summary>
public static class Scena1
{
    /// <summary>
    /// Kept from the last Buduj so Pokaz can read the game; a destroyed panel, or one with no
    /// mission, makes Pokaz print nothing.
    /// </summary>
    static Panel panel;

    public static void Buduj()
    {
        var kamera = Obiekt.Nowy("Main Camera", null, typeof(Camera));
        kamera.tag = "MainCamera";
        kamera.transform.position = new Vector3(10, 4, -6);
        Transform ui = Obiekt.Ui("Interfejs", kamera.transform).transform;
        // The UI sits one unit in front of the camera, and Host.Punkt converts a UI point through
        // the camera the UI hangs under.
        ui.localPosition = new Vector3(0, 0, 1);

        // Glowna's children 0..3 in the order GlownaObiektKrycie reads them.
        Transform glowna = Obiekt.Ui("Glowna", ui).transform;
        Transform surowce = Obiekt.Ui("Surowce", glowna).transform;
        // The texts in this order fill panel.surowceTekst, so index 0 is gold, 1 wood and 2 food.
        Text[] surowceTekst = new[] { "Zloto", "Drewno", "Zywnosc" }.Select(n => Obiekt.Tekst(n, surowce, "")).ToArray();
        Przycisk("Budowa", glowna, 9, -5);
        Transform bohater = Przycisk("Bohater", glowna, -3, -5, false).transform;
        foreach (string pasek in new[] { "Zdrowie", "Mana" }) Obiekt.Tekst(pasek, Obiekt.Ui("Pasek" + pasek, bohater, typeof(Image)).transform, "");
        Transform czary = Obiekt.Ui("Czary", bohater, false).transform;
        // Four spell buttons sit at x 2, 3.5, 5 and 6.5, each with a disabled Czas text.
        for (int i = 0; i < 4; i++) Obiekt.Tekst("Czas", Przycisk("Czar" + i, czary, 2 + 1.5f * i, 0).transform, "").enabled = false;
        GameObject mapa = Przycisk("Mapa", glowna, -10.2675f, -5.7825f, true, 1.925f, 1.925f);
        // The collider of the 1.925 square is shifted by half its size, 0.9625, so it spans up and
        // right from the object's position; a click by name lands on that centre.
        mapa.GetComponent<BoxCollider>().center = new Vector3(0.9625f, 0.9625f, 0);
        Obiekt.Ui("Znacznik", mapa.transform, false, typeof(Image));

        Text komunikat = Obiekt.Tekst("Komunikat", ui, "");
        Obiekt.Ui("Porazka", ui, false);
        GameObject ikonaBudowa = Obiekt.Ui("IkonaBudowa", ui, false, typeof(Image));

        Transform budowa = Obiekt.Ui("Budowanie", ui, false).transform;
        Transform pole = Przycisk("Pole", budowa, 0, 0, false, 4.5f, 2.3f).transform;
        Obiekt.Ui("Ikona", pole, typeof(Image));
        // The inactive Pole is the build-menu entry, 4.5 by 2.3, with an icon and gold and wood
        // prices; the production entry below adds food and an amount.
        Ceny(pole, "Zloto", "Drewno");

        Transform produkcja = Obiekt.Ui("Produkcja", ui, false).transform;
        pole = Przycisk("Pole", produkcja, 0, 0, false, 4.5f, 2.3f).transform;
        Obiekt.Ui("Ikona", pole, typeof(Image));
        Ceny(pole, "Zloto", "Drewno", "Zywnosc");
        Obiekt.Tekst("Ilosc", pole, "");
        Transform naprawa = Przycisk("Naprawa", produkcja, 9.5f, 0, true, 2, 2).transform;
        Obiekt.Ui("Ikona", naprawa, typeof(Image));
        Ceny(naprawa, "Zloto", "Drewno");

        GameObject rozmieszczenie = Obiekt.Ui("Rozmieszczenie", ui, false);
        Przycisk("StartBudowa", rozmieszczenie.transform, 6, -5);
        Przycisk("StopBudowa", rozmieszczenie.transform, 7.5f, -5);

        GameObject pauza = Obiekt.Ui("Pauza", ui, false);
        string[] opcje = { "Kontynuacja", "Restart", "Wyjscie", "UI", "Cien" };
        string[] napisy = { "Continue", "Restart", "Exit", "UI: On", "Shadow: Off" };
        // The five pause buttons stack at y 2, 1, 0, -1 and -2, each labelled by its Tekst child.
        for (int i = 0; i < opcje.Length; i++) Obiekt.Tekst("Tekst", Przycisk(opcje[i], pauza.transform, 0, 2 - i, true, 3, 0.8f).transform, napisy[i]);

        // World-space layers: health bars, selection markers, floating texts, the building cells.
        Transform paski = Szablon("Paski", "Pasek");
        // GetChild(0) is the Pasek template just made, so the fill is part of the template.
        Obiekt.Ui("Wypelnienie", paski.GetChild(0), typeof(Image));
        Transform wydobycie = Obiekt.Ui("Wydobycie", null).transform;
        Obiekt.Tekst("Tekst", wydobycie, "").gameObject.SetActive(false);

        var podloze = Obiekt.Nowy("podloze", null, typeof(BoxCollider));
        podloze.layer = Warstwy.Teren;
        // With a unit-sized box, the centre at z 0.5 places it between z 0 and 1, with its near
        // face at z 0. Its Teren layer is the one maskaTeren picks below.
        podloze.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0.5f);
        Obiekt.Nowy("Directional Light", null, typeof(Light)).GetComponent<Light>().shadows = LightShadows.None;

        panel = kamera.AddComponent<Panel>();
        panel.skala = 1;
        panel.jednostki = Zasoby.Jednostki;
        panel.jednostkiCena = Zasoby.Ceny.ToArray();
        panel.jednostkiCzas = Zasoby.Czasy.ToArray();
        panel.jednostkiMaterial = Zasoby.Materialy;
        panel.poleBudowaRasa = Zasoby.PolaBudowy;
        panel.interfejs = ui;
        panel.surowceTekst = surowceTekst;
        (panel.wybuch, panel.zwloki, panel.pien, panel.plomienie) = (Zasoby.Wybuch, Zasoby.Zwloki, Zasoby.Pien, Zasoby.Plomienie);
        panel.drzewoModel = new[] { Zasoby.Drzewko };
        panel.paskiObiekt = paski;
        panel.wydobycieObiekt = wydobycie;
        panel.ikonaBudowa = ikonaBudowa;
        panel.komunikat = komunikat;
        panel.miniMapa = mapa.transform;

        var gracz = kamera.AddComponent<Gracz>();
        // Each mask sets one bit per layer. The obstacle mask is Budynki plus Przeszkody,
        // maskaIgnorJednostkaBudynek keeps only Przeszkody, and maskaIgnorTeren is every layer
        // except Teren and UI.
        gracz.maskaJednostka = 1 << Warstwy.Jednostki;
        gracz.maskaBudynek = 1 << Warstwy.Budynki;
        gracz.maskaJednostkaBudynek = gracz.maskaJednostka | gracz.maskaBudynek;
        gracz.maskaPrzeszkody = 1 << Warstwy.Budynki | 1 << Warstwy.Przeszkody;
        gracz.maskaIgnorJednostka = gracz.maskaPrzeszkody;
        gracz.maskaIgnorJednostkaBudynek = 1 << Warstwy.Przeszkody;
        gracz.maskaTeren = 1 << Warstwy.Teren;
        gracz.maskaIgnorTeren = ~(1 << Warstwy.Teren | 1 << Warstwy.UI);
        gracz.maskaUI = 1 << Warstwy.UI;
        gracz.zaznaczanieObrazek = (RectTransform)Obiekt.Ui("Zaznaczanie", null, typeof(Image)).transform;
        gracz.budowaObiekt = budowa;
        gracz.budowaPolaObiekt = rozmieszczenie;
        gracz.glownaObiekt = glowna;
        gracz.budynekWymagania = Szablon("Wymagania", "Pole");
        gracz.produkcjaObiekt = produkcja;
        gracz.pauzaObiekt = pauza;
        gracz.oznaczenieObraz = Szablon("Oznaczenia", "Znacznik");

        // The loaded asset is cast to GameObject, so anything else at Pola/SplugawionaZiemia would
        // throw here.
        kamera.AddComponent<Siatka>().splugawionaZiemia = (GameObject)Resources.Load("Pola/SplugawionaZiemia");
        var rozwoj = kamera.AddComponent<Rozwoj>();
        // Each rozwojTab row splits at spaces into an icon name, two prices and a time, and the
        // three arrays stay parallel by row index.
        string[][] r = Zasoby.rozwojTab.Select(s => s.Split(' ')).ToArray();
        rozwoj.ikony = r.Select(k => new Sprite { name = k[0] }).ToArray();
        rozwoj.ceny = r.Select(k => new Vector2(int.Parse(k[1]), int.Parse(k[2]))).ToArray();
        rozwoj.czas = r.Select(k => int.Parse(k[3])).ToArray();

        var start = kamera.AddComponent<Inicjalizator>();
        start.misje = Zasoby.Misje;
        start.survival = Zasoby.Survival;
        start.scenaPrefab = Historia();
        start.podloze = podloze.transform;
        start.mapaId = -1;
    }

    /// <summary>
    /// A button is an Image with a BoxCollider of the given width and height and a depth of 0.5.
    /// Host.Argument refuses a Graphic that is inactive or not a raycast target.
    /// </summary>
    static GameObject Przycisk(string nazwa, Transform rodzic, float x, float y, bool aktywny = true, float w = 1, float h = 1)
    {
        var g = Obiekt.Ui(nazwa, rodzic, aktywny, typeof(Image), typeof(BoxCollider));
        g.transform.localPosition = new Vector3(x, y, 0);
        g.GetComponent<BoxCollider>().size = new Vector3(w, h, 0.5f);
        return g;
    }

    static void Ceny(Transform rodzic, params string[] nazwy)
    {
        Transform cena = Obiekt.Ui("Cena", rodzic).transform;
        foreach (string n in nazwy) Obiekt.Tekst(n, cena, "");
    }

    // A world-space layer whose first child is the inactive template the scripts copy.
    static Transform Szablon(string nazwa, string szablon)
    {
        Transform t = Obiekt.Ui(nazwa, null).transform;
        Obiekt.Ui(szablon, t, false, typeof(Image));
        return t;
    }

    // The cutscene: a camera whose child 0 is the UI camera and child 1 the Canvas with the speaker,
    // the line and the skip button.
    static GameObject Historia() => Silnik.Zasob(() =>
    {
        var scena = new GameObject("Historia");
        Transform kamera = Obiekt.Nowy("Kamera", scena.transform, typeof(Camera)).transform;
        Obiekt.Nowy("KameraUI", kamera, typeof(Camera));
        Transform canvas = Obiekt.Ui("Canvas", kamera).transform;
        // The Canvas sits one unit in front of the cutscene camera, as Interfejs does for the main
        // camera.
        canvas.localPosition = new Vector3(0, 0, 1);
        Obiekt.Tekst("Mowca", canvas, "");
        Obiekt.Tekst("Tekst", canvas, "");
        Obiekt.Ui("Pomin", canvas, typeof(Image), typeof(BoxCollider));
        return scena;
    });

    /// <summary>In play: resources, each side's units with health and position, the selection, the hero's mana.</summary>
    public static void Pokaz(StringBuilder s)
    {
        if (!panel || !panel.misja) return;
        Gracz gracz = panel.GetComponent<Gracz>();
        // Coordinates use the format 0.#, so 10 prints as 10 and 3.46 as 3.5. The banner note
        // shows while an object named Baner exists.
        s.AppendLine("camera (" + panel.transform.position.x.ToString("0.#") + "," + panel.transform.position.y.ToString("0.#") + ")" + (panel.miniMapaSkala ? ", minimap enlarged" : "") + (GameObject.Find("Baner") ? ", banner" : ""));
        // The state checks run in order, so a cutscene is reported over a pause and a pause over a
        // defeat. The food limit is clamped to 0..70, so 85 prints as 70.
        s.AppendLine((panel.historia ? "cutscene" : panel.pauza ? "paused" : panel.interfejs.Find("Porazka").gameObject.activeSelf ? "defeat (Porazka)" : "play") + ", gold " + panel.surowce[0] + ", wood " + panel.surowce[1] + ", food " + panel.surowce[2] + "/" + Mathf.Clamp(panel.surowce[3], 0, 70));
        // Destroyed units are skipped, and health is read from each unit's Dane component and
        // rounded.
        foreach (var (strona, lista) in new[] { ("own", panel.wlasneJednostki), ("allied", panel.sojuszniczeJednostki), ("enemy", panel.wrogieJednostki) })
            s.AppendLine(strona + ": " + string.Join(", ", lista.Where(t => t).Select(t => t.name + " " + Mathf.Round(t.GetComponent<Dane>().zdrowie) + " (" + t.position.x.ToString("0.#") + "," + t.position.y.ToString("0.#") + ")")));
        s.AppendLine("selected: " + string.Join(", ", gracz.zaznaczanieJednostki.Where(t => t).Select(t => t.name)) + "; markers " + gracz.zaznaczanieObraz.Count(t => t && t.gameObject.activeSelf));
        if (gracz.bohater) s.AppendLine("hero " + gracz.bohater.name + ": mana " + Mathf.Round(gracz.bohaterMana[0]) + "/" + gracz.bohaterMana[1]);
        // GetComponentsInChildren skips inactive objects, so the inactive Pole template isn't
        // counted. A cell counts as red when its colour's red channel is exactly 1.
        Image[] pola = gracz.budynekWymagania.GetComponentsInChildren<Image>();
        if (gracz.modelBudynek) s.AppendLine("placing " + gracz.modelBudynek.name + " at (" + gracz.modelBudynek.position.x + "," + gracz.modelBudynek.position.y + "): " + pola.Count(i => i.color.r == 1) + " of " + pola.Length + " cells red");
    }
}

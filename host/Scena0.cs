/*
 * Builds the main menu scene and wires it into MenuGlowne, Ftp and MarudnaStonka. The Canvas's
 * direct children are the windows Host.Pokaz lists while active, and Glowna is the only one that
 * starts shown.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0, the main menu: the camera with MenuGlowne and Ftp, the Canvas with the windows MenuGlowne
/// opens, the two backgrounds with their map data, and the MarudnaStonka object with its banner.
/// </summary>
public static class Scena0
{
    public static void Buduj()
    {
        var kamera = Obiekt.Nowy("Main Camera", null, typeof(Camera));
        kamera.tag = "MainCamera";
        kamera.transform.position = new Vector3(16, 16, -10);
        var ftp = kamera.AddComponent<Ftp>();
        // Each FTP setting comes from its environment variable, and an unset or empty variable
        // keeps the default.
        ftp.serwer = Host.Ustawienie("FTP", "ftp://127.0.0.1:2121/");
        ftp.uzytkownik = Host.Ustawienie("FTP_UZYTKOWNIK", "gra");
        ftp.haslo = Host.Ustawienie("FTP_HASLO", "gra");

        Transform canvas = Obiekt.Ui("Canvas", null).transform;
        var glowna = Obiekt.Ui("Glowna", canvas);
        Text poziom = Obiekt.Tekst("Poziom", glowna.transform, "");

        var wybor = Obiekt.Ui("WyborMisja", canvas, false);
        // The inactive Misja child is the entry template, and Host.Pokaz reports see-through
        // images under WyborMisja as locked.
        var szablon = Obiekt.Ui("Misja", wybor.transform, false, typeof(Image));
        Obiekt.Ui("Ikona", szablon.transform, typeof(Image));
        Obiekt.Tekst("Tekst", szablon.transform, "");

        var survival = Obiekt.Ui("Survival", canvas, false);
        Text wynik = Obiekt.Tekst("Wynik", survival.transform, "");
        // There is one slot per hero: an Image named Survival holding an object named after that
        // hero.
        foreach (string bohater in new[] { "Arcio", "Garam", "Jasia", "Liszu", "ZlyArcio" })
            Obiekt.Ui(bohater, Obiekt.Ui("Survival", survival.transform, typeof(Image)).transform);

        var komunikat = Obiekt.Ui("Komunikat", canvas, false);
        Obiekt.Tekst("Tresc", komunikat.transform, "");

        var stonka = Obiekt.Nowy("MarudnaStonka", null, typeof(UslugaReklam));
        stonka.tag = "MegaStonka";

        var menu = kamera.AddComponent<MenuGlowne>();
        menu.canvas = canvas;
        menu.komunikat = komunikat;
        menu.poziomTekst = poziom;
        menu.wynikTekst = wynik;
        TextAsset dane = new TextAsset(Host.Dane("Menu.txt")) { name = "Menu" };
        // Both backgrounds read the same Menu.txt data.
        menu.tloDane = new[] { dane, dane };
        menu.tlo = new[] { Zasoby.Prefab("Tlo"), Zasoby.Prefab("Tlo (1)") };

        var marudna = stonka.AddComponent<MarudnaStonka>();
        marudna.baner = Zasoby.Prefab("Baner", typeof(RectTransform), typeof(Image));
    }
}

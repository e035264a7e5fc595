/*
 * Checks the pause menu, its saved options, minimap and arrow-key camera control, and the
 * five-minute banner or ad request. J16 pauses with a second Escape and checks that game time
 * stands still, toggles UI and shadow, then moves the camera. A later start of mission 1 shows the
 * saved options applied. J18 spends 290 s in the menu before the mission, first with SIEC at 0 and
 * then at 1.
 */
using System;
using UnityEngine;
using Xunit;

public class PauzaTesty : Gra
{
    [Fact]
    public void J16_EscapePausesTheOptionsAreKeptAndTheMinimapMovesTheCamera()
    {
        Misja(0);
        // The first Escape skips the opening, the wait lets control return, and the second Escape
        // pauses.
        Wpisz("wait 3", "key Escape", "wait 40", "key Escape");
        Panel panel = Skrypt<Panel>();
        Gracz gracz = panel.GetComponent<Gracz>();
        float czas = Time.time;
        Wpisz("wait 5");
        Assert.Equal(czas, Time.time);
        Assert.True(gracz.pauzaObiekt.activeSelf);
        Assert.False(gracz.glownaObiekt.gameObject.activeSelf);
        Wpisz("click UI", "click Cien", "click Kontynuacja", "wait 1");
        Assert.Contains("[Tekst] UI: Off", wyjscie);
        Assert.Contains("[Tekst] Shadow: On", wyjscie);
        // Both toggles are stored as the string 11.
        Assert.Equal("11", PlayerPrefs.GetString("Ustawienia"));
        Assert.False(gracz.pauzaObiekt.activeSelf);
        // Kontynuacja resumes play, so the 1 s wait advances game time by about 1.
        Assert.Equal(czas + 1, Time.time, 1);

        Wpisz("click Mapa", "key Escape");
        Assert.False(panel.miniMapaSkala);
        // A click in the top quarter of the enlarged minimap.
        Assert.Contains("camera (80,87.8)\n", Wpisz("click Mapa", "click 10 8", "show"));
        // The camera is tilted since; a click 4 below the enlarged minimap's centre still meets it, and
        // the ground is still where a screen point is.
        Wpisz("click Mapa", "click 80 83.8");
        Assert.Contains("camera (80,4.6)", Wpisz("show"));
        Assert.True(new Vector2(70, 40) == (Vector2)gracz.WskazanieObiekt(new Vector2(70, 40), gracz.maskaTeren).point);
        Transform znacznik = panel.obiektMiniMapa[panel.paskiWlasciciel.IndexOf(gracz.bohater)];
        Vector2 p = gracz.bohater.position;
        // The hero's marker sits at the hero's position divided by 160 and 100, times 1.925.
        Assert.True(Vector2.Distance(new Vector2(p.x / 160, p.y / 100) * 1.925f, znacznik.localPosition) < 0.001f);
        // The arrow keys move the camera a unit a frame, and it stays in the map.
        Assert.Contains("camera (55,0)", Wpisz("hold Left 0.5", "hold Down 10", "show"));

        Misja(0);
        Wpisz("wait 1");
        panel = Skrypt<Misja>().panel;
        // The next start reads the saved 11: bars hidden and hard shadows.
        Assert.False(panel.paskiWidocznosc);
        Assert.False(panel.paskiObiekt.gameObject.activeSelf);
        Assert.Equal(LightShadows.Hard, GameObject.Find("Directional Light").GetComponent<Light>().shadows);
        BezBledow();
    }

    [Fact]
    public void J18_AfterFiveMinutesABannerShowsOfflineOrAnAdIsRequestedOnline()
    {
        Start();
        // 290 s in the menu plus 20 s in the mission pass five minutes, yet no banner shows while
        // the opening plays.
        Wpisz("wait 290", "call UstawianieOkna 0014", "call Gra 0", "wait 20");
        Panel panel = Skrypt<Misja>().panel;
        Assert.True(panel.historia);
        Assert.Null(GameObject.Find("Baner"));
        Wpisz("key Escape", "wait 1");
        Assert.False(panel.historia);
        Assert.NotNull(GameObject.Find("Baner"));
        // While shown, the banner holds time at 0 and sets blokada; 5 s later both are undone.
        Assert.Equal(0, Time.timeScale);
        Assert.True(panel.blokada);
        Wpisz("wait 5");
        Assert.Null(GameObject.Find("Baner"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(panel.blokada);

        // Set before Misja, so the next start reads it.
        Environment.SetEnvironmentVariable("SIEC", "1");
        Misja(0);
        Wpisz("wait 300");
        Assert.Contains("Ad requested (1)", wyjscie);
        BezBledow();
    }
}

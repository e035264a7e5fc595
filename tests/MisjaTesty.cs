/*
 * Checks mission 1's opening and how difficulty scales a spawned enemy. J5 follows the opening
 * from normal speed, to time scale 10 after Escape, and back to plain play. J2 sets the difficulty
 * from the menu, plays mission 1 four times, and stores each spawned enemy's health and damage as
 * ratios to its template in panel.jednostki.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MisjaTesty : Gra
{
    [Fact]
    public void J5_MissionOneOpeningPlaysItsDialogueAndGivesControlBack()
    {
        Misja(0);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Wpisz("wait 8");
        Assert.Equal(new Vector3(160, 100, 1), GameObject.Find("podloze").transform.localScale);
        Misja m = Skrypt<Misja>();
        Assert.True(m.panel.historia);
        Assert.False(m.panel.gameObject.activeSelf);
        Assert.Contains("[Mowca] Tharas", wyjscie);
        Assert.Contains("[Tekst] Isn't am I too early?", wyjscie);
        Transform bohater = m.gracz.bohater;
        Assert.Equal("Arcio", bohater.name);
        Assert.Contains(bohater, m.panel.wlasneJednostki);
        Assert.Equal(6, m.panel.wrogieJednostki.Count);

        Wpisz("key Escape");
        // Escape speeds the opening to scale 10, so waiting 0.5 s moves game time by about 5.
        Assert.Equal(10, Time.timeScale);
        float czas = Time.time;
        Wpisz("wait 0.5");
        Assert.Equal(5, Time.time - czas, 1);
        Wpisz("wait 10");
        Assert.False(m.panel.historia);
        Assert.True(m.panel.gameObject.activeSelf);
        // Once the opening ends, the scale is back to 1 and historiaId is 1.
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, m.historiaId);
        Assert.Contains("play, gold 0", Wpisz("show"));
        BezBledow();
    }

    [Fact]
    public void J2_EnemyHealthAndDamageInPlayScaleWithTheChosenDifficulty()
    {
        Start();
        // One step down from Normal gives Easy. Each later +1 gives Normal, Hard and Tourist,
        // matching 0.8, 1, 1.2 and 0.5.
        Wpisz("call PoziomTrudnosci -1");
        var skale = new float[4][];
        for (int i = 0; i < 4; i++)
        {
            Misja(0);
            Wpisz("wait 0.1");
            Panel panel = Skrypt<Misja>().panel;
            int id = panel.IdJednostka("Bandyta");
            Transform wrog = panel.TworzenieJednostka(id, "Wrogie", new Vector2(30, 30));
            skale[i] = new[] { wrog.GetComponent<Dane>().zdrowie / panel.jednostki[id].GetComponent<Dane>().zdrowie,
                wrog.GetComponent<AI>().obrazenia / panel.jednostki[id].GetComponent<AI>().obrazenia };
            Start();
            Wpisz("call PoziomTrudnosci 1");
        }
        Assert.Equal(new[] { 0.8f, 1f, 1.2f, 0.5f }, skale.Select(s => s[0]).Select(s => Mathf.Round(s * 100) / 100));
        // Damage scales by the same factor as health on every level.
        Assert.Equal(skale.Select(s => s[0]), skale.Select(s => s[1]));
        BezBledow();
    }
}

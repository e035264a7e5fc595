/*
 * Plays Survival and campaign missions through scripted command strings (waits, keys, clicks,
 * mouse moves) and checks enemy behaviour, the survival clock and saved record, mission progress
 * and the defeat path. Wygrana wins mission 16 by building a necropolis and a crypt. Przegrana
 * destroys a building and expects the defeat window before the next scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WrogowieTesty : Gra
{

    [Fact]
    public void J13_AnEnemySquadAttacksTheNearestOwnUnitAndANecromancerRaisesASkeletonFromACorpse()
    {
        Survival("Arcio");
        Wpisz("wait 51");
        // Single throws unless exactly one enemy exists 51 s into Survival.
        Transform ghul = Panel.wrogieJednostki.Single();
        Transform ratusz = Panel.wlasneJednostki.First(t => t.name == "Ratusz");
        float odleglosc = Vector2.Distance(ghul.position, ratusz.position), zdrowie = Zdrowie();
        Wpisz("wait 25");
        // Within 25 s the ghoul must close more than 20 units on the town hall, target an own unit
        // and cost some health.
        Assert.True(Vector2.Distance(ghul.position, ratusz.position) < odleglosc - 20);
        Assert.Contains(ghul.GetComponent<AI>().wrog, Panel.wlasneJednostki);
        Assert.True(Zdrowie() < zdrowie);

        Vector2 miejsce = ghul.position;
        Wpisz("wait 8");
        // A destroyed Unity object compares as false; its corpse is then the only
        // CircleCollider2D, within 2 units of where it stood.
        Assert.False(ghul);
        CircleCollider2D zwloki = Object.FindObjectsOfType<CircleCollider2D>().Single();
        Assert.True(Vector2.Distance(zwloki.transform.position, miejsce) < 2);
        miejsce = zwloki.transform.position;
        // Disabled as a story disables it, it raises nothing until it is enabled.
        Nekromanta nekromanta = Panel.misja.Nowa("Nekromanta", "Wrogie", miejsce + new Vector2(3, 0)).GetComponent<Nekromanta>();
        nekromanta.enabled = false;
        Wpisz("wait 1.5");
        Assert.DoesNotContain(Panel.wrogieJednostki, t => t && t.name == "Szkielet");
        nekromanta.enabled = true;
        Wpisz("wait 1.5");
        Transform szkielet = Panel.wrogieJednostki.Single(t => t && t.name == "Szkielet");
        Assert.True(Vector2.Distance(szkielet.position, miejsce) < 1.5f);
        // Raising the skeleton consumes the corpse, so no CircleCollider2D remains.
        Assert.Empty(Object.FindObjectsOfType<CircleCollider2D>());
        BezBledow();
    }

    [Fact]
    public void J14_SurvivalRunsAClockAndWavesAndKeepsTheBetterTimeOnDefeat()
    {
        Survival("Arcio");
        Wpisz("wait 49");
        // At 49 s the game is still in scene 1 with no enemies, every tree holds 2147483640, and
        // the first unit time is 7.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Panel.wrogieJednostki);
        Assert.All(Object.FindObjectsOfType<Surowiec>().Where(s => s.tag == "Drzewo"), s => Assert.Equal(2147483640, s.surowiec));
        Assert.Equal(7, Panel.jednostkiCzas[0]);
        Wpisz("wait 2");
        Assert.Equal("Ghul", Panel.wrogieJednostki.Single().name);
        // By 60 s the clock message for one minute must have been logged.
        Wpisz("wait 9");
        Assert.Contains("[Komunikat] 00:01:00", wyjscie);
        Wpisz("wait 10.3");
        Assert.Contains(Panel.wrogieJednostki, t => t && Vector2.Distance(t.position, new Vector2(51, 56)) < 2);

        Przegrana();
        // Losing after about 70 s returns to scene 0 and stores 00:01:10 and 70 seconds (1 min 10
        // s) as the record.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("00:01:10", PlayerPrefs.GetString("Wynik"));
        Assert.Equal(70, PlayerPrefs.GetInt("WynikInt"));

        // A second run of only 30 s is worse than 70 s, so the stored record stays 00:01:10.
        Wpisz("call NoweOkno Survival", "call Gra Survival/Arcio", "wait 30");
        Przegrana();
        Assert.Equal("00:01:10", PlayerPrefs.GetString("Wynik"));
        BezBledow();
    }

    [Fact]
    public void J15_AWinRaisesProgressOnlyOnTheNewestMissionAndLosingTheLastBuildingShowsPorazka()
    {
        // The support screen was refused before, so a win goes straight to the next mission.
        System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "prefs.txt"), "Pokazywanie=1");
        Wygrana();
        // After winning mission index 15, progress becomes 16 and scene 1 opens with the next
        // story script.
        Assert.Equal(16, PlayerPrefs.GetInt("Misja"));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Skrypt<Historia_017>());

        // Winning the same mission again leaves progress at 16.
        Wygrana();
        Assert.Equal(16, PlayerPrefs.GetInt("Misja"));

        Misja(0);
        Wpisz("key Escape", "wait 10");
        // The town hall created here is the own building that Przegrana finds and destroys; the
        // defeat then reloads scene 1 with Historia_001.
        Panel.TworzenieJednostka(Panel.IdJednostka("Ratusz"), "Wlasne", new Vector2(30, 30));
        Wpisz("wait 0.1");
        Przegrana();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Skrypt<Historia_001>());
        BezBledow();
    }

    [Fact]
    public void WhereNothingMayBeBuiltTheHerosDeathLoses()
    {
        Misja(0);
        Wpisz("wait 8", "key Escape", "wait 10");
        // Only the hero is destroyed here, and the defeat window must still appear.
        Przegrana(Skrypt<Gracz>().bohater);
        BezBledow();
    }

    [Fact]
    public void J17_PastMissionTenTheSupportScreenComesFirstAndOdmowaRemembersTheChoice()
    {
        Wygrana();
        Assert.Equal(16, PlayerPrefs.GetInt("Misja"));
        // Without a stored Pokazywanie the win opens scene 2 first; calling Odmowa loads scene 1
        // and saves Pokazywanie as 1.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("LoadScene: 1", Host.Wykonaj("call Odmowa"));
        Assert.Equal(1, PlayerPrefs.GetInt("Pokazywanie"));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        BezBledow();
    }

    /// <summary>
    /// Summing the health of all own units means any drop shows that some unit was hit.
    /// </summary>
    static float Zdrowie() => Panel.wlasneJednostki.Sum(t => t.GetComponent<Dane>().zdrowie);

    // Mission 16 won by play: a necropolis by the left corner corrupts the ground, a crypt in the corner
    // meets the goal, and its closing is skipped.
    void Wygrana()
    {
        Misja(15);
        Wpisz("wait 1", "key Escape", "wait 10", "click Budowa", "click Nekropolia", "mouse 6 18", "click StartBudowa", "wait 64",
            "click Budowa", "click Krypta", "mouse 2 17", "click StartBudowa", "wait 1", "key Escape", "wait 5");
    }

    // The last own building falls (or the one whose loss ends the mission): the defeat window, then
    // the scene Przegrana names.
    void Przegrana() => Przegrana(Panel.wlasneJednostki.First(t => t.GetComponent<Budynek>()));
    void Przegrana(Transform ostatni)
    {
        Panel.Atak(ostatni, 100000, true);
        Wpisz("wait 0.5");
        // The defeat window must be listed half a second after the blow. The 2 s wait lets the
        // next scene load before callers check its index.
        Assert.Contains("defeat (Porazka)", Host.Wykonaj("show"));
        Wpisz("wait 2");
    }
}

/*
 * Plays each story mission's opening and checks the coroutines that trigger a mission's next story
 * part. J6 runs for missions 0 to 27. It skips a showing dialogue with Escape, waits in 5 s steps
 * until historiaId leaves 0, then checks that idle play neither ends nor advances the story. The
 * trigger tests share Gra14, which opens mission 14 already in plain play, so panel.historia
 * turning true can only come from the coroutine the test starts by name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HistoriaTesty : Gra
{
    /// <summary>
    /// Indices 0 to 27, one per mission; Misja(n) picks the chapter list by whether n is below 14.
    /// </summary>
    public static TheoryData<int> Misje => new TheoryData<int>(Enumerable.Range(0, 28));

    [Theory, MemberData(nameof(Misje))]
    public void J6_EachStoryOpeningPlaysItsDialogueToItsEndAndTheMissionWaitsForThePlayer(int n)
    {
        Misja(n);
        Wpisz("wait 1");
        Misja m = Skrypt<Misja>();
        if (m.panel.historia) Wpisz("key Escape");
        // At most 60 waits of 5 s, or 300 s of game time. m is tested first in case the mission
        // object is gone.
        for (int i = 0; i < 60 && m && m.historiaId == 0; i++) Wpisz("wait 5");
        Assert.True(m && m.historiaId >= 1, "the opening did not end");
        // Mission 14 opens without words: its first lines come when the hero crosses its box.
        if (n == 13) { m.gracz.bohater.position = new Vector2(21, 22.5f); Wpisz("wait 2"); }
        // The log must hold a speaker line followed by a text line, with either line ending
        // accepted.
        Assert.Matches(@"\[Mowca\] \S+\r?\n\[Tekst\] \S", wyjscie);
        // Left alone, the mission is in play, neither won nor lost nor on to its next story part.
        Wpisz("wait 40");
        Assert.True(m && !m.panel.koniec && !m.panel.historia, "the mission went on before the player acted");
        Assert.DoesNotContain("Error:", wyjscie);
        BezBledow();
    }

    [Fact]
    public void Mission24sGaramWhoSpeaksAndComesIsTheDemon()
    {
        Misja(23);
        Wpisz("wait 1");
        // The unit is matched among the allied units by its name and exact position.
        Assert.Contains(Skrypt<Misja>().panel.sojuszniczeJednostki, t => t && t.name == "Demon" && (Vector2)t.position == new Vector2(75, 12.5f));
    }

    [Fact]
    public void Mission23sWavesTakeCannoneersFromTheSeventh()
    {
        Misja(22);
        // Escape skips the opening, then 700 s lets the waves run past the seventh.
        Wpisz("wait 1", "key Escape", "wait 700");
        Assert.Contains(Skrypt<Misja>().panel.wrogieJednostki, t => t && t.name == "Kanonier");
        BezBledow();
    }

    [Fact]
    public void Mission4SendsNoEmptySquadOnceItsBarracksAreGone()
    {
        Misja(3);
        Wpisz("wait 1", "key Escape", "wait 5");
        Misja m = Skrypt<Misja>();
        // ToList copies the matches first, so the loop doesn't walk a list that Usmiercenie may
        // change.
        foreach (Transform t in m.panel.wrogieJednostki.Where(t => t.name == "Koszary").ToList()) m.Usmiercenie(t);
        // Any exception thrown while the mission runs on without barracks is caught by BezBledow.
        Wpisz("wait 400");
        BezBledow();
    }

    // Mission 14's opening hands control back at once, so its triggers can be armed in plain play.
    Misja Gra14()
    {
        Misja(13);
        Wpisz("wait 0.1");
        Misja m = Skrypt<Misja>();
        // The opening must already have handed control back; otherwise historia would be true
        // before any trigger.
        Assert.False(m.panel.historia);
        return m;
    }

    [Theory]
    [InlineData("Wrogie", true)]
    [InlineData("Wlasne", true)]
    [InlineData(null, false)]
    public void KoliderBoxFiresWhenAnyUnitCrossesTheLine(string strona, bool odpala)
    {
        Misja m = Gra14();
        // With these four values, a unit at x 60 trips the box on either side and one at x 62 does
        // not.
        m.StartCoroutine("KoliderBox", new float[] { 60, 50, 60, 60 });
        Wpisz("wait 1");
        Assert.False(m.panel.historia);
        // The null case still places a unit, an enemy off the line at 62, so it tests a unit that
        // shouldn't count.
        m.Nowa("Piechur", strona ?? "Wrogie", new Vector2(strona == null ? 62 : 60, 55));
        Wpisz("wait 0.1");
        Assert.Equal(odpala, m.panel.historia);
    }

    [Theory]
    [InlineData("Wlasne", true)]
    [InlineData("Sojusznicze", false)]
    [InlineData("Wrogie", false)]
    public void KoliderSphereWlasneFiresOnlyForOwnUnits(string strona, bool odpala)
    {
        Misja m = Gra14();
        m.StartCoroutine("KoliderSphereWlasne", new float[] { 60, 60, 3 });
        // The unit is one unit from 60,60, so only its side decides the result.
        m.Nowa("Piechur", strona, new Vector2(61, 60));
        Wpisz("wait 1");
        Assert.Equal(odpala, m.panel.historia);
    }

    [Fact]
    public void WrogowieFiresOnceEveryListedEnemyIsGoneAndAtOnceForNone()
    {
        Misja m = Gra14();
        Transform[] wrogowie = { m.Nowa("Bandyta", "Wrogie", new Vector2(80, 60)), m.Nowa("Bandyta", "Wrogie", new Vector2(82, 60)) };
        m.StartCoroutine("Wrogowie", wrogowie);
        // Killing only one of the two listed enemies must leave the story untouched.
        m.Usmiercenie(wrogowie[0]);
        Wpisz("wait 3");
        Assert.False(m.panel.historia);
        m.Usmiercenie(wrogowie[1]);
        Wpisz("wait 3");
        Assert.True(m.panel.historia);

        m = Gra14();
        // An empty array fires within 0.05 s.
        m.StartCoroutine("Wrogowie", new Transform[0]);
        Wpisz("wait 0.05");
        Assert.True(m.panel.historia);
    }
}

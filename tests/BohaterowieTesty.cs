/*
 * Tests the heroes' spells through the running game: each test starts survival with one hero,
 * places motionless units with set health, feeds clicks and waits as text commands, then checks
 * health, mana, cooldown state and the printed output before ending with BezBledow. Czekaj polls
 * frame by frame until a condition holds, so casts that need a walk into range still finish.
 */
using UnityEngine;
using Xunit;

public class BohaterowieTesty : Gra
{
    /// <summary>
    /// Looked up anew through Skrypt on each use rather than cached.
    /// </summary>
    static Gracz Gracz => Skrypt<Gracz>();

    // Survival with the chosen hero (level 6), the hero selected.
    AI Bohater(string nazwa)
    {
        Survival(nazwa);
        Wpisz("wait 1", "drag 8 8 10 10");
        return Gracz.bohater.GetComponent<AI>();
    }

    // A target that stands still.
    static Dane Jednostka(string strona, float x, float y, float zdrowie = 500)
    {
        Transform t = Panel.TworzenieJednostka(Panel.IdJednostka("UpojnyWladca"), strona, new Vector2(x, y));
        t.GetComponent<AI>().predkoscRuch = 0;
        Dane dane = t.GetComponent<Dane>();
        // Overrides the prefab's health after creation, so each test chooses the target's starting
        // value.
        dane.zdrowie = zdrowie;
        return dane;
    }

    void Czekaj(System.Func<bool> warunek)
    {
        // Steps 0.02 s at a time for at most 500 steps, so at most 10 s of game time (500 × 0.02).
        // It returns early once the condition holds and never fails by itself; a timeout shows up
        // in the asserts that follow.
        for (int i = 0; i < 500 && !warunek(); i++) Wpisz("wait 0.02");
    }

    [Theory]
    [InlineData("Arcio", "Wlasne", "9 15", 100, 480)]
    [InlineData("Garam", "Wrogie", "9 15", 500, 240)]
    [InlineData("Jasia", "Wrogie", "9 15", 500, 260)]
    [InlineData("Liszu", "Wrogie", "9 15", 500, 190)]
    [InlineData("ZlyArcio", "Wrogie", "9 14", 500, 272)]
    public void J12_TheHeroCastsItsFirstSpellFromItsButtonOnTheClickedUnit(string nazwa, string strona, string klik, float zdrowie, float wynik)
    {
        AI bohater = Bohater(nazwa);
        GameObject prefab = Resources.Load<GameObject>("Ludzie/Bohater/" + nazwa);
        // Level 6 scales health by 1.5 and damage by 1.425 over the prefab, so a prefab with 400
        // health must give 600.
        Assert.Equal(prefab.GetComponent<Dane>().zdrowie * 1.5f, bohater.GetComponent<Dane>().maksymalneZdrowie);
        Assert.Equal(prefab.GetComponent<AI>().obrazenia * 1.425f, bohater.obrazenia, 0);
        // With damage zeroed, auto-attacks cannot touch the target, and only the spell changes its
        // health.
        bohater.obrazenia = 0;
        Dane cel = Jednostka(strona, 9, 15, zdrowie);
        float mana = Gracz.bohaterMana[0];
        // Full mana at the start prints as equal current and maximum.
        Assert.Contains("[Mana] " + mana + "/" + mana + "\n", wyjscie);

        Wpisz("click Czar0", "click " + klik);
        Czekaj(() => Gracz.bohaterCzasCzar[0].enabled);
        // Liszu's passive refills up to 4 mana in the same second.
        Assert.InRange(mana - Gracz.bohaterMana[0], Gracz.bohaterWymaganiaMana[0] - 4, Gracz.bohaterWymaganiaMana[0]);
        Wpisz("wait 4");
        Assert.Contains("[Czas] " + Gracz.bohaterCzas[0] + "\n", wyjscie);
        Assert.True(Gracz.bohaterCzasCzar[0].enabled);
        // The final health from the data: Arcio heals his own unit from 100 to 480, and Garam
        // takes an enemy from 500 to 240, i.e. 260 damage.
        Assert.Equal(wynik, cel.zdrowie);
        BezBledow();
    }

    [Fact]
    public void AHeroThatWalkedIntoTheHallIsMovedOutWalksOnAndCasts()
    {
        Transform bohater = Bohater("Garam").transform;
        bohater.position = new Vector2(13, 11);
        Wpisz("rclick 20 20", "wait 10");
        // The hero must first be able to walk out and reach (20, 20) within the 10 s.
        Assert.True(Vector2.Distance(new Vector2(20, 20), bohater.position) < 0.1f);
        // The swarm's walk into range from the hall's box.
        bohater.position = new Vector2(13, 11);
        Wpisz("click Czar0", "click 13 25");
        Czekaj(() => Gracz.bohaterCzasCzar[0].enabled);
        Assert.True(Gracz.bohaterCzasCzar[0].enabled);
        BezBledow();
    }

    [Fact]
    public void ArcioRefusesToHealHimselfOrAUnitAtFullHealth()
    {
        Bohater("Arcio");
        Jednostka("Wlasne", 9, 15, 600);
        float mana = Gracz.bohaterMana[0];
        Assert.Contains("[Komunikat] Can't cast on himself", Wpisz("click Czar0", "click 9 9", "wait 1"));
        Assert.Contains("[Komunikat] This unit have full HP", Wpisz("click Czar0", "click 9 15", "wait 1"));
        Assert.Equal(mana, Gracz.bohaterMana[0]);
        Assert.False(Gracz.bohaterCzasCzar[0].enabled);
        BezBledow();
    }

    [Fact]
    public void TheCometDealsItsOwnSlotsDamageAtLevelNine()
    {
        Bohater("Garam").obrazenia = 0;
        // The slots Gracz.Poczatek gives at level 9: the swarm's 6, the comet's 0.
        Gracz.bohaterZaklecie = new[] { 6, 6, 0, 6 };
        Dane wrog = Jednostka("Wrogie", 9, 15);
        Wpisz("click Czar2", "click 9 15", "wait 2");
        // 500 health minus 150 leaves 350, all from the comet, since the hero's own damage is
        // zeroed.
        Assert.Equal(350, wrog.zdrowie);
        BezBledow();
    }

    [Theory]
    [InlineData("Jasia", 0, 12, 16)]
    [InlineData("Liszu", 2, 13, 14)]
    public void TheWaveAndTheFrostFieldHurtRoundTheirPointNotRoundTheHero(string nazwa, int czar, float x, float y)
    {
        Bohater(nazwa).obrazenia = 0;
        Dane przyPunkcie = Jednostka("Wrogie", 9, 21), przyBohaterze = Jednostka("Wrogie", x, y);
        Wpisz("click Czar" + czar, "click 9 21", "wait 6");
        Assert.True(przyPunkcie.zdrowie < 500);
        Assert.Equal(500, przyBohaterze.zdrowie);
        // The unhurt unit lies within the spell's reach of where the hero stands (4 for the wave,
        // 6 for the frost field), so the effect was centred on the clicked point rather than on
        // the hero.
        Assert.InRange(Vector2.Distance(Gracz.bohater.position, przyBohaterze.transform.position), 0, czar == 0 ? 4 : 6);
        BezBledow();
    }

    [Theory]
    [InlineData("Jasia", 2, "wait 1")]
    [InlineData("Liszu", 1, "click 9 11")]
    public void TheInvulnerabilityAndTheShieldEndOnTimeWhenTheHeroDiesFirst(string nazwa, int czar, string cel)
    {
        Bohater(nazwa).obrazenia = 0;
        Dane sojusznik = Jednostka("Wlasne", 9, 11);
        float pancerz = sojusznik.pancerz;
        // Jasia's slot 2 needs no target click, so a wait fills that place; Liszu's slot 1 is
        // aimed at the ally at (9, 11).
        Wpisz("click Czar" + czar, cel, "wait 4");
        Assert.True(sojusznik.niesmiertelnosc || sojusznik.pancerz > pancerz);
        // The hero is destroyed while the effect is running; after 15 s the effect must still have
        // worn off and restored the armour exactly.
        Object.Destroy(Gracz.bohater.gameObject);
        Wpisz("wait 15");
        Assert.False(sojusznik.niesmiertelnosc);
        Assert.Equal(pancerz, sojusznik.pancerz);
        BezBledow();
    }
}

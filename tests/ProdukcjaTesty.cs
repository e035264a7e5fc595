/*
 * Checks training, research, revival and refunds in a survival settlement. Osada starts survival
 * with Arcio and places each building from a "name x y" string through the build buttons. It then
 * waits 21 s, which the later clicks need to find the buildings built. Panel.surowce holds gold at
 * index 0, wood at 1 and food in use at 2, as the refusal messages and the food line show.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProdukcjaTesty : Gra
{

    // A survival start with the given buildings placed at their points and built.
    void Osada(params string[] budynki)
    {
        Survival("Arcio");
        Wpisz("wait 1");
        foreach (string b in budynki)
        {
            string[] s = b.Split(' ');
            // For each building: open the build menu, choose it, point at x y, and confirm.
            Wpisz("click Budowa", "click " + s[0], "mouse " + s[1] + " " + s[2], "click StartBudowa");
        }
        Wpisz("wait 21");
    }

    [Fact]
    public void J11_AnArcherTrainedInTheBarracksAndAnAttackUpgradeForgedForAllButTheHero()
    {
        Osada("Koszary 6 10", "Farma 6 4", "Kuznia 20 6");
        AI bohater = Skrypt<Gracz>().bohater.GetComponent<AI>();
        float obrazeniaBohater = bohater.obrazenia;
        // The barracks panel lists a price of 50 gold, 20 wood and 1 food.
        Assert.Contains("[Zloto] 50\n[Drewno] 20\n[Zywnosc] 1", Wpisz("click 6 10"));
        int drewno = Panel.surowce[1];
        Assert.Contains("[Ilosc] 1", Wpisz("click Strzelec"));
        Assert.Contains("food 1/10", Wpisz("show"));
        Assert.Equal(drewno - 20, Panel.surowce[1]);
        // Training ends between 6.5 and 7.5 s: no unit after 6.5 s, one after a further second.
        Wpisz("wait 6.5");
        Assert.Null(Wlasny("Strzelec"));
        Wpisz("wait 1");
        AI strzelec = Wlasny("Strzelec").GetComponent<AI>();
        // Made at the barracks' edge, then moved out of its box.
        Assert.True(new Vector2(6, 8.4f) == (Vector2)strzelec.transform.position);

        Wpisz("key Escape", "click 20 6", "click Atak1", "wait 15.5");
        // The upgrade adds 2 to the trained unit's damage of 9 and leaves the hero's unchanged.
        Assert.Equal(9 + 2, strzelec.obrazenia);
        Assert.Equal(obrazeniaBohater, bohater.obrazenia);
        Assert.Equal(1, Panel.ulepszenie[0]);
        BezBledow();
    }

    [Fact]
    public void TrainingIsRefusedWithoutFoodGoldOrWood()
    {
        Osada("Koszary 6 10");
        Wpisz("click 6 10");
        Assert.Contains("[Komunikat] Not enough food", Wpisz("click Piechur"));
        Panel.Zywnosc(3, 10);
        // Wood is set to exactly 10, short of the archer's 20. Gold is then set to 10 the same
        // way.
        Panel.Surowce(1, 10 - Panel.surowce[1]);
        Assert.Contains("[Komunikat] Not enough wood", Wpisz("click Strzelec"));
        Panel.Surowce(0, 10 - Panel.surowce[0]);
        Assert.Contains("[Komunikat] Not enough gold", Wpisz("click Piechur"));
        // No refused order takes food or enters the queue.
        Assert.Equal(0, Panel.surowce[2]);
        Assert.Empty(Wlasny("Koszary").GetComponent<Produkcja>().id);
        BezBledow();
    }

    [Fact]
    public void ResearchKeepsItsOrderAndTheHeroIsRevivedOnlyWhenDead()
    {
        Osada("Kuznia 20 6");
        Wpisz("click 20 6");
        // Only the first attack level is offered before it is researched, and revival only once
        // the hero is dead.
        Assert.NotNull(GameObject.Find("Atak1"));
        Assert.Null(GameObject.Find("Atak2"));
        Wpisz("key Escape", "click 13 12");
        Assert.NotNull(GameObject.Find("Zloto0"));
        Assert.Null(GameObject.Find("Ozywianie"));

        Panel.misja.Usmiercenie(Skrypt<Gracz>().bohater);
        Wpisz("key Escape", "wait 1", "click 13 12", "click Ozywianie", "wait 20.5");
        Transform bohater = Skrypt<Gracz>().bohater;
        // The revived hero stands at 13,10 and is back among the own units.
        Assert.Equal(new Vector2(13, 10), (Vector2)bohater.position);
        Assert.Contains(bohater, Panel.wlasneJednostki);
        BezBledow();
    }

    [Fact]
    public void ADestroyedBuildingRefundsItsQueueAtItsPrices()
    {
        Osada("Koszary 6 10", "Farma 6 4");
        Wpisz("click 6 10");
        int drewno = Panel.surowce[1];
        Wpisz("click Strzelec", "click Strzelec");
        // Two archers cost 40 wood and 2 food; destroying the barracks returns both.
        Assert.Equal(drewno - 40, Panel.surowce[1]);
        Assert.Equal(2, Panel.surowce[2]);
        Panel.misja.Usmiercenie(Wlasny("Koszary"));
        Wpisz("wait 0.1");
        Assert.Equal(drewno, Panel.surowce[1]);
        Assert.Equal(0, Panel.surowce[2]);

        // The hall's gold level and its upgrade to a fortress.
        int[] przed = Panel.surowce[..2];
        Wpisz("key Escape", "click 13 12", "click Zloto0", "click Twierdza");
        // The gold level and fortress together cost 450 gold and 200 wood; destroying the hall
        // mid-upgrade refunds both.
        Assert.Equal(new[] { przed[0] - 150 - 300, przed[1] - 200 }, Panel.surowce[..2]);
        Panel.misja.Usmiercenie(Wlasny("Ratusz"));
        Wpisz("wait 0.1");
        Assert.Equal(przed, Panel.surowce[..2]);
        BezBledow();
    }

    [Fact]
    public void AnUpgradedHallKeepsItsDamageAndGoldLevelAndRefundsNothing()
    {
        Survival("Arcio");
        Wpisz("wait 1");
        Wlasny("Ratusz").GetComponent<Dane>().Zaatakowano(500, true);
        Wpisz("click 13 12", "click Zloto0", "click Twierdza", "wait 45.5");
        Assert.Null(Wlasny("Ratusz"));
        // The fortress must read 2000 health after the hall took 500 damage.
        Assert.Equal(2000, Wlasny("Twierdza").GetComponent<Dane>().zdrowie);
        string wynik = Wpisz("wait 3");
        // Ile counts how many times a gain text appears in the log.
        int Ile(string zysk) => wynik.Split(zysk).Length - 1;
        Assert.True(Ile("+60G") > 0);
        // Gold must equal the test's 1000 less the 450 spent, plus each logged +40 and +60, so the
        // finished upgrade refunded nothing.
        Assert.Equal(1000 - 150 - 300 + 40 * Ile("+40G") + 60 * Ile("+60G"), Panel.surowce[0]);
        BezBledow();
    }
}

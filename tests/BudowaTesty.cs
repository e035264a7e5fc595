/*
 * Tests building: choosing a building from the build window, the placement check on a 25-cell
 * grid, payment, the construction site turning into the finished building, and the cells it blocks
 * in Siatka's private grid, read by reflection. Further tests cover refusals for blocked or paved
 * cells or missing resources, the undead ground rules, and resource gathering and the food limit
 * once buildings stand.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BudowaTesty : Gra
{
    /// <summary>
    /// True means the cell (x, y) is blocked in Siatka's private bool grid, which is read through
    /// reflection.
    /// </summary>
    static bool Zablokowane(int x, int y) => ((bool[,])typeof(Siatka).GetField("siatka", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Skrypt<Siatka>()))[x, y];

    [Fact]
    public void J9_AFarmChosenPlacedAndPaidRisesAndBlocksItsCells()
    {
        Survival("Arcio");
        Wpisz("wait 1");
        Assert.Contains("[Zloto] 80\n[Drewno] 60", Wpisz("click Budowa"));
        Assert.Contains("placing Farma at (6,6): 0 of 25 cells red", Wpisz("click Farma", "mouse 6 6", "show"));
        Assert.False(Zablokowane(6, 6));

        // Paying the farm's printed cost of 80 gold and 60 wood leaves 1000 − 80 = 920 and 600 −
        // 60 = 540.
        Assert.Contains("play, gold 920, wood 540", Wpisz("click StartBudowa", "show"));
        Assert.NotNull(Wlasny("PoleBudowa(Clone)"));
        Wpisz("wait 9");
        Assert.Null(Wlasny("Farma"));
        // With no farm at 9 s and one at 10.5 s, construction takes between those two times.
        Wpisz("wait 1.5");
        Assert.Equal(new Vector3(6, 6, 0), Wlasny("Farma").position);
        Assert.Null(Wlasny("PoleBudowa(Clone)"));
        // Cells one step from (6, 6) are blocked but (8, 6) is free, so the blocked area is
        // smaller than the 25 cells that placement checks.
        Assert.True(Zablokowane(5, 7) && Zablokowane(7, 5) && !Zablokowane(8, 6));
        BezBledow();
    }

    [Fact]
    public void AClickByNamePressesTheWindowsButtonNotABuildingOfThatName()
    {
        // Mission 7's base holds a farm from its start.
        Misja(6);
        Wpisz("wait 1", "key Escape", "wait 20");
        Assert.Contains("placing Farma", Wpisz("click Budowa", "click Farma", "mouse 60 40", "show"));
        BezBledow();
    }

    [Fact]
    public void PlacementIsRefusedOnABlockedOrPavedCellAndWithoutGoldOrWood()
    {
        Survival("Arcio");
        Assert.Contains("placing Farma at (13,9): 3 of 25 cells red", Wpisz("wait 1", "click Budowa", "click Farma", "mouse 13 9", "show"));
        Assert.Contains("[Komunikat] Can't build here", Wpisz("click StartBudowa"));
        // Naming a tile Kafelki makes it paved, so one cell turns red and the start is refused;
        // 661 shows that nothing was paid.
        Siatka.siatkaPola[30, 30].name = "Kafelki";
        Assert.Contains("(31,31): 1 of 25 cells red", Wpisz("mouse 31 31", "show"));
        Wpisz("click StartBudowa");
        Assert.Equal(new[] { 1000, 600 }, Panel.surowce.Take(2));

        Wpisz("click StopBudowa", "click Budowa");
        // Wood drops to 50, below the farm's 60. Gold falls to 50 next, and then the gold message
        // wins, so gold is checked before wood.
        Panel.Surowce(1, -550);
        Assert.Contains("[Komunikat] Not enough wood", Wpisz("click Farma"));
        Panel.Surowce(0, -950);
        Assert.Contains("[Komunikat] Not enough gold", Wpisz("click Farma"));
        Assert.False(Skrypt<Gracz>().budowaPolaObiekt.activeSelf);
        BezBledow();
    }

    [Fact]
    public void UndeadBuildOnlyOnCorruptedGroundButTheNecropolisAnywhereButPavement()
    {
        Survival("Arcio");
        Wpisz("wait 1");
        Siatka siatka = Skrypt<Siatka>();
        siatka.idRasa = 1;
        Transform krypta = new GameObject("Krypta").transform, nekropolia = new GameObject("Nekropolia").transform;
        // A red channel below 255 means the tested cell is not marked red for that building.
        bool Wolne(int x, Transform t) => siatka.TestPoleKolorSiatka(x, 30, t).r < 255;
        siatka.SplugawZiemie(new Vector2(30, 30));
        Siatka.siatkaPola[32, 30].name = "Kafelki";
        Assert.True(Wolne(30, krypta));
        Assert.False(Wolne(31, krypta));
        Assert.True(Wolne(31, nekropolia));
        Assert.False(Wolne(32, nekropolia));
        BezBledow();
    }

    [Fact]
    public void J10_AHallTakesGoldFromAMineASawmillWoodFromTreesAndAFarmRaisesTheFoodLimit()
    {
        Survival("Arcio");
        Wpisz("wait 1", "click Budowa", "click Tartak", "mouse 6 10", "click StartBudowa",
            "click Budowa", "click Farma", "mouse 6 4", "click StartBudowa", "wait 12.5");
        Assert.Contains("food 0/10", Wpisz("show"));
        Transform drzewo = GameObject.FindGameObjectsWithTag("Drzewo").Single(d => d.transform.position == new Vector3(5, 13, 0)).transform;
        // This tree near the sawmill holds only 10 wood, so one harvest empties it and leaves a
        // single stump named pien.
        drzewo.GetComponent<Surowiec>().surowiec = 10;
        int[] przed = { Panel.surowce[0], Panel.surowce[1] };

        string wynik = Wpisz("wait 10");
        Assert.Contains("+40G", wynik);
        Assert.Contains("+10W", wynik);
        // In 10 s there are 3 to 4 deliveries of 40 gold and 2 to 3 deliveries of 10 wood.
        Assert.InRange(Panel.surowce[0] - przed[0], 3 * 40, 4 * 40);
        Assert.InRange(Panel.surowce[1] - przed[1], 2 * 10, 3 * 10);
        Assert.False(drzewo);
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "pien");

        // Killing the farm takes the food limit from 10 back to 0.
        Panel.misja.Usmiercenie(Wlasny("Farma"));
        Assert.Contains("food 0/0", Wpisz("wait 0.1", "show"));
        BezBledow();
    }
}

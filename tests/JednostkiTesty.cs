/*
 * Covers unit selection, movement in formation, combat, death and pathing, in mission 1 and in
 * bare scenes. Misja skips mission 1's opening and keeps its Panel in panel. Nowa then uses that
 * Panel to spawn units by name through IdJednostka and TworzenieJednostka. Tests that call Start
 * alone build their own objects and don't touch panel. Several checks loop on short waits with a
 * cap, so a slow result fails the assert instead of hanging.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class JednostkiTesty : Gra
{
    Panel panel;

    // Mission 1 after its opening, skipped with Escape.
    void Misja()
    {
        Misja(0);
        // Escape skips the opening 8 s in; the extra 10 s lets control return before historia is
        // checked.
        Wpisz("wait 8", "key Escape", "wait 10");
        panel = Skrypt<Panel>();
        Assert.False(panel.historia);
    }

    Transform Nowa(string nazwa, string strona, float x, float y) => panel.TworzenieJednostka(panel.IdJednostka(nazwa), strona, new Vector2(x, y));

    [Fact]
    public void J7_DragSelectsOwnUnitsOnlyAndRightClickWalksThemToTheTargetInFormation()
    {
        Misja();
        Gracz gracz = Skrypt<Gracz>();
        // An allied unit inside the drag box shows that the drag takes own units only.
        Transform sojusznik = Nowa("Piechur", "Sojusznicze", 6, 3);
        Wpisz("drag 3 2 10 8");
        // Names are sorted, so the check doesn't depend on selection order.
        Assert.Equal(new[] { "Arcio", "Kapitan", "Piechur" }, gracz.zaznaczanieJednostki.Select(t => t.name).OrderBy(n => n));
        Assert.DoesNotContain(gracz.zaznaczanieJednostki, t => t == sojusznik);
        Assert.Contains("markers 3", Wpisz("show"));

        Wpisz("rclick 4 10", "wait 10");
        Vector2[] p = gracz.zaznaczanieJednostki.Select(t => (Vector2)t.position).ToArray();
        // The three units' mean position must lie at a distance that rounds to 0 at one decimal
        // place from the clicked point.
        Assert.Equal(0, Vector2.Distance(new Vector2(4, 10), (p[0] + p[1] + p[2]) / 3), 1);
        float[] odstepy = { Vector2.Distance(p[0], p[1]), Vector2.Distance(p[1], p[2]), Vector2.Distance(p[0], p[2]) };
        // Sorted pairwise distances of 1.25, 1.25 and 2.5, each within 0.1, mean a straight row
        // with 1.25 between neighbours.
        Assert.All(odstepy.OrderBy(o => o).Zip(new[] { 1.25f, 1.25f, 2.5f }), o => Assert.Equal(o.Second, o.First, 0.1f));
        Assert.All(gracz.zaznaczanieJednostki, t => Assert.False(t.GetComponent<AI>().ruch));

        // Behind the row of trees at (2,14), (3,13), (4,14), (5,13), through the diagonal gaps the route takes.
        Wpisz("rclick 3 16", "wait 30");
        Assert.All(gracz.zaznaczanieJednostki, t => Assert.True(t.position.y > 14, t.name + " at " + t.position));
        BezBledow();
    }

    [Fact]
    public void J8_UnitsFightByTheArmourRuleDieLeavingACorpseAndAFallenBuildingFreesItsCells()
    {
        Misja();
        Transform strzelec = Nowa("Strzelec", "Wlasne", 80, 50);
        Transform rycerz = Nowa("Rycerz", "Wlasne", 70, 50);
        Transform bandyta = Nowa("Bandyta", "Wrogie", 90, 50);
        Dane wrog = bandyta.GetComponent<Dane>();
        float pelne = wrog.zdrowie;
        // Waits in 0.1 s steps, at most 300, until the enemy first loses health.
        for (int i = 0; i < 300 && wrog.zdrowie == pelne; i++) Wpisz("wait 0.1");
        // One hit takes 9 × (1 − 5/105) = 9 × 100/105 ≈ 8.571 health, compared at three decimal
        // places.
        Assert.Equal(9 * (1 - 5 / 105f), pelne - wrog.zdrowie, 3);
        Assert.True(Vector2.Distance(strzelec.position, bandyta.position) < 10);

        // Allows up to 30 s for the enemy to die. After 1.5 s more, the knight lives, the enemy is
        // off the list, and a CircleCollider2D object with its name and tag remains.
        for (int i = 0; i < 30 && bandyta; i++) Wpisz("wait 1");
        Assert.False(bandyta);
        Wpisz("wait 1.5");
        Assert.True(rycerz);
        Assert.DoesNotContain(panel.wrogieJednostki, t => t == bandyta);
        Assert.Contains(Object.FindObjectsOfType<CircleCollider2D>(), z => z.name == "Bandyta" && z.tag == "Wrogie");

        Transform farma = Nowa("Farma", "Wrogie", 100, 70);
        Siatka siatka = panel.GetComponent<Siatka>();
        Wpisz("wait 0.1");
        // TrasaCel gives 2,0 while the farm stands and zero after it falls, which shows the farm's
        // cells were freed.
        Assert.Equal(new Vector2(2, 0), siatka.TrasaCel(new Vector2(95, 70), new Vector2(100, 70)));
        Dane budynek = farma.GetComponent<Dane>();
        // A hit of 0.6 of full health sets plomienie. The second Atak deals whatever health
        // remains.
        panel.Atak(farma, budynek.zdrowie * 0.6f, true);
        Assert.True(farma.GetComponent<Budynek>().plomienie);
        panel.Atak(farma, budynek.zdrowie, true);
        Wpisz("wait 0.1");
        Assert.False(farma);
        Assert.Equal(Vector2.zero, siatka.TrasaCel(new Vector2(95, 70), new Vector2(100, 70)));
        BezBledow();
    }

    [Fact]
    public void AUnitStuckAtABuildingPutInItsWayReroutesRoundIt()
    {
        Misja();
        Transform piechur = Nowa("Piechur", "Wlasne", 60, 40);
        // The unit is selected and sent east, then a farm is placed at 65,40 on its path.
        Wpisz("drag 59 39 61 41", "rclick 70 40", "wait 0.1");
        Nowa("Farma", "Wlasne", 65, 40);
        Wpisz("wait 3");
        // After 3 s the unit must be west of 63.6, stopped before the farm. Within 10 s more it
        // must reach 70,40 within 0.1.
        Assert.True(piechur.position.x < 63.6f);
        Wpisz("wait 10");
        Assert.True(Vector2.Distance(new Vector2(70, 40), piechur.position) < 0.1f);
        BezBledow();
    }

    [Fact]
    public void TheSearchTakesTheNearestMortalTargetAndFlyersOnlyForUnitsThatHitAir()
    {
        Misja();
        Nowa("Bandyta", "Wrogie", 108, 60);
        Transform blizszy = Nowa("Bandyta", "Wrogie", 104, 60);
        Transform smok = Nowa("Helikopter", "Wrogie", 102, 60);
        // The nearest enemy, at 101, is immortal, so the search must pass it over.
        Nowa("Bandyta", "Wrogie", 101, 60).GetComponent<Dane>().niesmiertelnosc = true;
        AI piechur = Nowa("Piechur", "Wlasne", 100, 60).GetComponent<AI>();
        AI strzelec = Nowa("Strzelec", "Wlasne", 100, 61).GetComponent<AI>();
        panel.PoszukiwanieWrogowie(new List<Transform> { piechur.transform, strzelec.transform }, false, true);
        // Piechur takes the bandit at 104 over the nearer flyer at 102, while Strzelec takes that
        // flyer.
        Assert.Same(blizszy, piechur.wrog);
        Assert.Same(smok, strzelec.wrog);
    }

    [Fact]
    public void FormationSlotsFillColumnsOfFourCentredAndCloseEmptyGroups()
    {
        Start();
        Gracz gracz = new GameObject("Gracz").AddComponent<Gracz>();
        // Sloty makes one unit per number, with that pozycjaFormacja, and returns the offsets
        // FormacjaPrzygotowanie gives them.
        Vector2[] Sloty(params int[] grupy) => gracz.FormacjaPrzygotowanie(grupy.Select(g =>
        {
            var j = new GameObject("j", typeof(AI));
            j.GetComponent<AI>().pozycjaFormacja = g;
            return j.transform;
        }).ToList());

        // Each group fills columns of up to four, centred on y 0 with spacing 1, one x step per
        // column. In Sloty(0, 2) the empty group 1 is closed up, so group 2 sits at x 1. With six
        // in group 0, four fill x 0, two start x 1, and group 1 moves to x 2.
        Assert.Equal(new[] { new Vector2(0, -1), new Vector2(0, 0), new Vector2(0, 1) }, Sloty(0, 0, 0));
        Assert.Equal(new[] { new Vector2(0, -0.5f), new Vector2(0, 0.5f) }, Sloty(1, 1));
        Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0) }, Sloty(0, 2));
        Assert.Equal(new[] { new Vector2(0, -1.5f), new Vector2(0, -0.5f), new Vector2(0, 0.5f), new Vector2(0, 1.5f), new Vector2(1, -1.5f), new Vector2(1, -0.5f), new Vector2(2, 0) },
            Sloty(0, 0, 0, 0, 0, 0, 1));
    }

    [Fact]
    public void TheRouteBacksOutOfAPocketAndGoesRoundTheWall()
    {
        Start();
        // Walls on rows 2 and 4 for x 1 to 5, with a cap at 5,3, form a pocket open to the west.
        // Start 2,3 is inside it and goal 7,3 lies beyond the cap.
        foreach (var (x, y) in Enumerable.Range(1, 5).SelectMany(x => new[] { (x, 2), (x, 4) }).Append((5, 3)))
        {
            var sciana = new GameObject("Sciana", typeof(BoxCollider)) { layer = Warstwy.Przeszkody };
            sciana.transform.position = new Vector2(x, y);
            // The depth of 4 makes each 3D box reach z 0, where the Linecast between 2D points
            // runs.
            sciana.GetComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 4);
        }
        var g = new GameObject("Gracz", typeof(Gracz), typeof(Siatka));
        g.GetComponent<Gracz>().maskaPrzeszkody = 1 << Warstwy.Przeszkody;
        g.GetComponent<Gracz>().maskaIgnorJednostka = 1 << Warstwy.Przeszkody;
        Siatka siatka = g.GetComponent<Siatka>();
        siatka.Poczatek(new Vector2(10, 8));
        // zestaw takes 0, 4, 8 and 12, and each must give a route ending at the goal.
        for (int zestaw = 0; zestaw < 16; zestaw += 4)
        {
            Vector2[] trasa = siatka.Trasa(new Vector2(2, 3), new Vector2(7, 3), zestaw);
            Assert.NotNull(trasa);
            Assert.Equal(new Vector2(7, 3), trasa[^1]);
            // Each leg, from the start through every waypoint, must be clear of the walls.
            Assert.All(trasa.Prepend(new Vector2(2, 3)).Zip(trasa), o => Assert.False(Physics.Linecast(o.First, o.Second, 1 << Warstwy.Przeszkody)));
        }
    }
}

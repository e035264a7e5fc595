/*
 * Builds the game's placeholder prefabs from the text tables. Each jednostkiTab row is split on
 * spaces and Jednostka turns it into a unit or building, and Jednostki, Ceny and Czasy keep that
 * row order so one index reads all three. RejestrujGre registers the units under Resources
 * "Jednostki/". For each race it then adds heroes, hero icons and build-window sprites, and
 * finally makes the shared effect objects, the mission text and the mission prefabs. Rejestruj
 * calls it last, inside the Silnik.Zasob call that Uruchom makes after setting the invariant
 * culture.
 */
using System.Linq;
using UnityEngine;

public static partial class Zasoby
{
    // Panel.jednostki in order: Nekromanta raises unit 18, Garam summons unit 19.
    // name gold wood food time health armour damage speed range formation projectile [half-size scripts [products]]
    // A half-size makes a building (footprint -r..r); speed is a tower's attack interval.
    static readonly string[] jednostkiTab =
    {
        "Piechur 60 0 1 15 120 10 10 .04 1 0 -",
        "Strzelec 50 20 1 15 80 0 9 .04 6 2 Strzala#Parabola",
        "Czarodziejka 90 20 2 20 90 0 12 .04 5 2 Pocisk#Zwykly 0 Efekt",
        "Kanonier 120 60 3 30 110 5 30 .03 7 2 Kula#Parabola",
        "Rycerz 140 40 3 30 250 20 18 .06 1 1 -",
        "Helikopter 160 80 3 35 180 10 20 .06 5 1 RakietaHelikopter#Rakieta",
        "Kapitan 0 0 1 10 200 15 14 .04 1 0 -",
        "Bandyta 0 0 1 10 100 5 9 .04 1 0 -",
        "BandytaHerszt 0 0 1 10 250 10 15 .04 1 0 -",
        "Bies 50 0 1 15 110 5 10 .05 1 0 -",
        "WozMiesa 120 50 3 30 150 5 28 .03 7 2 Mieso#ZiemiaObrot",
        "Nekromanta 100 30 2 25 90 0 10 .04 5 2 Pocisk#Zwykly 0 Nekromanta",
        "Plugastwo 150 40 3 30 300 15 20 .035 1 1 -",
        "Zmij 160 60 3 35 200 10 20 .06 4 1 Ogien#Zwykly",
        "Zywiolak 0 0 0 10 525 10 20 .04 4 1 Pocisk#Zwykly",
        "UpojnyWladca 0 0 0 10 600 20 25 .04 1 0 -",
        "Ratusz 400 200 0 60 1500 20 0 0 0 0 - 1 Ratusz,Produkcja Zloto,Twierdza,Ozywianie",
        "Twierdza 300 200 0 60 2500 30 0 0 0 0 - 1 Ratusz,Produkcja Zloto,Ozywianie",
        "Szkielet 0 0 0 10 80 0 8 .04 1 0 -",
        "Ghul 60 0 1 15 130 5 11 .05 1 0 -",
        "Farma 80 60 0 20 500 10 0 0 0 0 - 1 Farma",
        "Tartak 100 50 0 25 600 10 0 0 0 0 - 1 Tartak",
        "Koszary 150 100 0 40 1000 15 0 0 0 0 - 1 Produkcja Piechur,Strzelec,Czarodziejka,Rycerz,Helikopter",
        "Kuznia 150 150 0 40 900 15 0 0 0 0 - 1 Produkcja Atak1,Atak2,Atak3,Obrona1,Obrona2,Obrona3,Kanonier",
        "Wieza 100 100 0 30 700 20 0 0 0 0 - 1 Produkcja WiezaStrzala",
        "WiezaStrzala 150 100 0 30 1000 25 15 1.5 7 0 Strzala#Parabola 1 Produkcja",
        "Nekropolia 400 200 0 60 1500 20 0 0 0 0 - 1 Ratusz,Produkcja Zloto,SaleUmarlych,Ozywianie",
        "SaleUmarlych 300 200 0 60 2500 30 0 0 0 0 - 1 Ratusz,Produkcja Zloto,Ozywianie",
        "Krypta 150 100 0 40 1000 15 0 0 0 0 - 1 Produkcja Ghul,Bies,Plugastwo,Zmij",
        "Cmentarz 150 150 0 40 900 15 0 0 0 0 - 1 Produkcja Atak1,Atak2,Atak3,Obrona1,Obrona2,Obrona3",
        "Rzeznia 150 100 0 40 900 15 0 0 0 0 - 1 Produkcja WozMiesa,Nekromanta",
        "Obelisk 100 100 0 30 700 20 0 0 0 0 - 1 Produkcja WiezaDuchow",
        "WiezaDuchow 150 100 0 30 1000 25 15 1.5 7 0 Pocisk#Zwykly 1 Produkcja",
        // The stories' own characters: the civilians, the demon Garam, the vampire, the wraith that stands and kills, the lich.
        "Chlop 0 0 0 10 100 0 0 .04 1 0 -",
        "Demon 0 0 0 10 600 10 18 .05 1 0 -",
        "Wampir 0 0 0 10 1200 20 20 .05 1 0 -",
        "Upior 0 0 0 10 1000 20 10 0 1 0 -",
        "Lisz 0 0 0 10 8000 50 150 0 8 0 Pocisk#Zwykly",
    };
    /// <summary>
    /// Same columns as jednostkiTab; column 12 is 0 so each hero is built as a unit, and column 13
    /// names the hero's own script. Heroes never enter Jednostki.
    /// </summary>
    static readonly string[] bohaterowieTab =
    {
        "Arcio 0 0 0 0 450 20 22 .05 1 0 - 0 Arcio",
        "Garam 0 0 0 0 420 15 25 .05 1 0 - 0 Garam",
        "Jasia 0 0 0 0 350 10 18 .05 5 0 Pocisk#Zwykly 0 Jasia",
        "Liszu 0 0 0 0 380 10 20 .05 5 0 Pocisk#Zwykly 0 Liszu",
        "ZlyArcio 0 0 0 0 480 20 24 .05 1 0 - 0 ZlyArcio",
    };
    /// <summary>Each race's build window, in order.</summary>
    static readonly (string rasa, string budynki)[] rasy =
    {
        ("Ludzie", "Ratusz Farma Koszary Tartak Kuznia Wieza"),
        ("Nieumarli", "Nekropolia Farma Tartak Krypta Cmentarz Rzeznia Obelisk"),
    };
    /// <summary>Rozwoj's research: name gold wood time. Slot 2 is the hero's icon, which also names the revive.</summary>
    public static readonly string[] rozwojTab =
    {
        "Zloto0 150 0 30", "Zloto1 150 0 30", "Ozywianie 200 0 40", "Atak1 100 50 30", "Atak2 150 100 40",
        "Atak3 200 150 50", "Obrona1 100 50 30", "Obrona2 150 100 40", "Obrona3 200 150 50",
    };

    /// <summary>
    /// One prefab per jednostkiTab row; an index here is also the index into Ceny and Czasy.
    /// </summary>
    public static GameObject[] Jednostki;
    /// <summary>
    /// Cost as (gold, wood, food), e.g. Piechur gives (60, 0, 1).
    /// </summary>
    public static Vector3[] Ceny;
    public static int[] Czasy;
    /// <summary>
    /// Three materials per row in the order Wrogie, Sojusznicze, Wlasne, so row n's own material is
    /// at 3n + 2; Strzelec, row 1, owns entries 3 to 5.
    /// </summary>
    public static Material[] Materialy;
    public static GameObject[] PolaBudowy;
    public static GameObject Wybuch, Zwloki, Pien, Plomienie, Drzewko;
    public static TextAsset Mapa;

    static void RejestrujGre()
    {
        // float.Parse below reads ".04" only because Uruchom has already set the invariant
        // culture.
        string[][] t = jednostkiTab.Select(s => s.Split(' ')).ToArray();
        Jednostki = t.Select(Jednostka).ToArray();
        Ceny = t.Select(k => new Vector3(F(k[1]), F(k[2]), F(k[3]))).ToArray();
        Czasy = t.Select(k => int.Parse(k[4])).ToArray();
        Materialy = t.SelectMany(k => new[] { "Wrogie", "Sojusznicze", "Wlasne" }.Select(s => new Material { name = k[0] + s })).ToArray();
        foreach (GameObject j in Jednostki) Resources.Dodaj("Jednostki/" + j.name, j);
        // Marks the undead race's units; every other row keeps the rasa that Dane starts with.
        foreach (GameObject j in Jednostki.Where(j => "Bies WozMiesa Nekromanta Plugastwo Zmij Szkielet Ghul".Split(' ').Contains(j.name))) j.GetComponent<Dane>().rasa = 1;

        foreach (var (rasa, budynki) in rasy)
        {
            // The hero prefabs are built again for each race, so each race gets its own copies
            // under its own Resources path.
            foreach (string[] k in bohaterowieTab.Select(s => s.Split(' ')))
            {
                GameObject b = Jednostka(k);
                b.tag = "Wlasne";
                // The script's type is looked up by the hero's name, which is the script Jednostka
                // added from column 13.
                Component skrypt = b.GetComponent(typeof(Panel).Assembly.GetType(k[0]));
                // Wypelnij has already put a placeholder in each empty public GameObject field, so
                // each one here is an object that Efekt can extend.
                foreach (var f in skrypt.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject)))
                    Efekt((GameObject)f.GetValue(skrypt), f.Name);
                if (b.GetComponent<Jasia>() is Jasia jasia)
                {
                    // Jasia summons the same Zywiolak prefab that Jednostki holds, and a child of
                    // the hero marks where it appears.
                    jasia.zywiolak = Jednostki.First(j => j.name == "Zywiolak").transform;
                    jasia.zywiolakMiejsce = Obiekt.Nowy("ZywiolakMiejsce", b.transform).transform;
                }
                Resources.Dodaj(rasa + "/Bohater/" + k[0], b);
                // Five sprites per hero, e.g. for Arcio "Arcio" and "CzarArcio0" to "CzarArcio3".
                foreach (string ikona in new[] { k[0] }.Concat(Enumerable.Range(0, 4).Select(i => "Czar" + k[0] + i)))
                    Resources.Dodaj(rasa + "/BohaterIkona/" + ikona, new Sprite { name = ikona });
            }
            string[] nazwy = budynki.Split(' ');
            // The "i;" prefix keeps the window's order in the name, e.g.
            // "Ludzie/Budynki/2;Koszary".
            for (int i = 0; i < nazwy.Length; i++)
                Resources.Dodaj(rasa + "/Budynki/" + i + ";" + nazwy[i], new Sprite { name = i + ";" + nazwy[i] });
        }

        // One building-site prefab per race, in the order of rasy.
        PolaBudowy = rasy.Select(r => Model(new GameObject("PoleBudowa", typeof(BoxCollider), typeof(Dane), typeof(Budynek)) { layer = Warstwy.Budynki })).ToArray();
        Wybuch = new GameObject("Wybuch");
        Zwloki = new GameObject("Zwloki", typeof(CircleCollider2D));
        Pien = new GameObject("Pien");
        Plomienie = new GameObject("Plomienie", typeof(ParticleSystem));
        // A second "Drzewo", holding only a Model child, separate from the Otoczenie tree with its
        // collider and Surowiec.
        Drzewko = Model(new GameObject("Drzewo"));
        Mapa = new TextAsset(Host.Dane("Misja.txt")) { name = "Misja" };
        RejestrujMisje();
    }

    static float F(string s) => float.Parse(s);

    // A hero's spell effect: particles, the wave's animation, the swarm's damage trigger.
    static void Efekt(GameObject e, string nazwa)
    {
        e.AddComponent<ParticleSystem>();
        if (nazwa == "falaObiekt") e.AddComponent<Animation>().Dodaj("Spell", 1);
        // Only falaObiekt gets the animation and only rojObiekt gets damage; every other field
        // keeps just its particles.
        if (nazwa != "rojObiekt") return;
        e.AddComponent<Obrazenia>();
        var box = e.AddComponent<BoxCollider>();
        (box.isTrigger, box.size) = (true, new Vector3(2, 2, 2));
    }

    // A unit (layer 9: Dane, AI, Rigidbody) or a building (layer 10: Dane, Budynek, and AI for a tower),
    // with a box spanning z = 0 and a "Model" child. A unit's box is 1 long along its facing and 0.2
    // across, a tree's 0.1 and a building's fills its cells: turned to a diagonal, a unit passes between
    // two trees on Siatka's diagonal steps ((1 + 0.2) / 2.83 + 0.05 < 0.5), and one stopped head-on by a
    // tree or a building stands on a free cell (0.5 + 0.05 > 0.5), from which it can be routed.
    static GameObject Jednostka(string[] k)
    {
        // Column 12 is the half-size; a row with 12 or fewer columns, like Piechur's, counts as 0
        // and makes a unit.
        int r = k.Length > 12 ? int.Parse(k[12]) : 0;
        bool budynek = r > 0;
        var g = new GameObject(k[0], typeof(BoxCollider), typeof(Dane)) { layer = budynek ? Warstwy.Budynki : Warstwy.Jednostki };
        var dane = g.GetComponent<Dane>();
        dane.zdrowie = F(k[5]);
        dane.pancerz = F(k[6]);
        var box = g.GetComponent<BoxCollider>();
        // A half-size of 1, as in Ratusz, gives a 3 by 3 footprint with rozmiar (-1, 1).
        box.size = budynek ? new Vector3(2 * r + 1, 2 * r + 1, 3) : new Vector3(1, 0.2f, 2.2f);
        box.center = new Vector3(0, 0, budynek ? -1.5f : -1.1f);
        if (budynek) g.AddComponent<Budynek>().rozmiar = new Vector2(-r, r);
        // Units always get AI, and buildings get it only with damage above 0, as with WiezaStrzala
        // and WiezaDuchow.
        if (!budynek || F(k[7]) > 0)
        {
            var ai = g.AddComponent<AI>();
            ai.obrazenia = F(k[7]);
            ai.predkoscRuch = F(k[8]);
            ai.zasieg = F(k[9]);
            ai.pozycjaFormacja = int.Parse(k[10]);
            ai.budynek = budynek;
            ai.lot = k[0] == "Helikopter" || k[0] == "Zmij";
            // "-" means melee with no projectile; otherwise a placeholder projectile named after
            // the whole column, e.g. "Strzala#Parabola".
            if (k[11] != "-")
            {
                ai.pocisk = Model(new GameObject(k[11], typeof(AudioSource)));
                ai.uniwersalnyAtak = true;
            }
            // Buildings, towers included, get no Rigidbody.
            if (!budynek) g.AddComponent<Rigidbody>();
        }
        // Each script's empty public prefab and material fields are filled right after it is
        // added, before the lines below set their own values.
        foreach (string skrypt in k.Length > 13 ? k[13].Split(',') : new string[0])
            Wypelnij((MonoBehaviour)g.AddComponent(typeof(Panel).Assembly.GetType(skrypt)));
        // A Produkcja row without column 14, like WiezaStrzala, gets an empty product list rather
        // than null.
        if (g.GetComponent<Produkcja>() is Produkcja p) p.produkt = k.Length > 14 ? k[14].Split(',') : new string[0];
        if (g.GetComponent<Farma>() is Farma f) f.zywnosc = 10;
        // This replaces the placeholder that Wypelnij gave the efekt field.
        if (g.GetComponent<Efekt>() is Efekt e) { e.efekt = new GameObject("Spowolnienie"); e.czas = 5; }
        Model(g);
        // Buildings get no Animation; units get the five clips their AI plays.
        if (!budynek)
        {
            var anim = g.transform.Find("Model").gameObject.AddComponent<Animation>();
            foreach (string klip in new[] { "Attack", "Walk", "Stand", "Death", "Spell" }) anim.Dodaj(klip, klip == "Attack" ? 1.2f : 1);
        }
        return g;
    }

    static GameObject Model(GameObject g)
    {
        Obiekt.Nowy("Model", g.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().material = new Material { name = g.name };
        return g;
    }

    /// <summary>Blank placeholders for a script's prefab and material fields that are still empty.</summary>
    public static void Wypelnij(MonoBehaviour skrypt)
    {
        // Only public fields that are still null are touched, so values set before this call are
        // kept; fields of other types stay empty.
        foreach (var f in skrypt.GetType().GetFields().Where(f => f.GetValue(skrypt) == null))
            if (f.FieldType == typeof(GameObject)) f.SetValue(skrypt, Model(new GameObject(f.Name)));
            else if (f.FieldType == typeof(Material)) f.SetValue(skrypt, new Material { name = f.Name });
    }

    public static GameObject[] Misje;
    public static GameObject Survival;

    static void RejestrujMisje()
    {
        // Mission prefab i is named with a three-digit count from 1, e.g. index 0 gives
        // "Historia_001".
        Misje = misjeTab.Select((m, i) => MisjaPrefab(m.Split(' '), "Historia_" + (i + 1).ToString("000"))).ToArray();
        // The survival map: the shared one with the player's town hall as its one unit row.
        Survival = MisjaPrefab("Ludzie Arcio 6 1000 600 6 - Ratusz:Wlasne:13:12".Split(' '), "Survival");
    }
}

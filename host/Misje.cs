/*
 * Turns one row of misjeTab into a story mission's prefab: a GameObject holding a disabled Misja
 * and the story script whose type name the caller passes. Wyposaz first gives the script's public
 * fields units, arrays, materials and effects, and then Ustaw overwrites whatever fields the row
 * names. The row's children become tagged child objects placed under the prefab. Its map rows are
 * merged into a copy of the shared Mapa text: scenery goes after the scenery count, units after
 * the last line. Postacie expands each entry, and Postac builds a unit from its jednostkiTab row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>The story missions' prefabs: Misja's values, the story script with its prefab fields, and the children its story turns into units.</summary>
public static partial class Zasoby
{
    // race hero level gold wood buildings [children (or -): Name:tag:x:y[:n, a row of n one step apart],...
    // [the map's rows, the same way, trees and mines tagged Otoczenie (or -) [values: field=value,...]]],
    // one a story mission in order (Historia_001..028).
    static readonly string[] misjeTab =
    {
        "Ludzie Arcio 1 0 0 0 Piechur:Sojusznicze:15:46,Strzelec:Sojusznicze:16:45,Kapitan:Sojusznicze:45:9,Piechur:Sojusznicze:43:8,Piechur:Sojusznicze:47:8,Strzelec:Sojusznicze:44:7,Strzelec:Sojusznicze:46:7,BandytaHerszt:Wrogie:150:95,Bandyta:Wrogie:21:19,Bandyta:Wrogie:23:20,Bandyta:Wrogie:25:19,Bandyta:Wrogie:26:17,Bandyta:Wrogie:21:16",
        "Ludzie Arcio 2 600 300 3 BandytaHerszt:Wrogie:5:52,Bandyta:Wrogie:15:56:7,Bandyta:Wrogie:15:59:7",
        "Ludzie Arcio 2 600 300 4 BandytaHerszt:Sojusznicze:11:55,Bandyta:Sojusznicze:6:58:8,WiezaStrzala:Wrogie:35:15,Piechur:Wrogie:33:12:7,Strzelec:Wrogie:33:18:7,Koszary:Wrogie:61:4",
        "Ludzie Arcio 3 600 300 4 Tartak:Wrogie:44:86,Tartak:Wrogie:60:70,Tartak:Wrogie:75:60,Tartak:Wrogie:90:45,Tartak:Wrogie:100:30,Piechur:Wrogie:60:67:2,Koszary:Wrogie:69:4,Koszary:Wrogie:80:15 Drzewo:Otoczenie:10:91:10,Drzewo:Otoczenie:10:93:10",
        "Ludzie Arcio 3 600 300 5 - Ratusz:Wlasne:26:24,WiezaStrzala:Wlasne:21:14,WiezaStrzala:Wlasne:37:13,WiezaStrzala:Wlasne:37:33,Strzelec:Wlasne:24:28:3 jednostkaNiestandardowa=Rycerz",
        "Ludzie Arcio 4 600 300 5 - - jednostkaNiestandardowa=Rycerz/Demon,swiatlo=Light",
        "Ludzie Arcio 4 600 300 6 - Ratusz:Wlasne:68:18,Koszary:Wlasne:68:24,Farma:Wlasne:73:20,Kopalnia:Otoczenie:70:12,Piechur:Wlasne:60:22:4 jednostkaNiestandardowa=Demon/Chlop",
        "Ludzie Arcio 5 600 300 6 - Ratusz:Wlasne:84:8,Koszary:Wlasne:78:4,Farma:Wlasne:89:12,Kopalnia:Otoczenie:90:4,Krypta:Wrogie:10:6,Krypta:Wrogie:18:10,Krypta:Wrogie:24:4,Ghul:Wrogie:14:8:3,Bies:Wrogie:20:6:2",
        "Ludzie Jasia 5 600 300 6 - Ratusz:Wlasne:30:64,Koszary:Wlasne:25:60,Farma:Wlasne:30:69,Farma:Wlasne:25:72,WiezaStrzala:Wlasne:24:76,Kopalnia:Otoczenie:24:67,Piechur:Wlasne:36:63:4,Rycerz:Wlasne:36:65:4,Strzelec:Wlasne:36:67:4 jednostkaNiestandardowa=Kapitan/Demon/Upior",
        "Ludzie Jasia 6 600 300 6 - Ratusz:Wlasne:112:20,Koszary:Wlasne:112:12,Farma:Wlasne:118:16,Kopalnia:Otoczenie:112:27 jednostkaNiestandardowa=Kapitan/Demon/WiezaDuchow/WiezaStrzala",
        "Ludzie Arcio 6 600 300 6 - Ratusz:Wlasne:44:34,Koszary:Wlasne:46:28,Farma:Wlasne:49:33,Piechur:Wlasne:40:33:3,Strzelec:Wlasne:40:35:3,Krypta:Wrogie:6:74,Krypta:Wrogie:10:78,Rzeznia:Wrogie:4:80,Krypta:Wrogie:9:8,Krypta:Wrogie:5:4,Rzeznia:Wrogie:13:4,Krypta:Wrogie:68:76,Krypta:Wrogie:72:72,Rzeznia:Wrogie:70:80 jednostkaNiestandardowa=Kapitan/Demon/Wampir",
        "Ludzie Arcio 7 600 300 6 - Ratusz:Wlasne:45:28,Koszary:Wlasne:50:24,Farma:Wlasne:50:33,Kopalnia:Otoczenie:40:25,Piechur:Wlasne:42:33:3,Strzelec:Wlasne:42:35:3,Krypta:Wrogie:14:70,Krypta:Wrogie:20:74,Rzeznia:Wrogie:10:76,Ghul:Wrogie:16:66:3 jednostkaNiestandardowa=Demon/Wampir",
        "Ludzie Jasia 7 600 300 6 - Ratusz:Wlasne:8:13,Koszary:Wlasne:8:6,Farma:Wlasne:4:9,WiezaStrzala:Wlasne:12:17,WiezaStrzala:Wlasne:14:8,Strzelec:Wlasne:10:11:4 jednostkaNiestandardowa=Kapitan/Wampir",
        "Ludzie Arcio 8 600 300 0 - Szkielet:Wrogie:30:24:3,Ghul:Wrogie:34:28:2,Ghul:Wrogie:14:45:3,Bies:Wrogie:10:60:3,Szkielet:Wrogie:16:72:3 alarm=True,jednostkaNiestandardowa=BoxCollider/Wampir",
        "Nieumarli ZlyArcio 8 600 300 4 - Ghul:Wlasne:68:12:4,Bies:Wlasne:68:10:2,Koszary:Wrogie:19:72,WiezaStrzala:Wrogie:29:64,Piechur:Wrogie:30:72:3,Strzelec:Wrogie:30:74:2",
        "Nieumarli ZlyArcio 8 600 300 6 - Ghul:Wlasne:82:9:3,Ratusz:Sojusznicze:111:8,Farma:Sojusznicze:117:9,Piechur:Sojusznicze:109:13:2,Strzelec:Sojusznicze:118:13:2",
        "Nieumarli ZlyArcio 9 600 300 6 - Koszary:Wrogie:24:12,Koszary:Wrogie:38:14,WiezaStrzala:Wrogie:31:16,WiezaStrzala:Wrogie:22:5,Ratusz:Wrogie:44:7,Farma:Wrogie:38:6",
        "Nieumarli Garam 9 600 300 6 - Krypta:Wrogie:21:70,Rzeznia:Wrogie:31:70",
        "Nieumarli ZlyArcio 9 600 300 7 - Krypta:Sojusznicze:32:8,Krypta:Sojusznicze:29:24,Nekropolia:Sojusznicze:27:16",
        "Nieumarli ZlyArcio 10 600 300 7 - Twierdza:Wrogie:118:9,Koszary:Wrogie:124:14,Koszary:Wrogie:124:4,Kuznia:Wrogie:130:9,Farma:Wrogie:120:18,WiezaStrzala:Wrogie:112:5,WiezaStrzala:Wrogie:128:18,Nekropolia:Wlasne:20:19,Krypta:Wlasne:24:23,Farma:Wlasne:16:23,Ghul:Wlasne:14:12:3,Bies:Wlasne:14:10:2",
        "Nieumarli ZlyArcio 10 600 300 7 - Koszary:Wlasne:50:78,Piechur:Wlasne:35:71:4,Strzelec:Wlasne:35:73:4,WiezaStrzala:Wrogie:34:48,WiezaStrzala:Wrogie:46:48,Koszary:Wrogie:60:30,Ratusz:Wrogie:78:20",
        "Nieumarli Garam 10 600 300 7 - Nekropolia:Wlasne:12:20,Krypta:Wlasne:16:24,Farma:Wlasne:8:24,Ghul:Wlasne:14:17:3,Ratusz:Wrogie:152:10,Koszary:Wrogie:152:21,WiezaStrzala:Wrogie:146:20",
        "Nieumarli ZlyArcio 10 600 300 7 - Koszary:Wrogie:9:64,Koszary:Wrogie:9:37,Koszary:Wrogie:38:51,Koszary:Wrogie:90:46,Koszary:Wrogie:76:15 lisz=Lisz,jednostkaNiestandardowa=Czarodziejka",
        "Nieumarli ZlyArcio 10 600 300 7 - Nekropolia:Sojusznicze:84:4,Krypta:Sojusznicze:94:11,Farma:Sojusznicze:88:14,Krypta:Sojusznicze:75:10,Ghul:Wlasne:78:16:4,Plugastwo:Wlasne:78:18:2,Koszary:Wrogie:16:4,WiezaStrzala:Wrogie:20:15,WiezaStrzala:Wrogie:18:24,Ratusz:Wrogie:12:27 lisz=Lisz,jednostkaNiestandardowa=Demon",
        "Nieumarli Garam 10 600 300 7 - Nekropolia:Wlasne:12:20,Krypta:Wlasne:16:24,Farma:Wlasne:8:24 lisz=Lisz",
        "Nieumarli Liszu 10 600 300 7 - - wiezaN=WiezaDuchow",
        "Nieumarli ZlyArcio 10 600 300 7 - - lisz=Lisz",
        "Nieumarli ZlyArcio 10 6000 600 7 - Nekropolia:Wlasne:31:21,Krypta:Wlasne:16:86,Krypta:Wlasne:4:86,Krypta:Wlasne:10:94,Cmentarz:Wlasne:16:90,Farma:Wlasne:20:86,Farma:Wlasne:24:86,Farma:Wlasne:20:90,Farma:Wlasne:24:90,Farma:Wlasne:28:86,WiezaDuchow:Wlasne:6:73,WiezaDuchow:Wlasne:14:73,WiezaDuchow:Wlasne:6:77,WiezaDuchow:Wlasne:14:77,WiezaDuchow:Wlasne:5:81,WiezaDuchow:Wlasne:15:81,Ghul:Wlasne:7:84:4,Plugastwo:Wlasne:12:84:2 lisz=Lisz",
    };

    /// <summary>
    /// K is one table row split at spaces: 0 race, 1 hero, 2 hero level, 3 gold, 4 wood, 5 building
    /// limit, 6 children, 7 map rows, 8 field values. SKRYPT is the story script's type name.
    /// </summary>
    static GameObject MisjaPrefab(string[] k, string skrypt)
    {
        var g = new GameObject(skrypt, typeof(Misja));
        // The script's fields get their values here, before Ustaw below, so any value the row
        // names replaces the one Wyposaz chose.
        Wyposaz((MonoBehaviour)g.AddComponent(typeof(Panel).Assembly.GetType(skrypt)));
        var m = g.GetComponent<Misja>();
        // A disabled MonoBehaviour gets no Update calls, so the prefab's Misja does nothing until
        // it is enabled.
        m.enabled = false;
        (m.nazwaRasa, m.nazwaBohater, m.poziomBohater, m.ograniczenieBudynek) = (k[0], k[1], int.Parse(k[2]), int.Parse(k[5]));
        // Gold from k[3] goes into x and wood from k[4] into y.
        m.surowce = new Vector2(F(k[3]), F(k[4]));
        // Where nothing may be built, the hero's death loses the mission.
        m.smiercKoniec = m.ograniczenieBudynek == 0;
        // Only rows with a ninth field carry values. They are applied before any child exists, so
        // they reach only the components on the prefab object itself.
        if (k.Length > 8) Ustaw(g, k[8]);
        foreach (var (nazwa, etykieta, p) in Postacie(k, 6))
        {
            var postac = Obiekt.Nowy(nazwa, g.transform);
            postac.tag = etykieta;
            postac.transform.position = p;
        }
        // A map row tagged Otoczenie (a tree, a mine) joins the map's scenery, the others its units.
        var rzedy = Postacie(k, 7).ToLookup(d => d.etykieta == "Otoczenie");
        // Scenery lines read name;x;y;0, and unit lines add the tag after the name.
        string[] otoczenie = rzedy[true].Select(d => d.nazwa + ";" + d.p.x + ";" + d.p.y + ";0").ToArray();
        string[] mapa = rzedy[false].Select(d => d.nazwa + ";" + d.etykieta + ";" + d.p.x + ";" + d.p.y + ";0").ToArray();
        // The shared Mapa text is copied into a list of lines. l[1] is read as a number N, and the
        // line at index N + 2 holds the number that the scenery rows add to.
        List<string> l = Mapa.text.Split('\n').ToList();
        // Example: if l[1] reads 3, o is 5, l[5] grows by the scenery count, and the scenery lines
        // go in at index 6.
        int o = int.Parse(l[1]) + 2;
        (l[o], l[^1]) = (int.Parse(l[o]) + otoczenie.Length + "", int.Parse(l[^1]) + otoczenie.Length + mapa.Length + "");
        l.InsertRange(o + 1, otoczenie);
        // With no map rows the prefab reuses the shared Mapa asset itself. Otherwise it gets its
        // own TextAsset named after the script, with the unit lines appended after the last line,
        // whose number grew by both counts; for example, 2 scenery and 4 unit rows add 2 to l[o]
        // and 6 to the last line.
        m.misja = otoczenie.Length + mapa.Length == 0 ? Mapa : new TextAsset(string.Join("\n", l.Concat(mapa))) { name = skrypt };
        return g;
    }

    static IEnumerable<(string nazwa, string etykieta, Vector2 p)> Postacie(string[] k, int i) =>
        from d in (k.Length > i && k[i] != "-" ? k[i].Split(',') : new string[0]).Select(d => d.Split(':'))
        from q in Enumerable.Range(0, d.Length > 4 ? int.Parse(d[4]) : 1)
        select (d[0], d[1], new Vector2(F(d[2]) + q, F(d[3])));

    // A story's custom units (and the arrays of them) are units in their own look; its effects are blanks.
    static void Wyposaz(MonoBehaviour s)
    {
        // The checks run in order, so an array type wins over a name, and a name starting with
        // wieza wins over the plain GameObject case. Unit arrays get four units from Postac's
        // default Kapitan row. Material arrays get four materials named after the field plus 0..3.
        // LayerMask arrays get two zero masks. Fields of other types stay as they are.
        foreach (var f in s.GetType().GetFields())
            if (f.FieldType == typeof(GameObject[])) f.SetValue(s, Enumerable.Range(0, 4).Select(i => Postac()).ToArray());
            else if (f.FieldType == typeof(Material[])) f.SetValue(s, Enumerable.Range(0, 4).Select(i => new Material { name = f.Name + i }).ToArray());
            else if (f.FieldType == typeof(LayerMask[])) f.SetValue(s, new LayerMask[2]);
            else if (f.Name is "jednostkaNiestandardowa" or "lisz" or "uber") f.SetValue(s, Postac());
            else if (f.Name.StartsWith("wieza")) f.SetValue(s, Postac("WiezaStrzala"));
            else if (f.FieldType == typeof(GameObject)) f.SetValue(s, Model(new GameObject(f.Name, typeof(ParticleSystem))));
        Wypelnij(s);
    }

    // Fields of the story script or of Misja as its prefab sets them: a GameObject's value is a unit of
    // the table, or an engine component that a blank effect holds; an array's values are split by '/'.
    static void Ustaw(GameObject g, string wartosci)
    {
        // WARTOSCI is comma-separated field=value pairs, for example
        // alarm=True,jednostkaNiestandardowa=BoxCollider/Wampir.
        foreach (string[] u in wartosci.Split(',').Select(u => u.Split('=')))
        {
            // The first component on the prefab that has a public field of that name takes the
            // value, and First throws if none has it.
            Component c = g.GetComponents<Component>().First(c => c.GetType().GetField(u[0]) != null);
            FieldInfo f = c.GetType().GetField(u[0]);
            // A GameObject value names a unit when some jednostkiTab row starts with the name and
            // a space. Otherwise it names an engine component type, so swiatlo=Light gives a new
            // object named after the field holding a Light. Other types go through
            // Convert.ChangeType, so True becomes a bool.
            object Wartosc(Type t, string v) => t != typeof(GameObject) ? Convert.ChangeType(v, t)
                : jednostkiTab.Any(r => r.StartsWith(v + " ")) ? Postac(v) : Model(new GameObject(f.Name, typeof(Light).Assembly.GetType("UnityEngine." + v)));
            if (!f.FieldType.IsArray) { f.SetValue(c, Wartosc(f.FieldType, u[1])); continue; }
            // An array field takes '/'-separated items, each converted on its own, so
            // Kapitan/Demon gives two items in that order.
            string[] v = u[1].Split('/');
            Array a = Array.CreateInstance(f.FieldType.GetElementType(), v.Length);
            for (int i = 0; i < v.Length; i++) a.SetValue(Wartosc(a.GetType().GetElementType(), v[i]), i);
            f.SetValue(c, a);
        }
    }

    /// <summary>
    /// The name is matched with its trailing space, so a row for BandytaHerszt can't answer a
    /// lookup for Bandyta. First throws if no row matches.
    /// </summary>
    static GameObject Postac(string nazwa = "Kapitan") => Jednostka(jednostkiTab.First(r => r.StartsWith(nazwa + " ")).Split(' '));
}

/*
 * Runs one campaign mission: Przygotowanie sets the player's available units and Rozruch starts
 * the scene coroutine H_0 or H_1, chosen by m.historiaId. H_0 stages the opening dialogue at the
 * gate, then starts three loops that run alongside play: Zapora burns the player's race-1 units
 * south of y 67.5 while either of two barrier wizards lives, TworzenieOddzial sends ever more
 * frequent enemy squads north, and Wygrana waits for the enemy side to be empty. H_1 plays the
 * closing dialogue and ends the mission. The shared Misja reference m, set in Przygotowanie, must
 * exist before any other method runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Historia/021")]
[System.Serializable]
public class Historia_021 : Historia
{
    /// <summary>
    /// Prefab and material passed to m.JednostkaNiestandardowa to spawn the three wizards in H_0.
    /// </summary>
    public GameObject jednostkaNiestandardowa;
    public Material jednostkaMaterial;

    private Misja m;

    /// <summary>
    /// Effect prefab that Spal spawns on each unit it burns.
    /// </summary>
    public GameObject spalanie;

    /// <summary>
    /// Scene characters; index 0 is the hero and must exist before BohaterZywot writes to it.
    /// </summary>
    private List<Transform> postac = new List<Transform>();

    public override void Przygotowanie()
    {
        m = GetComponent(typeof(Misja)) as Misja;
        (m.panel.GetComponent<Gracz>()).dostepnosc = new string[] { "Zloto", "Ghul", "Bies", "Ozywianie", "WozMiesa", "Nekromanta", "Atak1", "Obrona1", "Atak2", "Obrona2", "SaleUmarlych", "Plugastwo", "WiezaDuchow", "Piechur", "Strzelec" };
    }
    
    public override void Rozruch()
    {
        // Starts a coroutine by name, so it only works if a method named "H_" plus historiaId
        // exists, for example H_0 when historiaId is 0.
        StartCoroutine("H_" + m.historiaId);
    }
    
    /// <summary>
    /// Places the hero at pozycja, starting hero creation if the player has none yet; callers first
    /// add an entry to postac, as H_1 does.
    /// </summary>
    public override void BohaterZywot(Vector2 pozycja)
    {
        if (!m.panel.GetComponent<Gracz>().bohater)
        {
            StartCoroutine(m.panel.GetComponent<Gracz>().TworzenieBohater(pozycja));
            postac[0] = m.panel.GetComponent<Gracz>().bohater;
        }
        else
        {
            if (!postac[0]) postac[0] = m.panel.GetComponent<Gracz>().bohater;
            postac[0].position = pozycja;
        }
    }
    
    public override IEnumerator H_0()
    {
        m.kamera.position = new Vector3(42.5f, 63.5f, -3.79f);
        m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
        m.panel.transform.position = new Vector2(40.5f, 63);
        postac.Add(m.gracz.bohater);
        postac[0].position = new Vector2(40.5f, 68.5f);
        Transform[] arcymag;
        arcymag = new Transform[2];
        // These two wizards hold the barrier and go only to Zapora; the array is then replaced, so
        // arcymag[0] below is the third wizard.
        arcymag[0] = m.JednostkaNiestandardowa(jednostkaNiestandardowa, jednostkaMaterial, m.wrogie, new Vector2(19.5f, 47.5f));
        arcymag[1] = m.JednostkaNiestandardowa(jednostkaNiestandardowa, jednostkaMaterial, m.wrogie, new Vector2(60.5f, 50.5f));
        StartCoroutine(Zapora(arcymag));
        arcymag = new Transform[1];
        arcymag[0] = m.JednostkaNiestandardowa(jednostkaNiestandardowa, jednostkaMaterial, m.wrogie, new Vector2(40.5f, 65.5f));
        m.panel.Obrot(arcymag[0], postac[0].position);
        m.panel.Obrot(postac[0], arcymag[0].position);
        Transform[] plugastwo;
        plugastwo = new Transform[2];
        plugastwo[0] = m.Nowa(m.plugastwo, m.wlasne, new Vector2(38.5f, 68.5f));
        plugastwo[1] = m.Nowa(m.plugastwo, m.wlasne, new Vector2(42.5f, 68.5f));
        m.panel.Obrot(plugastwo[0], arcymag[0].position);
        m.panel.Obrot(plugastwo[1], arcymag[0].position);
        yield return new WaitForSeconds(m.Tekst("Melfetar", "Welcome Prince! What are you doing here? Shouldn't you prepare for coup?", arcymag[0]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "I have no mood for jokes. Would you let me in? I want to take one artifact and after that I will leave your city.", postac[0]));
        yield return new WaitForSeconds(m.Tekst("Melfetar", "You know, usually I don't admit traitors to " + m.miastoCzarodzieji + " and this time, I think that I won't make exception.", arcymag[0]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "As you wish. Kill him!", postac[0]));
        // For each of the two units the body sets the wizard as target first, and the loop's step
        // part then starts the attack command.
        for (int i = 0; i < 2; StartCoroutine(plugastwo[i].GetComponent<AI>().KomendaAtak()), i++) plugastwo[i].GetComponent<AI>().AtakUstawienia(arcymag[0]);
        // After battle mode is on, the wizard's health is set to 100000 and the scene waits in 0.1
        // s steps until plugastwo[1] no longer exists; plugastwo[0] is not checked.
        m.panel.bitwa = true;
        (arcymag[0].GetComponent(typeof(Dane)) as Dane).zdrowie = 100000;
        while (plugastwo[1]) yield return new WaitForSeconds(0.1f);
        m.panel.bitwa = false;
        yield return new WaitForSeconds(m.Tekst("Melfetar", "Ha! Do you really thought that we didn't prepare something for you? We created special barrier. Until we're here none of undeads will pass this entry.", arcymag[0]));
        postac[0].GetComponent<AI>().AtakUstawienia(arcymag[0]);
        StartCoroutine(postac[0].GetComponent<AI>().KomendaAtak());
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(m.Tekst("Melfetar", "Why you didn't die?", arcymag[0]));
        // The wizard is killed by the script rather than by the hero's attack.
        m.Usmiercenie(arcymag[0]);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(m.Tekst(m.arcio, "So my army will be useless here? It's the best time to use our ally's forces.", postac[0]));
        // Ends the cutscene and starts the victory watcher and the enemy waves, which then run
        // alongside each other.
        m.KoniecHistoria();
        m.panel.Komunikat("Kill wizards");
        StartCoroutine(Wygrana());
        StartCoroutine(TworzenieOddzial());
    }
    
    public override IEnumerator H_1()
    {
        // Gives postac an index 0 so BohaterZywot can assign to it.
        postac.Add(null);
        BohaterZywot(new Vector2(80.5f, 12.5f));
        m.kamera.position = new Vector3(81.5f, 8.5f, -3.79f);
        m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
        // Every own unit except the hero is hidden for the closing scene.
        foreach (Transform jednostka in m.panel.wlasneJednostki)
        {
            if (jednostka != postac[0])
            {
                jednostka.gameObject.SetActive(false);
            }
        }
        Transform obiekt;
        obiekt = m.Nowa(m.kapitan, m.wlasne, new Vector2(78.5f, 10.5f));
        m.panel.Obrot(obiekt, postac[0].position);
        m.panel.Obrot(postac[0], obiekt.position);
        yield return new WaitForSeconds(m.Tekst(m.captain, "City is yours... almost.", obiekt));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "Wizards are dead. I don't need you anymore.", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.captain, "I understand. So now we should head out to Lord Galatos. He doesn't have much time left.", obiekt));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "I'm not going anywhere.", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.captain, "But you promised him that if he support you with his forces then you will give him immortality.", obiekt));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "I will but after his death.", postac[0]));
        m.Wygrana();
    }
    
    /// <summary>
    /// Runs every 0.1 s while at least one unit in tablica still exists; a destroyed Unity object
    /// tests false, so the loop ends once both wizards die.
    /// </summary>
    public IEnumerator Zapora(Transform[] tablica)
    {
        LayerMask maska = m.panel.GetComponent<Gracz>().maskaJednostka;
        while (true)
        {
            bool wynik = false;
            foreach (Transform jednostka in tablica) if (jednostka) wynik = true;
            if (!wynik) break;
            foreach (Transform obiekt in m.panel.wlasneJednostki)
            {
                // Burns units with AI, race 1 and y below 67.5, skipping any with ZlyArcio; y 67.5
                // or more counts as beyond the barrier.
                if (obiekt.GetComponent<AI>() && (obiekt.GetComponent(typeof(Dane)) as Dane).rasa == 1) if (!(obiekt.position.y >= 67.5f) && !(obiekt.GetComponent(typeof(ZlyArcio)) as ZlyArcio)) 
                {
                    StartCoroutine(Spal(obiekt.GetComponent(typeof(Dane)) as Dane));
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
        // Shown once, when no barrier wizard is left.
        m.panel.Komunikat("Destroy enemy base");
    }

    public IEnumerator UsunZListy(Transform obiekt)
    {
        // Removal waits for the end of the frame, so Zapora's foreach over wlasneJednostki is not
        // changed while it enumerates; once removed, the unit is not burned twice.
        yield return new WaitForEndOfFrame();
        m.panel.wlasneJednostki.Remove(obiekt);
    }

    public IEnumerator Spal(Dane dane)
    {
        StartCoroutine(UsunZListy(dane.transform));
        // Damage per tick is fixed at 10% of health at the start, for example 20 for a unit with
        // 200 health, and is applied every 0.1 s until health reaches zero.
        float wartosc = dane.zdrowie * 0.1f;
        GameObject obiekt = Instantiate(spalanie, dane.transform.position, Quaternion.Euler(180, 0, 0));
        // Parented to the unit's first child, so the effect follows the unit.
        obiekt.transform.parent = dane.transform.GetChild(0);
        while (dane.zdrowie > 0)
        {
            dane.Zaatakowano(wartosc, true);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Checks once per second and calls m.PoczatekHistoria when the enemy list is empty.
    /// </summary>
    public IEnumerator Wygrana()
    {
        while (m.panel.wrogieJednostki.Count > 0) yield return new WaitForSeconds(1);
        m.PoczatekHistoria();
    }

    public IEnumerator TworzenieOddzial()
    {
        // Squad make-up: 3 of rycerz in the first row and 4 of czarodziejka in the second, 7 units
        // per wave.
        int[] warunek = new int[] { 3, 4 };
        int czas = 200;
        for (int p = 0; ; p++)
        {
            string[] rodzaj = new string[] { m.rycerz, m.czarodziejka };
            Vector2 pozycja = new Vector2(38.5f, 3);
            Transform[] oddzial = new Transform[warunek[0] + warunek[1]];
            int id = 0;
            for (int i = 0; i < 2; i++)
            {
                for (int q = 0; q < warunek[i]; id++, q++)
                {
                    // Row i is moved down by i and unit q right by q, so the first row fills
                    // (38.5,3) to (40.5,3) and the second (38.5,2) to (41.5,2); the same offset
                    // keeps the shape at the target near (39.5,73).
                    Vector2 kierunek = -Vector2.up * i + Vector2.right * q;
                    oddzial[id] = m.Nowa(rodzaj[i], m.wrogie, pozycja + kierunek);
                    oddzial[id].GetComponent<AI>().KomendaRuch(new Vector2(39.5f, 73) + kierunek);
                }
            }
            (GetComponent(typeof(SI)) as SI).StartCoroutine("ZarzadzanieOddzial", oddzial.ToList<Transform>());
            yield return new WaitForSeconds(czas);
            // No squad is sent once the closing scene has begun.
            if (m.panel.historia) break;
            // The gap shrinks by 10 s per wave, 200, 190 and so on, down to 40 s after 16 waves,
            // and stays at 40 from then on.
            if (czas > 40) czas -= 10;
        }
    }
}

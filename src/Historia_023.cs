/*
 * Runs the scripted story of one mission, driven by the component fetched into m. Przygotowanie
 * must run first: it stores that component and sets the player's list of available options.
 * Rozruch then starts the coroutine named after the story id. H_0 plays the opening dialogue, then
 * starts enemy reinforcement waves and a victory check that waits for every enemy to die. H_1
 * plays a cutscene around the spinning cube object that Kostka spawned during H_0. Both scenes
 * share the postac list and the kostka transform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Historia/023")]
[System.Serializable]
public class Historia_023 : MonoBehaviour
{

    /// <summary>
    /// Prefab and material passed together to m.JednostkaNiestandardowa to spawn the companion held
    /// in postac[1].
    /// </summary>
    public GameObject jednostkaNiestandardowa;
    public Material jednostkaMaterial;

    /// <summary>
    /// Prefab and material for the unit spawned in H_1, which becomes postac[2].
    /// </summary>
    public GameObject lisz;
    public Material liszMaterial;

    /// <summary>
    /// Prefab that Kostka instantiates and keeps in kostka.
    /// </summary>
    public GameObject kostkaObiekt;

    /// <summary>
    /// Only assigned in Przygotowanie, so every other method needs that call to have happened
    /// first.
    /// </summary>
    private Misja m;
    /// <summary>
    /// Speakers by index: 0 is the hero, 1 the companion, 2 the unit spawned in H_1.
    /// </summary>
    private List<Transform> postac;
    private Transform kostka;

    public Historia_023()
    {
        // Created at construction so H_0 can Add to it straight away.
        postac = new List<Transform>();
    }

    public virtual void Przygotowanie()
    {
        m = (Misja)GetComponent(typeof(Misja));
        ((Gracz)m.panel.GetComponent(typeof(Gracz))).dostepnosc = (new string[] { "Zloto", "Ghul", "Bies", "Ozywianie", "WozMiesa", "Nekromanta", "Atak1", "Obrona1", "Atak2", "Obrona2", "Atak3", "Obrona3", "SaleUmarlych", "Plugastwo", "WiezaDuchow", "Zmij" });
    }

    public virtual void Rozruch()
    {
        // Starts the coroutine by name, so historiaId 1 runs H_1; a new story needs a method whose
        // name matches exactly.
        StartCoroutine("H_" + m.historiaId);
    }

    /// <summary>
    /// If the player has no hero, starts its creation and records whatever bohater holds at that
    /// moment. Otherwise it re-reads postac[0] when that reference was destroyed, then moves the
    /// hero to pozycja.
    /// </summary>
    public virtual void BohaterZywot(Vector2 pozycja)
    {
        if (!((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater)
        {
            StartCoroutine(((Gracz)m.panel.GetComponent(typeof(Gracz))).TworzenieBohater(pozycja));
            postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;
        }
        else
        {
            if (!postac[0]) postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;
            postac[0].position = pozycja;
        }
    }

    public virtual IEnumerator H_0()
    {
        m.kamera.position = new Vector3(11.5f, 5.5f, -3.79f);
        m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
        m.panel.transform.position = new Vector2(60, 67);

        postac.Add(m.gracz.bohater);
        postac[0].position = new Vector2(60, 71);
        StartCoroutine(Kostka());

        postac.Add(m.JednostkaNiestandardowa(jednostkaNiestandardowa, jednostkaMaterial, m.sojusznicze, new Vector2(58, 69)));

        // The value m.Tekst returns is used as the wait, so each line of dialogue holds the scene
        // for that long.
        yield return new WaitForSeconds(m.Tekst(m.arcio, "There it is. We're really near...", postac[0]));
        m.kamera.position = new Vector3(61.5f, 66.5f, -3.79f);
        m.panel.Obrot(postac[1], postac[0].position);
        m.panel.Obrot(postac[0], postac[1].position);

        yield return new WaitForSeconds(m.Tekst(m.arcio, m.jasia + "? I'm glad to see you!", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.jasia, "I would like to tell you the same thing...", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "What are you doing here? I was looking for you.", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.jasia, "Of course and by the by you decide to overthrow the king, am I right?", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "What should I tell you?", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.jasia, "Stop this, please! It's not to late!", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "It is to late.", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.jasia, "No it isn't. Just tell me one word and we will leave this lands forever...", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "I can't...", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.jasia, "I will have to kill you...", postac[1]));
        // The companion walks 5 units down. After the text is cleared and 2 seconds pass, she is
        // removed.
        postac[1].GetComponent<AI>().KomendaRuch(postac[1].position - (Vector3)(Vector2.up * 5));
        m.Tekst("", "", null);
        yield return new WaitForSeconds(2);
        Destroy(postac[1].gameObject);
        // Once the story ends, reinforcement waves and the victory check run side by side.
        m.KoniecHistoria();
        StartCoroutine(TworzenieOddzial());
        StartCoroutine(Wygrana());
    }

    public virtual IEnumerator H_1()
    {
        BohaterZywot(new Vector2(13, 8.5f));
        postac[0].rotation = Quaternion.Euler(0, 0, 180);
        m.kamera.position = new Vector3(12.5f, 4.5f, -3.79f);
        m.kamera.rotation = Quaternion.Euler(-40, -26, 40);

        // Every other own unit is hidden, so only the hero stays on screen during the cutscene.
        foreach (Transform jednostka in m.panel.wlasneJednostki)
        {
            if (jednostka != postac[0])
            {
                jednostka.gameObject.SetActive(false);
            }
        }   

        yield return new WaitForSeconds(m.Tekst(m.arcio, "I'm here. What's now?", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "Step into artifact.", null));

        postac[1] = m.JednostkaNiestandardowa(jednostkaNiestandardowa, jednostkaMaterial, m.sojusznicze, new Vector2(7, 4));
        m.Tekst(m.jasia, "No! Stop it!", postac[1]);
        postac[1].GetComponent<AI>().KomendaRuch(new Vector2(10, 7));
        yield return new WaitForSeconds(2);

        yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "She again?! Kill her!", null));
        m.panel.Obrot(postac[1], postac[0].position);
        m.panel.Obrot(postac[0], postac[1].position);

        yield return new WaitForSeconds(m.Tekst(m.arcio, "NO!!!", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.jasia, "You don't leave me any choice, sorry...", postac[1]));

        postac[1].GetComponent<AI>().AtakUstawienia(postac[0]);
        StartCoroutine(postac[1].GetComponent<AI>().KomendaAtak());
        yield return new WaitForSeconds(1);

        AI ai = postac[0].GetComponent<AI>();
        ai.KomendaRuch(new Vector2(10, 8.5f));
        while (ai.ruch) yield return new WaitForFixedUpdate();

        // Clearing the target ends the companion's attack.
        postac[1].GetComponent<AI>().wrog = null;

        m.Tekst(m.zlyDemon, "YES! FINALLY!", null);

        ParticleSystem.EmissionModule emisja = kostka.GetComponent<ParticleSystem>().emission;
        float skala = 1;
        // skala rises by deltaTime from 1 to 6, about 5 seconds. Over that time the cube grows and
        // its emission rises from 20 to 120 per second. The first child is pinned to z = -1 on
        // every frame.
        while (skala < 6)
        {
            kostka.localScale = Vector3.one * skala;
            emisja.rateOverTime = 20 * skala;
            Vector3 v = kostka.GetChild(0).position;
            v.z = -1;
            kostka.GetChild(0).position = v;
            yield return new WaitForEndOfFrame();
            skala += Time.deltaTime;
        }

        // The two characters are repositioned while the cube is at full size. The new unit is
        // appended at index 2, because the list already holds two entries.
        postac[0].GetComponent<Rigidbody>().position = new Vector2(13, 8.5f);
        postac[1].GetComponent<Rigidbody>().position = new Vector2(10, 6);
        postac.Add(m.JednostkaNiestandardowa(lisz, liszMaterial, m.sojusznicze, new Vector2(10, 8.5f)));
        m.panel.Obrot(postac[1], postac[0].position);
        m.panel.Obrot(postac[0], postac[1].position);

        skala = 6;
        // Shrinks at three times the growth speed: 6 down to 0 in about 2 seconds.
        while (skala > 0)
        {
            kostka.localScale = Vector3.one * skala;
            emisja.rateOverTime = 20 * skala;
            Vector3 v = kostka.GetChild(0).position;
            v.z = -1;
            kostka.GetChild(0).position = v;
            yield return new WaitForEndOfFrame();
            skala -= Time.deltaTime * 3;
        }

        m.panel.Obrot(postac[1], postac[0].position);
        m.panel.Obrot(postac[0], postac[1].position);

        yield return new WaitForSeconds(m.Tekst(m.jasia, "What have you done?!", postac[1]));
        m.panel.Obrot(postac[1], postac[2].position);

        yield return new WaitForSeconds(m.Tekst(m.jasia, "I have to announce council about it...", postac[1]));


        m.panel.Obrot(postac[2], postac[1].position);
        postac[1].GetComponent<AI>().KomendaRuch(new Vector2(10, 1.5f));
        yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "I'm afraid that you won't be able to do that...", postac[2]));
        m.panel.Obrot(postac[0], postac[2].position);

        yield return new WaitForSeconds(m.Tekst(m.arcio, "Don't even think to touch her!", postac[0]));
        m.panel.Obrot(postac[2], postac[0].position);

        yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "Since you insist.", postac[2]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "Now it's time for Lavendar.", postac[0]));
        // Zakonczenie
        m.Wygrana();
    }

    public virtual IEnumerator Wygrana()
    {
        // Polls once per second and hands control back to the story when no enemies remain.
        while (m.panel.wrogieJednostki.Count > 0)
            yield return new WaitForSeconds(1);

        m.PoczatekHistoria();
    }

    public virtual IEnumerator TworzenieOddzial()
    {
        // Units of each kind per squad, in the order infantry, archers, cannoneers. The first
        // squad has 3 units: one infantry and two archers.
        int[] warunek = new int[] { 1, 2, 0 };
        int[] aktualnie = new int[3];
        // Number of growth turns a kind needs before its count rises; aktualnie counts those
        // turns.
        int[] wymagania = new int[] { 1, 1, 2 };
        List<Transform> lista = new List<Transform>();
        List<Vector2> pozycje = new List<Vector2>();
        // Each spawn point is paired by index with one of the first five enemy units. A point is
        // dropped once its unit is gone.
        pozycje.Add(new Vector2(9, 62));
        pozycje.Add(new Vector2(9, 35));
        pozycje.Add(new Vector2(38, 49));
        pozycje.Add(new Vector2(90, 44));
        pozycje.Add(new Vector2(76, 13));
        int ilosc = pozycje.Count;

        // Needs at least five enemy units to exist when the waves start.
        for (int i = 0; i < ilosc; i++)
            lista.Add(m.panel.wrogieJednostki[i]);

        int j;
        for (j = 0; ; j++)
        {
            // One wave every 85 seconds.
            yield return new WaitForSeconds(85);

            for (int i = 0; i < ilosc; i++)
                if (!lista[i])
                {
                    pozycje.RemoveAt(i);
                    // Both lists are removed at the same index to keep them paired. The i-- makes
                    // the loop re-check the element that shifted into this slot.
                    lista.RemoveAt(i--);
                    ilosc--;
                }
            if (ilosc == 0)
                yield break;
            // No squad spawns while a story scene is active.
            if (m.panel.historia)
                yield break;

            string[] rodzaj = new string[] { m.piechur, m.strzelec, m.kanonier };
            Vector2 pozycja = pozycje[Random.Range(0, ilosc)];

            // Each kind gets its own row (y minus i), and each unit its own column (x plus q). For
            // example, with {1,2,0} at (9,62): infantry at (9,62), archers at (9,61) and (10,61).
            Transform[] oddzial = new Transform[warunek[0] + warunek[1] + warunek[2]];
            int id = 0;
            for (int i = 0; i < 3; i++)
                for (int q = 0; q < warunek[i]; id++, q++)
                {
                    Vector2 kierunek = -Vector2.up * i + Vector2.right * q;
                    oddzial[id] = m.Nowa(rodzaj[i], m.wrogie, pozycja + kierunek);
                }

            ((SI)GetComponent(typeof(SI))).StartCoroutine("ZarzadzanieOddzial", oddzial.ToList());

            // Growth cycles through unit kinds by wave number: j=0 infantry, j=1 archers, j=2
            // cannoneers, then repeats. The guard skips a kind until the wave number reaches its
            // index, so cannoneers (index 2) only start growing from the third wave on.
            id = j % 3;
            if (j < id)
                continue;
            // Trace: in wave 0 infantry reaches 1 >= 1, so warunek[0] becomes 2. Cannoneers reach
            // 1 in wave 2 and 2 in wave 5, so warunek[2] becomes 1 and they first appear in wave
            // 6.
            if (++aktualnie[id] >= wymagania[id])
            {
                aktualnie[id] = 0;
                warunek[id]++;
            }
        }
    }
    /// <summary>
    /// Spawns the cube flipped by 180 degrees. One second of particles is pre-simulated so the
    /// effect starts already running. The cube then spins about z at 10 degrees per second. The
    /// loop ends once the object is destroyed, because Unity's null check on a destroyed object
    /// returns false.
    /// </summary>
    public virtual IEnumerator Kostka()
    {
        kostka = Instantiate(kostkaObiekt, new Vector3(10, 8.4f, 0), Quaternion.Euler(180, 0, 0)).transform;
        ParticleSystem particle = kostka.GetComponentInChildren<ParticleSystem>();
        particle.Simulate(1);
        particle.Play();

        float obrot = 0;
        while (kostka)
        {
            obrot += Time.deltaTime * 10;
            kostka.rotation = Quaternion.Euler(180, 0, obrot);
            yield return new WaitForEndOfFrame();
        }

    }
}

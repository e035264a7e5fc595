using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Historia/014")]
public class Historia_014 : MonoBehaviour
{
    public GameObject[] jednostkaNiestandardowa;

    public Material[] jednostkaMaterial;

    public GameObject particle;

    public GameObject particle1;

    private Misja m;

    private System.Collections.Generic.List<Transform> postac;

    private Transform[] startowe;

    public Historia_014()
    {
        postac = new System.Collections.Generic.List<Transform>();
    }

    /// <summary>
    /// Must run before Rozruch or any H_ method, because it fills m, which every other method
    /// reads; it caches the Misja component on the same GameObject and sets its alarmZasieg to 12.
    /// </summary>
    public void Przygotowanie()
    {
        m = (Misja)GetComponent(typeof(Misja));
        m.alarmZasieg = 12f;
    }

    public void Rozruch()
    {
        // The coroutine is looked up by name, so historiaId chooses the story step: for example
        // historiaId 2 starts "H_2".
        StartCoroutine("H_" + m.historiaId);
    }

    public void H_0()
    {
        // Sets the panel position and puts the hero, which becomes postac[0], at (38, 2).
        // KoliderBox then runs on m with four bounds, and the step ends at once without waiting.
        m.panel.transform.position = new Vector2(34f, 0f);
        postac.Add(m.gracz.bohater);
        postac[0].position = new Vector2(38f, 2f);
        m.StartCoroutine("KoliderBox", new float[4] { 16f, 26.5f, 26f, 18.5f });
        m.KoniecHistoria();
    }

    /// <summary>
    /// Spawns a five-unit squad near (32, 12), has one of them speak, waits four seconds, then
    /// starts a new KoliderBox and ends the step.
    /// </summary>
    public System.Collections.IEnumerator H_1()
    {
        Transform obiekt = null;
        m.kamera.position = new Vector3(34.5f, 9f, -3.79f);
        m.kamera.rotation = Quaternion.Euler(-40f, -26f, 40f);
        m.alarm = false;
        string[] jednostka = new string[5]
        {
            m.piechur,
            m.piechur,
            m.strzelec,
            m.strzelec,
            m.strzelec
        };
        Vector2[] pozycja = new Vector2[5]
        {
            new Vector2(31f, 13f),
            new Vector2(33f, 13f),
            new Vector2(31f, 11f),
            new Vector2(33f, 11f),
            new Vector2(32f, 11f)
        };
        // The loop counts down from 4 to 0, so obiekt ends as the unit from index 0: a piechur at
        // (31, 13). That unit speaks the line below.
        int i = 4;
        for (; i >= 0; i--)
        {
            obiekt = m.Nowa(jednostka[i], m.wlasne, pozycja[i]);
        }

        // Runs after the squad is spawned, so the new units are in place when the panel searches
        // for enemies.
        m.panel.WyszukiwanieWrogowie();
        m.Tekst(m.footman, "For The Prince!", obiekt);
        yield return new WaitForSeconds(4f);
        m.StartCoroutine("KoliderBox", new float[4] { 16f, 94f, 6f, 85f });
        m.KoniecHistoria();
    }

    /// <summary>
    /// Runs the scripted meeting. It expects postac[0] to be the hero added by H_0, and it appends
    /// the summoned figure as postac[1] and the enemy leader as postac[2]. Later lines index the
    /// list by these positions.
    /// </summary>
    public System.Collections.IEnumerator H_2()
    {
        m.kamera.rotation = Quaternion.Euler(-10f, -45f, 80f);
        // Every enemy unit and every own unit except the hero is hidden, leaving only the hero on
        // screen for the walk.
        foreach (Transform jednostka in m.panel.wrogieJednostki)
        {
            jednostka.gameObject.SetActive(false);
        }

        foreach (Transform jednostka in m.panel.wlasneJednostki)
        {
            if (!(jednostka == postac[0]))
            {
                jednostka.gameObject.SetActive(false);
            }
        }

        // Started by name so that StopCoroutine with the same string can end it; a coroutine
        // started from an IEnumerator value cannot be stopped by name.
        StartCoroutine("SledzenieKamera", postac[0]);
        AI ai = (postac[0].GetComponent(typeof(AI)) as AI);
        ai.KomendaRuch(new Vector2(8f, 92f));
        // Checks ai.ruch once per fixed update and holds the scene until the move to (8, 92) is
        // finished.
        while (ai.ruch)
        {
            yield return new WaitForFixedUpdate();
        }

        StopCoroutine("SledzenieKamera");
        m.kamera.rotation = Quaternion.Euler(-40f, -26f, 40f);
        m.kamera.position = new Vector3(8.5f, 89f, -3.79f);
        postac.Add(UnityEngine.Object.Instantiate(jednostkaNiestandardowa[0], new Vector2(4f, 92f), Quaternion.identity).transform);
        // The newly created object is taken out of panel.wlasneJednostki straight after
        // Instantiate, so later passes over that list leave it out.
        m.panel.wlasneJednostki.Remove(postac[1]);
        m.panel.Obrot(postac[1], postac[0].position);
        m.panel.Obrot(postac[0], postac[1].position);
        // m.Tekst returns a number that serves as the wait, so each line of dialogue holds the
        // scene for as long as Tekst reports.
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "What is your desire?", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "Is that you?", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "Power, isn't it. You just want to rule your lands, it's understandable. After you become a king, everybody will show you more respect.", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "What are you talking about?", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "Don't try to fool me. I know everything. Knowledge is my power.", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "I heard that you can help me kill " + m.zlyWampir + ".", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "You're not alone. That makes sense now.", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "Listen to me! It was a true?", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "It doesn't matter. Tell me what you want?", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "Strength... a lot of strength. Enough to kill " + m.zlyWampir + ".", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "I understand. What will you give me in exchange?", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "Soul?", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "I don't need her. After you become a king you will transfer knowledge of your kingdom to me. What do you think?", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "Okay, I agree but you won't have anything from it. I don't have chance to be a king.", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "We will see...", postac[1]));
        // This line is not awaited. Instead, the particle effect and the wait below both use czas,
        // so the effect is destroyed after 7 seconds, just as the scene moves on.
        m.Tekst(m.unknown, "Finally...", null);
        int czas = 7;
        UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(particle, postac[0].position + new Vector3(0f, 0.5f), particle.transform.rotation), czas);
        yield return new WaitForSeconds(czas);
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "Done.", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "I feel so strong...", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "I hope that you didn't forget about our deal.", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "Hmmm... another guest...", postac[1]));
        postac.Add(m.JednostkaNiestandardowa(jednostkaNiestandardowa[1], jednostkaMaterial[1], m.wrogie, new Vector2(6.5f, 94f)));
        // The handle is kept so that startSpeed can be raised later and the effect stopped and
        // destroyed.
        ParticleSystem part = UnityEngine.Object.Instantiate(particle1, postac[2].position, particle.transform.rotation).GetComponent(typeof(ParticleSystem)) as ParticleSystem;
        // Five bies units stand in a row at y = 95.5 from x = 4.5 to 8.5, and each is turned −90°
        // about z.
        Vector2[] pozycja = new Vector2[5]
        {
            new Vector2(4.5f, 95.5f),
            new Vector2(5.5f, 95.5f),
            new Vector2(6.5f, 95.5f),
            new Vector2(7.5f, 95.5f),
            new Vector2(8.5f, 95.5f)
        };
        Transform[] tablica = new Transform[5];
        int i = 0;
        while (i < 5)
        {
            tablica[i] = m.Nowa(m.bies, m.wrogie, pozycja[i]);
            tablica[i].rotation = Quaternion.Euler(0f, 0f, -90f);
            i++;
        }

        m.panel.Obrot(postac[1], postac[2].position);
        m.panel.Obrot(postac[2], postac[1].position);
        m.panel.Obrot(postac[0], postac[2].position);
        yield return new WaitForSeconds(m.Tekst(m.zlyWampir, m.demonOko + " you betrayed me! You will regret it!", postac[2]));
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "You know me. For me only one thing is important. Knowledge is everything I need and...", postac[1]));
        // Runs alongside the dialogue. It lowers the light intensity by 1.0 in total, and the
        // Swiatlo(1) call further down restores it.
        StartCoroutine(Swiatlo(-1));
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "Don't forget about it who made you strong!", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "... Yes... You failed... You disappointed me... I don't need you anymore...", postac[1]));
        m.Tekst(m.zlyWampir, "Traitor!", postac[2]);
        // Speeds the effect up fourfold for five seconds. It then stops emitting and waits two
        // more seconds before the object is destroyed.
        part.startSpeed *= 4f;
        yield return new WaitForSeconds(5f);
        part.Stop();
        yield return new WaitForSeconds(2f);
        UnityEngine.Object.Destroy(part.gameObject);
        StartCoroutine(Swiatlo(1));
        m.panel.Obrot(postac[1], postac[0].position);
        m.panel.Obrot(postac[0], postac[1].position);
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "You wanted to kill him, right? You won't have better chance.", postac[1]));
        yield return new WaitForSeconds(m.Tekst(m.arcio, "Prepare to die!", postac[0]));
        m.panel.Obrot(postac[2], postac[0].position);
        m.panel.Obrot(postac[0], postac[2].position);
        m.Tekst(string.Empty, string.Empty, null);
        // The enemy search is run again after the facing changes, followed by five seconds before
        // postac[2] is killed through Usmiercenie.
        m.panel.WyszukiwanieWrogowie();
        yield return new WaitForSeconds(5f);
        m.Usmiercenie(postac[2]);
        m.panel.Obrot(postac[1], postac[0].position);
        // Sets each bies unit's wrog to null so that none of them keeps the hero as its target.
        i = 0;
        while (i < 5)
        {
            (tablica[i].GetComponent(typeof(AI)) as AI).wrog = null;
            i++;
        }

        yield return new WaitForSeconds(2f);
        yield return new WaitForSeconds(m.Tekst(m.arcio, "Why they stopped attacking me?", postac[0]));
        yield return new WaitForSeconds(m.Tekst(m.unknown, "From now on they on your command.", null));
        m.panel.Obrot(postac[1], postac[0].position);
        m.panel.Obrot(postac[0], postac[1].position);
        yield return new WaitForSeconds(m.Tekst(m.demonOko, "Do not make me wait boy or maybe I should call you king.", postac[1]));
        m.Wygrana();
    }

    public System.Collections.IEnumerator Swiatlo(int mnoznik)
    {
        // Changes only the first Light that FindObjectOfType returns. The loop makes 50 steps of
        // 0.02 times mnoznik, a total of ±1.0, which takes about one second at Unity's default
        // fixed step of 0.02 s.
        Light swiatlo = UnityEngine.Object.FindObjectOfType(typeof(Light)) as Light;
        int i = 0;
        while (i < 50)
        {
            swiatlo.intensity += 0.02f * (float)mnoznik;
            yield return new WaitForFixedUpdate();
            i++;
        }
    }

    public System.Collections.IEnumerator SledzenieKamera(Transform obiekt)
    {
        // Never ends by itself; H_2 ends it with StopCoroutine after the walk.
        while (true)
        {
            // Subtracting (−2.5, 1, 3.79) moves the camera by (+2.5, −1, −3.79) from the target.
            // For example, a hero at (8, 92, 0) puts the camera at (10.5, 91, −3.79), which
            // matches the fixed camera z used elsewhere.
            m.kamera.position = obiekt.position - new Vector3(-2.5f, 1f, 3.79f);
            yield return new WaitForFixedUpdate();
        }
    }
}

/*
 * Runs one hero's three active spells and a passive bonus. Poczatek must run first: it stores the
 * Gracz and Panel that every other method uses, fills the hero's cooldown and mana arrays, and
 * dims the passive icon. Czar sends spell 0 into a targeting mode: Update waits for a click, and
 * Lecz then moves the hero within range and applies the effect. Spells 1 and 2 take effect at
 * once. Each spell that succeeds calls WlaczPasywa and starts its own cooldown on the mission.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class Arcio : MonoBehaviour
{
    public GameObject leczenie;
    public GameObject wskrzeszenieEfekt;
    public GameObject wzmocnieniePancerza;

    private int cios;
    private bool lecz;
    private Gracz gracz;
    private Text[] tekst;
    private Panel panel;

    public virtual IEnumerator Poczatek(Gracz skrypt)
    {
        gracz = skrypt;
        panel = ((Panel)gracz.GetComponent(typeof(Panel)));
        gracz.bohaterCzas = new int[] { 10, 50, 120 };
        gracz.bohaterMana = new float[] { 250f, 0f };
        gracz.bohaterWymaganiaMana = new int[] { 70, 40, 200 };
        yield return new WaitForEndOfFrame();
        // Slot 3 is the passive's icon. Half alpha shows it is inactive, and Pasywa raises it to
        // full alpha while charges remain.
        Color kolor = gracz.oknoBohaterCzar[3].color;
        kolor.a = 0.5f;
        gracz.oknoBohaterCzar[3].color = kolor;

        yield break;
    }
    public virtual void Czar(int i)
    {
        // Setting this flag makes a running Lecz coroutine stop its walk toward an earlier target.
        gracz.anulowano = true;
        if (i == 0)
        {
            StartCoroutine(Leczenie(true));
            panel.Komunikat("Choose target");
        }
        if (i == 1)
            WzmocnieniePancerza(i);
        if (i == 2)
            StartCoroutine(Wskrzeszenie());
    }
    public virtual void Update()
    {
        // A touch count of two or more is skipped, so multi-touch gestures do not pick a heal
        // target.
        if (lecz && Input.GetMouseButtonDown(0) && Input.touchCount < 2)
            StartCoroutine(Lecz(gracz.CzarWskazywaniePunkt(gracz.maskaJednostka).transform));
    }
    public virtual IEnumerator Leczenie(bool wynik)
    {
        // The flag is set only after the frame ends. The click that chose the spell is then not
        // read by Update as the target pick in that same frame.
        yield return new WaitForEndOfFrame();
        lecz = wynik;
        panel.blokada = wynik;
        yield break;
    }
    public virtual void OnDestroy()
    {
        // If the hero is destroyed during targeting, the panel lock is released here.
        if (lecz)
            panel.blokada = false;
    }
    public virtual IEnumerator Lecz(Transform obiekt)
    {
        StartCoroutine(Leczenie(false));
        if (!obiekt)
            yield break;
        Dane dane = ((Dane)obiekt.transform.GetComponent(typeof(Dane)));
        float rodzaj = -1;
        // Enemies are valid only when undead (rasa 1), and they get a positive factor of 0.8.
        // Friendly living units keep -1, so Zaatakowano gets a negative amount. At spell level 2
        // the base is 200 + 2 * 60 = 320: an ally gets -320 and an undead enemy gets 256.
        if (obiekt.tag == "Wrogie")
            if (dane.rasa == 1)
                rodzaj = 0.8f;
            else yield break;
        else
            if (dane.rasa == 1)
            {
                panel.Komunikat("Can't cast on undead friendly unit.");
                yield break;
            }
        if (obiekt == this.transform)
        {
            panel.Komunikat("Can't cast on himself");
            yield break;
        }
        // The full-health check applies only to friendly targets, because rodzaj is still -1 for
        // them.
        if (!((rodzaj >= 0)) && dane.zdrowie == dane.maksymalneZdrowie)
        {
            panel.Komunikat("This unit have full HP");
            yield break;
        }
        gracz.anulowano = false;
        int zasieg = 4;
        AI ai = ((AI)this.GetComponent(typeof(AI)));
        Vector2 pozycja;
        int i;
        // The move order is re-sent with the target's current position after every 50 fixed steps
        // without reaching range 4. The wait ends early when Czar sets anulowano.
        if (Vector2.Distance(this.transform.position, obiekt.position) > zasieg)
        {
            do
            {
                pozycja = obiekt.position;
                ai.KomendaRuch(pozycja);
                i = 0;
                while (i < 50)
                {
                    if (Vector2.Distance(this.transform.position, pozycja) < zasieg)
                    {
                        break;
                    }
                    if (gracz.anulowano)
                        yield break;
                    yield return new WaitForFixedUpdate();
                    i++;
                }
            }
            while (i >= 50);
            ai.ruch = false;
        }
        float wartosc = (rodzaj * (200 + (gracz.bohaterZaklecie[0] * 60)));
        GameObject efekt = GameObject.Instantiate(leczenie, obiekt.transform.position, Quaternion.Euler(-90, 0, 0));
        dane.Zaatakowano(wartosc, true);
        // After a heal, health above the maximum is cut back to the maximum and the bar is
        // refreshed.
        if (!(dane.zdrowie <= dane.maksymalneZdrowie))
        {
            dane.zdrowie = dane.maksymalneZdrowie;
            dane.PasekOdswiez();
        }
        GameObject.Destroy(efekt, 1.2f);
        StartCoroutine(Efekt(efekt.transform, obiekt.transform));
        WlaczPasywa();
        panel.misja.StartCoroutine("BohaterCzasCzar", 0);
        yield break;
    }
    public virtual IEnumerator Efekt(Transform obiekt, Transform rodzic)
    {
        // The effect follows the target until it is destroyed 1.2 s later. If the target
        // disappears first, the effect stays where it was.
        while (obiekt)
        {
            if (rodzic)
                obiekt.position = rodzic.position;
            yield return new WaitForFixedUpdate();
        }
        yield break;
    }
    public virtual IEnumerator Wskrzeszenie()
    {
        Collider2D[] hits = Physics2D.OverlapBoxAll(this.transform.position, (new Vector2(10, 10) * panel.skala), 0);
        List<Transform> ozywione = new List<Transform>();
        // Each spell level adds three bodies to the cap. Level 1 allows 4 + 3 = 7 of the colliders
        // found in the box that are not tagged "Wrogie".
        int limit = 4 + (gracz.bohaterZaklecie[2] * 3);
        for (int a = 0, ilosc = hits.Length; a < ilosc; a++)
            if (hits[a].transform.tag != "Wrogie")
            {
                GameObject.Destroy(GameObject.Instantiate(wskrzeszenieEfekt, hits[a].transform.position, Quaternion.Euler(-90, 0, 0)), 0.8f);
                ozywione.Add(hits[a].transform);
                limit--;
                if (limit == 0)
                {
                    break;
                }
            }
        // When nothing is found, there is no passive and no cooldown.
        if (ozywione.Count == 0)
        {
            panel.Komunikat("Lack of allied dead body");
            yield break;
        }
        WlaczPasywa();
        yield return new WaitForSeconds(0.8f);
        foreach (Transform obiekt in ozywione)
        {
            // Each body is replaced by a new unit of the type given by its name, with the same tag
            // and position.
            panel.TworzenieJednostka(panel.IdJednostka(obiekt.name), obiekt.tag, obiekt.position);
            GameObject.Destroy(obiekt.gameObject);
        }
        panel.misja.StartCoroutine("BohaterCzasCzar", 2);
        yield break;
    }
    public virtual void WzmocnieniePancerza(int i)
    {
        Transform obiekt = GameObject.Instantiate(wzmocnieniePancerza, this.transform.position, Quaternion.Euler(-90, 0, 0)).transform;
        obiekt.parent = this.transform;
        Dane dane = ((Dane)this.GetComponent(typeof(Dane)));
        dane.niesmiertelnosc = true;
        // Level 2 gives 14 + 2 * 3 = 20 seconds. Immunity and the attached effect both end after
        // the same delay.
        int zwloka = 14 + (gracz.bohaterZaklecie[1] * 3);
        Invoke("ZakonczWzmocnienie", zwloka);
        GameObject.Destroy(obiekt.gameObject, zwloka);
        WlaczPasywa();
        panel.misja.StartCoroutine("BohaterCzasCzar", 1);
    }
    public virtual void ZakonczWzmocnienie()
    {
        Dane dane = ((Dane)this.GetComponent(typeof(Dane)));
        dane.niesmiertelnosc = false;
    }
    public virtual void WlaczPasywa()
    {
        if (gracz.bohaterZaklecie[3] >= 0)
            if (cios > 0)
                cios = 3;
            else
                StartCoroutine(Pasywa());
    }
    public virtual IEnumerator Pasywa()
    {
        cios = 3;
        Color kolor = gracz.oknoBohaterCzar[3].color;
        kolor.a = 1;
        gracz.oknoBohaterCzar[3].color = kolor;

        AI ai = ((AI)this.GetComponent(typeof(AI)));
        // The bonus is taken off again when the loop ends, so it is added exactly once per run. At
        // level 0 it is 20.
        int wartosc = 20 + (gracz.bohaterZaklecie[3] * 4);
        ai.obrazenia = (ai.obrazenia + wartosc);
        while ((cios > 0))
        {
            yield return new WaitForSeconds(0.1f);
            // The state is checked every 0.1 s. After a charge is spent, the wait of twice the
            // attack speed keeps one attack from using several charges.
            if (!ai.atak)
                continue;
            cios -= 1;
            if ((cios > 0))
                yield return new WaitForSeconds((ai.predkoscAtak * 2));

        }
        kolor = gracz.oknoBohaterCzar[3].color;
        kolor.a = 0.5f;
        gracz.oknoBohaterCzar[3].color = kolor;

        ai.obrazenia = (ai.obrazenia - wartosc);
        yield break;
    }
}

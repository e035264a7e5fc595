/*
 * Drives a hero with three targeted spells and a passive heal. Poczatek must run first: it stores
 * the Gracz and its Panel, sets per-spell values and may start the heal. Czar arms a spell, and
 * Update turns the next left click into a terrain point and starts the armed cast. Each cast
 * disarms itself, may walk the hero into range, applies its effect and starts a BohaterCzasCzar
 * coroutine on the Misja with the spell's index; bohaterZaklecie levels scale each effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Garam : MonoBehaviour
{
    public GameObject rojObiekt;
    public GameObject tworzenieObiekt;
    public GameObject wzmocnienieObiekt;
    public Material ghoulMaterial;
    public GameObject kometaObiekt;
    /// <summary>
    /// These flags mark an armed spell; panel.blokada is set and cleared with them.
    /// </summary>
    bool roj;
    bool armia;
    Transform rojInstancja;
    Gracz gracz;
    Panel panel;
    GameObject kometaInstancja;
    bool kometa;

    public virtual void Poczatek (Gracz skrypt)
    {
        gracz = skrypt;
        panel = gracz.GetComponent(typeof(Panel)) as Panel;
        gracz.bohaterCzas = new int[]{10, 60, 100};
        gracz.bohaterMana = new float[]{240,0};
        gracz.bohaterWymaganiaMana = new int[]{70,90,150};
        // A negative level at index 3 leaves the passive heal unstarted.
        if (gracz.bohaterZaklecie[3] < 0) return;
        // This is the heal per second; for example, level 2 gives 5 + 3 = 8.
        float wydajnosc = 5+gracz.bohaterZaklecie[3] * 1.5f;
        StartCoroutine(SprawdzaniePasywa(wydajnosc,GetComponent<AI>(),GetComponent<Dane>()));
    }
    public virtual void Czar(int i)
    {
        gracz.anulowano = true;
        if (i == 0)
        {
            StartCoroutine(Roj(true));
            panel.Komunikat("Choose place");
        }
        if (i == 1)
        {
            StartCoroutine(Armia(true));
            panel.Komunikat("Choose place");
        }
        if (i == 2)
        {
            StartCoroutine(Kometa(true));
            panel.Komunikat("Choose place");
        }
    }
    public virtual void Update ()
    {
        // The else chain binds to the inner if, so one click casts at most one armed spell,
        // checked in the order swarm, comet, army, at the raycast hit on gracz.maskaTeren.
        if(Input.GetMouseButtonDown(0) && Input.touchCount < 2) if (roj) StartCoroutine(RzutRoju(gracz.WskazanieObiekt(Input.mousePosition,gracz.maskaTeren).point));
        else if (kometa) StartCoroutine(RzutKometa(gracz.WskazanieObiekt(Input.mousePosition, gracz.maskaTeren).point));
        else if (armia) StartCoroutine(PrzywolanieArmii(gracz.WskazanieObiekt(Input.mousePosition, gracz.maskaTeren).point));
    }
    public virtual IEnumerator Roj(bool wynik)
    {
        // The flag turns on only after this frame ends, so a mouse press in the same frame is not
        // taken as the target.
        yield return new WaitForEndOfFrame();
        roj = wynik;
        panel.blokada = wynik;
    }
    public virtual void OnDestroy()
    {
        // Releases the panel block if the hero is destroyed with a spell armed.
        if (roj || armia || kometa) panel.blokada=false;
        if (rojInstancja) Destroy(rojInstancja.gameObject);
        if (kometaInstancja) Destroy(kometaInstancja);
    }
    public virtual IEnumerator RzutRoju(Vector2 punkt)
    {
        StartCoroutine(Roj(false));
        gracz.anulowano = false;
        int zasieg = 5;
        AI ai = GetComponent<AI>();
        // When out of range, the move order is reissued every 50 physics steps until the hero is
        // within 5, and then its movement is stopped. Setting gracz.anulowano meanwhile ends the
        // cast with no effect.
        if(Vector2.Distance(transform.position,punkt) > zasieg) while (true)
        {
            ai.KomendaRuch(punkt);
            int i =0;
            while(i < 50)
            {
                if (Vector2.Distance(transform.position, punkt) < zasieg)
                {
                    break;
                }
                if (gracz.anulowano) yield break;
                yield return new WaitForFixedUpdate();
                i++;
            }
            if (i < 50)
            {
                ai.ruch = false;
                break;
            }
        }
        // For example, level 2 gives 140 + 80 = 220 damage.
        int wartosc = 140 + (gracz.bohaterZaklecie[0] * 40);
        Transform efekt = Instantiate(rojObiekt).transform;
        rojInstancja = efekt;
        Obrazenia obrazenia = efekt.GetComponent<Obrazenia>();
        obrazenia.wartosc = wartosc;
        obrazenia.panel = panel;
        panel.misja.StartCoroutine("BohaterCzasCzar", 0) ;
        StartCoroutine(RuchRoju(transform.position, punkt));
    }
    public virtual IEnumerator RuchRoju(Vector2 start, Vector2 koniec)
    {
        Destroy(rojInstancja.gameObject, 3);
        // Only the direction of the click counts, so the swarm travels 5 units from the start; a
        // click exactly on the start gives a zero direction and no travel.
        koniec = start + ((koniec - start) * 100).normalized * 5;
        float postep = 0;
        while(true)
        {
            // Rising by 2 per second, postep reaches 1 in about half a second, well before the
            // 3-second destroy.
            postep += Time.deltaTime * 2;
            rojInstancja.position = Vector2.Lerp(start, koniec, postep);
            yield return new WaitForEndOfFrame();
            if (postep >= 1f || !rojInstancja)
            {
                break;
            }
        }
    }
    public virtual IEnumerator Efekt(Transform obiekt, Transform rodzic)
    {
        // Keeps obiekt on rodzic's position each physics step until obiekt is destroyed; if rodzic
        // goes first, obiekt stays where it is.
        while(obiekt)
        {
            if (rodzic) obiekt.position = rodzic.position;
            yield return new WaitForFixedUpdate();
        }
    }
    public virtual IEnumerator Kometa(bool wynik)
    {
        yield return new WaitForEndOfFrame();
        kometa = wynik;
        panel.blokada = wynik;
    }
    public virtual IEnumerator RzutKometa(Vector3 punkt)
    {
        StartCoroutine(Kometa(false));
        panel.misja.StartCoroutine("BohaterCzasCzar", 2);
        float etap = 0;
        Vector3 cel = punkt;
        // The comet starts 5 left and 5 up of the target at z -7 and reaches it after mnoznik
        // seconds.
        punkt = new Vector3(punkt.x - 5, punkt.y + 5, -7);
        kometaInstancja = Instantiate(kometaObiekt);
        int mnoznik = 1;
        while (etap < mnoznik)
        {
            kometaInstancja.transform.position = Vector3.Lerp(punkt, cel, etap / mnoznik);
            etap += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // On impact the particles are turned over and spread as a hemisphere.
        kometaInstancja.transform.rotation = Quaternion.Euler(180, 0, 0);
        ParticleSystem.ShapeModule psm = kometaInstancja.GetComponent<ParticleSystem>().shape;
        psm.shapeType = ParticleSystemShapeType.Hemisphere;
        int wartosc = 150 + (gracz.bohaterZaklecie[2] * 50);
        foreach (Transform wrog in panel.wrogieJednostki)
        {
            // Damage goes to non-building enemies within 5.5 of the impact by x/y distance; level
            // 1 deals 200.
            if(!wrog.GetComponent<Dane>().budynek && !(Vector2.Distance(wrog.position, cel) >= 5.5f))
            {
                panel.Atak(wrog, wartosc, true);
            }
        }
        Destroy(kometaInstancja, 3);
    }
    public virtual IEnumerator Armia(bool wynik)
    {
        yield return new WaitForEndOfFrame();
        armia = wynik;
        panel.blokada = wynik;
    }
    public virtual IEnumerator PrzywolanieArmii(Vector2 punkt)
    {
        StartCoroutine(Armia(false));
        gracz.anulowano = false;
        int zasieg = 5;
        AI ai = GetComponent<AI>();
        if (Vector2.Distance(transform.position, punkt) > zasieg) while (true)
        {
            ai.KomendaRuch(punkt);
            int i = 0;
            while (i < 50)
            {
                if (Vector2.Distance(transform.position, punkt) < zasieg)
                {
                    break;
                }
                if (gracz.anulowano) yield break;
                yield return new WaitForFixedUpdate();
                i++;
            }
            if (i < 50)
            {
                ai.ruch = false;
                break;
            }
        }
        // This multiplier applies to size, damage and health; for example, level 2 gives 1.5.
        float wartosc = 1 + (gracz.bohaterZaklecie[1] * 0.25f);
        for(int i = 0;i<2;i++)
        {
            // Passing this hero's tag spawns the two type-19 units on its side.
            Transform obiekt = panel.TworzenieJednostka(19, tag, punkt);
            obiekt.GetComponentInChildren<Renderer>().material = ghoulMaterial;
            obiekt.transform.localScale = obiekt.transform.localScale * wartosc;
            ai = obiekt.GetComponent<AI>();
            // Smierc runs after 40 s and the object is destroyed at 40 s, so a summon lasts at
            // most that long.
            ai.Invoke("Smierc",40);
            ai.obrazenia = ai.obrazenia * wartosc;
            obiekt.GetComponent<Dane>().zdrowie = obiekt.GetComponent<Dane>().zdrowie * wartosc;
            Destroy(obiekt.gameObject, 40);
        }
        Destroy(Instantiate(tworzenieObiekt, punkt, Quaternion.Euler(-90,0,0)),5);
        panel.misja.StartCoroutine("BohaterCzasCzar",1);
    }
    public virtual IEnumerator SprawdzaniePasywa(float wartosc, AI ai, Dane dane)
    {
        while(true)
        {
            // Healing pauses while the hero has a target and for 5 s after it clears; otherwise
            // health rises by wartosc each second, capped at maksymalneZdrowie.
            if(ai.wrog)
            {
                while (ai.wrog) yield return new WaitForSeconds(0.1f);
                yield return new WaitForSeconds(5);
            }
            yield return new WaitForSeconds(1);
            dane.zdrowie = dane.zdrowie + wartosc;
            if (dane.zdrowie > dane.maksymalneZdrowie) dane.zdrowie = dane.maksymalneZdrowie;
        }
    }
}

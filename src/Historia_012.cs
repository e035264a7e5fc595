/*
 * Scripts one mission of the Historia story system, which runs in one of two modes. Rozruch starts
 * the coroutine named "H_" plus the mission's historiaId, and every step works through the Misja
 * component that Przygotowanie caches. H_0 plays an opening dialogue, pans the camera and then
 * starts three loops: crypt spawning, periodic squad waves and a victory check. When no enemy
 * units remain, the victory check calls PoczatekHistoria. H_1 is a closing cutscene that hides the
 * armies, stages the hero's death and ends with Wygrana.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
[AddComponentMenu("Historia/012")]
public class Historia_012 : Historia
{
    public GameObject[] jednostkaNiestandardowa;
    public Material[] jednostkaMaterial;
    public GameObject efektOgnia;

    private int cel = 10;
    private int licznik;
    private Misja m;
    /// <summary>
    /// Cutscene actors by slot. In H_0, slot 0 is the hero, slot 1 the allied custom unit and slot
    /// 2 the footman. In H_1, slot 1 is reused for the footman and later the vampire.
    /// </summary>
    private List<Transform> postac = new List<Transform>();
    private Transform[] startowe;

    public override void Przygotowanie()
    {
        // Must run before the other methods, since every one of them reads this.m.
        this.m = (Misja) this.GetComponent(typeof (Misja));
        ((Gracz) this.m.panel.GetComponent(typeof (Gracz))).dostepnosc = new string[]
        {
            "Zloto", "Piechur", "Strzelec", "Ozywianie", "Czarodziejka", "Atak1", "Obrona1", "Atak2",
            "Obrona2", "Atak3", "Obrona3", "Kanonier", "Twierdza", "WiezaStrzala", "Rycerz", "Helikopter"
        };
    }

    public override void Rozruch()
    {
        // The coroutine is started by its string name, so a historiaId with no matching H_ method
        // starts nothing.
        StartCoroutine("H_" + this.m.historiaId);
    }

    /// <summary>
    /// Either creates the hero at pozycja or moves the existing one there. In both branches slot 0
    /// of postac must already exist, because the list indexer only overwrites and never appends.
    /// </summary>
    public override void BohaterZywot(Vector2 pozycja)
    {
        if (!((Gracz) this.m.panel.GetComponent(typeof (Gracz))).bohater)
        {
            // TworzenieBohater is a coroutine, so bohater is read right after it starts. It holds
            // whatever that coroutine has set up to its first yield.
            this.StartCoroutine((((Gracz) this.m.panel.GetComponent(typeof (Gracz))).TworzenieBohater(pozycja)));
            this.postac[0] = ((Gracz) this.m.panel.GetComponent(typeof (Gracz))).bohater;
        }
        else
        {
            // Refreshes a slot whose Transform has been destroyed, which Unity's overloaded bool
            // treats as false.
            if (!this.postac[0])
                this.postac[0] = ((Gracz) this.m.panel.GetComponent(typeof (Gracz))).bohater;
            this.postac[0].position = pozycja;
        }
    }

    public override IEnumerator H_0()
    {
        this.m.kamera.position = new Vector3(74.5f, 0.5f, -3.79f);
        this.m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
        this.m.panel.transform.position = new Vector2(42.5f, 31.5f);
        // The Add order here fixes the slot indices used by every later postac access in H_0.
        this.postac.Add(this.m.gracz.bohater);
        this.postac[0].position = new Vector2(71, 3.5f);
        this.postac.Add(
           this.m.JednostkaNiestandardowa(
              this.jednostkaNiestandardowa[0], this.jednostkaMaterial[0],
              this.m.sojusznicze, new Vector2(72.5f, 6)
           )
        );
        this.postac.Add(this.m.Nowa(this.m.piechur, this.m.wlasne, new Vector2(74, 4)));
        this.m.panel.Obrot(this.postac[0], this.postac[1].position);
        this.m.panel.Obrot(this.postac[2], this.postac[0].position);
        this.m.panel.Obrot(this.postac[1], this.postac[0].position);
        // Tekst returns a duration, and each line waits for it so the dialogue lines play one
        // after another.
        yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "You probably had right. I can\'t defeat him alone.", this.postac[0]));
        this.m.panel.Obrot(this.postac[0], this.postac[2].position);
        yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "Go find " + this.m.jasia + ". Tell her that we need her help.", this.postac[0]));
        yield return new WaitForSeconds(this.m.Tekst(this.m.footman, "Yes Sir!", this.postac[2]));
        this.postac[2].GetComponent<AI>().KomendaRuch(new Vector2(77, 1));
        this.m.panel.Obrot(this.postac[0], this.postac[1].position);
        yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "And what should I do with you?", this.postac[0]));
        yield return new WaitForSeconds(this.m.Tekst(this.m.unknown, "He will help you.", null));
        yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "It\'s last chance. Don\'t waste it.", this.postac[0]));
        // Teleports the footman who left earlier to a new spot and walks him in, so he arrives to
        // report the attack.
        this.postac[2].position = new Vector2(61, 10);
        this.postac[2].GetComponent<AI>().KomendaRuch(new Vector2(66, 9));
        yield return new WaitForSeconds(this.m.Tekst(this.m.footman, "We\'re under attack!", this.postac[2]));
        yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "Then show me what you\'ve got.", this.postac[0]));
        yield return new WaitForSeconds(this.m.Tekst(this.m.garam, "With pleasure.", this.postac[1]));
        // Called with empty text and no speaker. Its returned duration is not awaited.
        this.m.Tekst(string.Empty, string.Empty, null);
        // Sends all three actors (slots 0 to 2) to the same map point.
        for (int index = 0; index < 3; ++index)
            this.postac[index].GetComponent<AI>().KomendaRuch(new Vector2(41, 31));
        Vector3 punkt = new Vector3(49.5f, 26.5f, -3.79f);
        // Pans the camera at 0.075 units per fixed update until it is within 0.05 of the target on
        // x and y. The z of punkt matches the camera's z set earlier, so only the plane distance
        // matters.
        while (Vector2.Distance((Vector2) this.m.kamera.position, (Vector2) punkt) > 0.05f)
        {
            this.m.kamera.position = Vector3.MoveTowards(this.m.kamera.position, punkt, 0.075f);
            yield return new WaitForFixedUpdate();
        }
        // Play control is handed back before the background loops start.
        this.m.KoniecHistoria();
        this.StartCoroutine(this.TworzenieKrypta());
        this.StartCoroutine(this.TworzenieOddzial());
        this.StartCoroutine(this.WarunekZwyciestwo());
    }

    public override IEnumerator H_1()
    {
        this.BohaterZywot(new Vector2(75, 43.5f));
        this.m.kamera.position = new Vector3(75.5f, 39.5f, -3.79f);
        this.m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
        // Hides every enemy and every own unit except the hero, leaving only the cutscene actors
        // visible.
        foreach (Transform jednostka in this.m.panel.wrogieJednostki)
        {
            jednostka.gameObject.SetActive(false);
        }
        foreach (Transform jednostka in this.m.panel.wlasneJednostki)
        {
            if (jednostka != this.postac[0])
            {
                jednostka.gameObject.SetActive(false);
            }
        }
        this.postac[1] = this.m.Nowa(this.m.piechur, this.m.wlasne, new Vector2(73, 42));
        this.m.panel.Obrot(this.postac[1], this.postac[0].position);
        this.m.panel.Obrot(this.postac[0], this.postac[1].position);
        yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "Tell to my men that they can rest for now but they have to be prepared for another fight.", this.postac[0]));
        yield return new WaitForSeconds(this.m.Tekst(this.m.footman, "As you wish.", this.postac[1]));
        this.postac[1].GetComponent<AI>().KomendaRuch(new Vector2(65, 37));
        // The footman walks away for 1.2 seconds. Setting ruch to false then halts him so he can
        // turn back for the exchange.
        yield return new WaitForSeconds(1.2f);
        this.postac[1].GetComponent<AI>().ruch = false;
        this.m.panel.Obrot(this.postac[1], this.postac[0].position);
        this.m.panel.Obrot(this.postac[0], this.postac[1].position);
        yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "Wait! Some news from " + this.m.jasia + "?", this.postac[0]));
        yield return new WaitForSeconds(this.m.Tekst(this.m.footman, "Nothing Sir.", this.postac[1]));
        this.postac[1].GetComponent<AI>().KomendaRuch(new Vector2(65, 37));
        yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, this.m.jasia + ", where are you?", this.postac[0]));
        this.postac[1] = this.m.JednostkaNiestandardowa(this.jednostkaNiestandardowa[1], this.jednostkaMaterial[1], this.m.wrogie, new Vector2(71, 43));
        // The fire effect is parented to the vampire so it follows that unit.
        Instantiate(this.efektOgnia, this.postac[1].position, this.efektOgnia.transform.rotation).transform.parent = this.postac[1];
        this.m.panel.Obrot(this.postac[1], this.postac[0].position);
        this.m.panel.Obrot(this.postac[0], this.postac[1].position);
        yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "It\'s you again.", this.postac[0]));
        yield return new WaitForSeconds(this.m.Tekst(this.m.zlyWampir, "You\'re quite good commander but it\'s end of your leadership and your life!", this.postac[1]));
        this.m.panel.WyszukiwanieWrogowie();
        yield return new WaitForSeconds(3);
        // After the 3 second fight, the hero is forced into the Death animation. Disabling his AI
        // and clearing both targets stops further combat, so the vampire can stand and speak.
        AI ai = this.postac[0].GetComponent<AI>();
        ai.anime.Play("Death");
        ai.enabled = false;
        ai.wrog = null;
        ai = this.postac[1].GetComponent<AI>();
        ai.wrog = null;
        ai.anime.Play("Stand");
        yield return new WaitForSeconds(this.m.Tekst(this.m.zlyWampir, "Weak, to weak.", this.postac[1]));
        this.m.Wygrana();
    }

    public override IEnumerator WarunekZwyciestwo()
    {
        // Polls once per second. The count is read from the panel's live list, so units spawned by
        // the other loops keep the game going.
        while ((this.m.panel.wrogieJednostki.Count > 0))
            yield return new WaitForSeconds(1);
        this.m.PoczatekHistoria();
    }

    public override IEnumerator TworzenieOddzial()
    {
        // Row sizes of the squad: 4, 4 and 1 units, 9 in total. Row 2 therefore uses only its
        // first entry from rodzaj.
        int[] warunek = new int[]{4, 4, 1};
        int czas = 170;
        string[][] rodzaj = new string[][]{new string[]{this.m.ghul, this.m.plugastwo, this.m.plugastwo, this.m.ghul}, new string[]{this.m.bies, this.m.nekromanta, this.m.nekromanta, this.m.bies}, new string[]{this.m.wozMiesa, this.m.wozMiesa, this.m.wozMiesa, this.m.wozMiesa}};
        Vector2 pozycja = new Vector2(16, 64);
        int ilosc = warunek[0] + warunek[1] + warunek[2];
        while (true)
        {
            // Waits 170 seconds before each wave, including the first. The loop never ends on its
            // own.
            yield return new WaitForSeconds((float) czas);
            Transform[] oddzial = new Transform[ilosc];
            int id = 0;
            for (int i = 0; i < 3; i++)
            {
                for (int q = 0; q < warunek[i]; id++, q++)
                {
                    // Places each unit on a diagonal grid: q steps along (1,1) and the row i along
                    // (-1,1). For example, i=1 and q=2 give (2,2)+(-1,1)=(1,3), spawning at
                    // (17,67).
                    Vector2 kierunek = new Vector2(1, 1) * (float) q + new Vector2(-1, 1) * (float) i;
                    oddzial[id] = this.m.Nowa(rodzaj[i][q], this.m.wrogie, pozycja + kierunek);
                }
            }
            // The squad is handed to SI's ZarzadzanieOddzial coroutine, started by name with the
            // units as a List.
            this.GetComponent<SI>().StartCoroutine("ZarzadzanieOddzial", System.Linq.Enumerable.ToList(oddzial));
        }
    }

    public override IEnumerator TworzenieKrypta()
    {
        List<Transform> lista = new List<Transform>();
        List<string> wrog = new List<string>();
        // Only enemies named "Krypta" (spawning bies) or "Rzeznia" (spawning plugastwo) are
        // tracked. lista and wrog stay parallel by index.
        foreach (Transform jednostka in this.m.panel.wrogieJednostki)
        {
            string nazwa = string.Empty;
            if (jednostka.name == "Krypta")
                nazwa = this.m.bies;
            else if (jednostka.name == "Rzeznia")
                nazwa = this.m.plugastwo;
            if (nazwa == string.Empty)
                continue;
            lista.Add(jednostka);
            wrog.Add(nazwa);
        }
        // One charge counter per tracked building, all starting at 0.
        int[] ladunki = new int[lista.Count];
        while ((lista.Count > 0))
        {
            // Each one-second pass removes destroyed buildings, charges the others, or tries to
            // spawn from fully charged ones.
            for (int i = 0; i < lista.Count; i++)
                if (!lista[i])
                {
                    lista.RemoveAt(i);
                    wrog.RemoveAt(i);
                }
                else if (ladunki[i] < 13)
                {
                    ladunki[i]++;
                }
                else
                {
                    // Looks at a radius of 7 around the building. A result of -Vector2.one is
                    // treated as no hit, so the counter stays full and the check repeats every
                    // second.
                    Vector2 dane = this.m.panel.SprawdzanieObszar(lista[i].position, 7, true);
                    if (dane != -Vector2.one)
                    {
                        // The new unit spawns 2 units from the building, in the normalized
                        // direction from the building toward -dane. The counter then resets to
                        // restart the 13-pass charge.
                        Vector2 roznica = (-new Vector2(dane.x, dane.y) - (Vector2) lista[i].position);
                        this.m.Nowa(wrog[i], this.m.wrogie, ((Vector2) ((Vector3) lista[i].position + (Vector3) (roznica.normalized * 2))));
                        ladunki[i] = 0;
                    }
                }
            // The loop ends only once every tracked building has been removed.
            yield return new WaitForSeconds(1);
        }
    }
}

/*
 * Runs one mission. Poczatek loads the map text, sizes the ground and the camera bounds, sets
 * starting resources and hero level, then spawns the unit rows listed in the text. The trigger
 * coroutines KoliderBox, KoliderSphereWlasne and Wrogowie each wait for a condition and then call
 * PoczatekHistoria. PoczatekHistoria instantiates the cutscene scene, halts AI and sends "Rozruch"
 * to this GameObject. KoniecHistoria tears the cutscene down, restarts the Panel and Gracz
 * coroutines and advances historiaId, while panel.historia gates the skip handling in Update. The
 * remaining coroutines are helpers that run projectile flights, explosions, and the death,
 * demolition and construction animations on the shared panel, gracz and kamera references.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Misja : MonoBehaviour
{
    /// <summary>
    /// The x and y components are passed to panel.Surowce as resource indices 0 and 1, truncated to
    /// int.
    /// </summary>
    public Vector2 surowce;
    public string nazwaBohater;
    /// <summary>
    /// Stored in gracz.bohaterPoziom as this value minus one.
    /// </summary>
    public int poziomBohater;
    public string nazwaRasa;
    [Range(0, 8)]
    public int ograniczenieBudynek;
    /// <summary>
    /// When true, Poczatek starts SmierKoniec, so losing the hero ends the mission through
    /// Przegrana.
    /// </summary>
    public bool smiercKoniec;
    public bool alarm;
    /// <summary>
    /// Index into panel.drzewoModel, used by Drzewo to pick the falling-tree prefab.
    /// </summary>
    public int rodzajTeren;
    /// <summary>
    /// Parsed twice: once by EdytorMap.Wczyt for the map, then split on newlines by Poczatek for
    /// the unit rows.
    /// </summary>
    public TextAsset misja;

    [HideInInspector]
    public float alarmZasieg = 15;
    /// <summary>
    /// Portrait clone parented to the cutscene camera; Facjata keeps at most one alive and replaces
    /// it when the speaker changes.
    /// </summary>
    private Transform facjata;

    public Vector2 rozmiarMapy;
    [HideInInspector]
    public GameObject scenaPrefab;
    [HideInInspector]
    public Text[] tekstObiekt;

    [HideInInspector]
    public Gracz gracz;
    [HideInInspector]
    public int historiaId;
    [HideInInspector]
    public int iloscMap;
    [HideInInspector]
    public Transform kamera;
    /// <summary>
    /// Null until PoczatekHistoria; Update's Escape branch only runs while panel.historia is true,
    /// which is set after this is assigned.
    /// </summary>
    private GameObject scena;

    [HideInInspector]
    public Panel panel;
    [HideInInspector]
    public string arcio = "Tharas", bandit = "Bandit", captain = "Captain", demonOko = "Gor'Klag", footman = "Footman", garam = "Galan'Tis", herszt = "Ringleader", jasia = "Nari", knight = "Knight", lizusKapitan = "Seredon", messenger = "Messenger", necromancer = "Necromancer", najstarszyBrat = "Lafrid", pilot = "Pilot", soldier = "Soldier", uber = "Ruthen", unknown = "???", zlyDemon = "Naragal", zlyWampir = "Tho'Rakus";
    [HideInInspector]
    public string krolestwo = "Azmoldoran", lodowaKraina = "Northterra", miastoCzarodzieji = "Karstal";
    [HideInInspector]
    public string bandyta = "Bandyta", bies = "Bies", czarodziejka = "Czarodziejka", ghul = "Ghul", kanonier = "Kanonier", kapitan = "Kapitan", nekromanta = "Nekromanta", piechur = "Piechur", plugastwo = "Plugastwo", rycerz = "Rycerz", strzelec = "Strzelec", szkielet = "Szkielet", wozMiesa = "WozMiesa", zmij = "Zmij";
    /// <summary>
    /// wlasne and wrogie hold the same text as the "Wlasne" and "Wrogie" tag literals this class
    /// compares against.
    /// </summary>
    [HideInInspector]
    public string wlasne = "Wlasne", wrogie = "Wrogie", sojusznicze = "Sojusznicze";

    public virtual void Poczatek(Panel skrypt, int id)
    {
        panel = skrypt;
        panel.misja = this;
        
        enabled = true;
        // Wczyt's result carries the map width and height in x and y, and in z the index of the
        // unit header line read below.
        Vector3 rozmiar = EdytorMap.Wczyt(misja.text, false);
        rozmiarMapy = new Vector2(rozmiar.x, rozmiar.y);
        panel.GetComponent<Inicjalizator>().podloze.localScale = new Vector3(rozmiarMapy.x, rozmiarMapy.y, 1);

        gracz = panel.GetComponent<Gracz>();
        // Camera limits are the map size minus (5, 8); a 40 by 30 map gives bounds of 35 by 22.
        gracz.kameraGranica = rozmiarMapy - new Vector2(5, 8);
        gracz.bohaterPoziom = poziomBohater - 1;
        panel.Surowce(0, (int)surowce.x);
        panel.Surowce(1, (int)surowce.y);
        if (smiercKoniec) StartCoroutine(SmierKoniec());

        string[] linijka = misja.text.Split("\n"[0]);
        // The line at index rozmiar.z holds the cumulative index EdytorMap.Zapis writes (tiles,
        // scenery and units, plus 1), so the last unit row sits at that value + 2 wherever the
        // header is. Example: 10 tiles and no scenery put the header of 4 units at line 13 with 15,
        // and i runs from 14 while i < 18.
        int max = int.Parse(linijka[(int)rozmiar.z]) + 3;
        // Each row is "name;tag;x;y;rotation". Nowa spawns the unit, then only the z Euler angle
        // is replaced with the row's rotation.
        for (float i = rozmiar.z+1; i < max; i++)
        {
            // Default int.Parse accepts trailing whitespace, so a '\r' left on the last field by
            // Windows line endings still parses.
            string[] obiekt = linijka[(int)i].Split(";"[0]);
            Transform postac = Nowa(obiekt[0], obiekt[1], new Vector2(int.Parse(obiekt[2]), int.Parse(obiekt[3])));
            int obrot = int.Parse(obiekt[4]);
            postac.eulerAngles = new Vector3(postac.eulerAngles.x, postac.eulerAngles.y, obrot);
        }
        // Restores the initializer values, which override any serialized values stored for these
        // two fields.
        arcio = "Tharas";
        uber = "Ruthen";
    }

    public virtual void IkonaBudowa(bool wynik)
    {
        panel.ikonaBudowa.SetActive(wynik);
    }

    /// <summary>
    /// Converts each placeholder child of this object into a real unit: the child's name is the
    /// unit name, its tag is the side, and its position (z dropped) and rotation are copied.
    /// </summary>
    public virtual Transform[] TworzeniePostacie()
    {
        int ilosc = transform.childCount;
        Transform[] tablica = new Transform[ilosc];
        for (int i = 0; i < ilosc; i++)
        {
            Transform obiekt = transform.GetChild(i);
            Transform nowa = Nowa(obiekt.name, obiekt.tag, obiekt.position);
            nowa.rotation = obiekt.rotation;
            tablica[i] = nowa;
            // Destroy is deferred to the end of the frame, so childCount and the GetChild(i)
            // indices stay valid for the whole loop.
            Destroy(obiekt.gameObject);
        }
        return tablica;
    }

    /// <summary>
    /// Input is handled only during a cutscene. Escape toggles skipping through the "Pomin" image
    /// found under child 1 of the cutscene camera, and a left click tries the UI raycast.
    /// </summary>
    public virtual void Update()
    {
        if (!panel.historia) return;
        if (Input.GetKeyDown(KeyCode.Escape)) Pomijanie(scena.transform.GetChild(0).GetChild(1).Find("Pomin").GetComponent<Image>());
        else if (Input.GetMouseButtonDown(0)) WskazanieUI();
    }

    public virtual void WskazanieUI()
    {
        Ray promien = kamera.GetChild(0).GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        Physics.Raycast(promien, out hit, Mathf.Infinity, panel.GetComponent<Gracz>().maskaUI);
        // hit.transform is null when the ray hits nothing on maskaUI, so a miss does nothing.
        if (hit.transform) Pomijanie(hit.transform.GetComponent<Image>());
    }

    /// <summary>
    /// Any time scale below 5 jumps to 10 and tints the button blue; 10 returns to 1 with a
    /// translucent white tint. While skipping, Tekst returns 0, so dialogue waits also collapse.
    /// </summary>
    public virtual void Pomijanie(Image obraz)
    {
        if (Time.timeScale < 5)
        {
            Time.timeScale = 10;
            obraz.color = new Color32(100, 180, 220, 255);
        }
        else
        {
            Time.timeScale = 1;
            obraz.color = new Color32(255, 255, 255, 180);
        }
    }

    /// <summary>
    /// Hides the gameplay panel, instantiates the cutscene and takes its first child as the camera.
    /// It then sets panel.historia so Update starts handling skip input, and stops all three unit
    /// lists from moving or targeting.
    /// </summary>
    public virtual void PoczatekHistoria()
    {
        panel.gameObject.SetActive(false);
        scena = Instantiate(scenaPrefab);
        kamera = scena.transform.GetChild(0);
        tekstObiekt = kamera.Find("Canvas").GetComponentsInChildren<Text>();
        panel.paskiObiekt.gameObject.SetActive(false);
        panel.GetComponent<Gracz>().oznaczenieObraz.gameObject.SetActive(false);

        panel.historia = true;
        WstrzymanieJednostki(panel.sojuszniczeJednostki);
        WstrzymanieJednostki(panel.wlasneJednostki);
        WstrzymanieJednostki(panel.wrogieJednostki);

        // Forces a 16:9 aspect ratio on every active camera.
        foreach (Camera aparat in Camera.allCameras) aparat.aspect = 1.7777777777777777777777777777778f;

        // With Unity's default RequireReceiver option, this logs an error if no component on this
        // GameObject defines Rozruch.
        SendMessage("Rozruch");
    }

    /// <summary>
    /// Deactivating the panel's GameObject in PoczatekHistoria stopped every coroutine on Panel and
    /// Gracz, which share that object, so they are restarted by name here after reactivation.
    /// </summary>
    public virtual void KoniecHistoria()
    {
        Destroy(scena);
        panel.paskiObiekt.gameObject.SetActive(panel.paskiWidocznosc);
        panel.GetComponent<Gracz>().oznaczenieObraz.gameObject.SetActive(true);

        panel.historia = false;
        panel.gameObject.SetActive(true);
        panel.StartCoroutine("AkcjeZapetlanie");
        gracz.StartCoroutine("BohaterRegeneracja");
        gracz.StartCoroutine("BohaterStaty");
        // Cancels any skip speed-up left over from the cutscene.
        Time.timeScale = 1;
        historiaId++;
    }

    /// <summary>
    /// PlayerPrefs "Misja" holds the unlocked progress and is advanced only when it equals the
    /// current map. For example, a stored 3 and finishing map 3 store 4, while replaying map 1
    /// leaves 3 unchanged.
    /// </summary>
    public virtual void Wygrana()
    {
        int id = PlayerPrefs.GetInt("Misja");
        if (Application.isEditor) Debug.Log(Time.time);
        if (id == MenuGlowne.mapaId) PlayerPrefs.SetInt("Misja", id + 1);
        MenuGlowne.mapaId++;
        int scena = 0;
        // Scene 1 is loaded while maps remain and scene 0 after the last one. When the stored
        // progress exceeds 10 and the MenuGlowne flags allow it, scene 2 is loaded instead and the
        // intended scene is kept in MenuGlowne.scena.
        if (MenuGlowne.mapaId < iloscMap) scena = 1;
        if (id > 10 && MenuGlowne.pokazywanie && !MenuGlowne.pokazano)
        {
            MenuGlowne.scena = scena;
            scena = 2;
        }
        panel.LadowanieScena(scena);
        panel.koniec = true;
        panel.blokada = true;
    }

    /// <summary>
    /// Shows the "Porazka" sibling of the message text and locks input. Without a survival hero it
    /// returns to scene 1. In survival it loads scene 0 and saves a record when Survival.czas beats
    /// the stored integer; the record's text is whatever panel.komunikat currently shows, and its
    /// time is truncated.
    /// </summary>
    public virtual void Przegrana()
    {
        panel.komunikat.transform.parent.Find("Porazka").gameObject.SetActive(true);
        panel.blokada = true;
        panel.koniec = true;
        int scena = 0;
        if (MenuGlowne.survivalBohater == string.Empty) scena = 1;
        else if(GetComponent<Survival>().czas > PlayerPrefs.GetInt("WynikInt"))
        {
            PlayerPrefs.SetString("Wynik", panel.komunikat.text);
            PlayerPrefs.SetInt("WynikInt", (int)GetComponent<Survival>().czas);
        }
        StartCoroutine(PrzegranaCorutine(scena));
    }

    public virtual IEnumerator PrzegranaCorutine(int id)
    {
        // WaitForSeconds uses scaled time, so this delay also shortens under a raised
        // Time.timeScale.
        yield return new WaitForSeconds(2);
        panel.LadowanieScena(id);
    }

    /// <summary>
    /// Waits one frame so the hero reference is set. It then polls each frame until the destroyed
    /// hero compares as null, and calls Przegrana; a hero missing from the start triggers it after
    /// that one frame.
    /// </summary>
    public virtual IEnumerator SmierKoniec()
    {
        yield return new WaitForEndOfFrame();
        Transform bohater = panel.GetComponent<Gracz>().bohater;
        while (bohater) yield return new WaitForEndOfFrame();
        Przegrana();
    }

    /// <summary>
    /// Only units carrying an AI component are touched: their movement flag is cleared and their
    /// current target dropped.
    /// </summary>
    public virtual void WstrzymanieJednostki(List<Transform> lista)
    {
        foreach (Transform postac in lista)
        {
            if (postac.GetComponent<AI>())
            {
                postac.GetComponent<AI>().ruch = false;
                postac.GetComponent<AI>().wrog = null;
            }
        }
    }

    /// <summary>
    /// dane holds x1, y1, x2, y2. Each physics step checks whether any collider on the unit mask
    /// crosses that segment in the z = 0 plane, whatever its side, and starts the cutscene once one
    /// does.
    /// </summary>
    public virtual IEnumerator KoliderBox(float[] dane)
    {
        Vector2 pozycja = new Vector2(dane[0], dane[1]);
        Vector2 pozycjaKoniec = new Vector2(dane[2], dane[3]);
        while (!Physics.Linecast(pozycja, pozycjaKoniec, gracz.maskaJednostka)) yield return new WaitForFixedUpdate();
        PoczatekHistoria();
    }

    /// <summary>
    /// dane holds x, y and a radius. The loop ends only when a collider tagged "Wlasne" is inside
    /// the sphere, and one more physics step passes before the cutscene starts.
    /// </summary>
    public virtual IEnumerator KoliderSphereWlasne(float[] dane)
    {
        Vector2 pozycja = new Vector2(dane[0], dane[1]);
        float promien = dane[2];
        bool koniec = false;
        while (true)
        {
            Collider[] kolidery = Physics.OverlapSphere(pozycja, promien, gracz.maskaJednostka);
            foreach (Collider kolider in kolidery) if (kolider.tag == "Wlasne")
            {
                koniec = true;
                break;
            }
            yield return new WaitForFixedUpdate();
            if (koniec)
            {
                break;
            }
        }
        PoczatekHistoria();
    }

    /// <summary>
    /// Ends when every listed enemy has been destroyed, so an empty array starts the cutscene after
    /// a single physics step.
    /// </summary>
    public virtual IEnumerator Wrogowie(Transform[] wrogowie)
    {
        while (true)
        {
            yield return new WaitForFixedUpdate();
            bool koniec = true;
            foreach (Transform wrog in wrogowie) if(wrog)
            {
                koniec = false;
                break;
            }
            if (koniec == true)
            {
                break;
            }
        }
        PoczatekHistoria();
    }

    /// <summary>
    /// Three cases: the same speaker name keeps the current portrait, a null object removes it, and
    /// anything else replaces it with a clone of the object's "Model" child.
    /// </summary>
    public virtual void Facjata(Transform obiekt)
    {
        if (facjata)
        {
            if (obiekt && facjata.name == obiekt.name) return;
            Destroy(facjata.gameObject);
            if (!obiekt) return;
        }
        else if (!obiekt) return;
        int dodanieRotation = 0;
        if (obiekt.name == "Liszu") dodanieRotation = 90;

        facjata = Instantiate(obiekt.Find("Model").gameObject).transform;
        facjata.name = obiekt.name;
        facjata.parent = kamera;
        BoxCollider collider = obiekt.GetComponent<BoxCollider>();
        // Shorter colliders push the portrait up. For example, a size.z of 1.5 gives roznica 2 and
        // a local y of -5.78.
        float roznica = (2.5f - collider.size.z) * 2;
        facjata.localPosition = new Vector3(-7.56f, -7.78f + roznica, 4.78f);
        facjata.localRotation = Quaternion.Euler(0, 75 + dodanieRotation, 0);
        facjata.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        if (facjata.GetComponent<Animation>()) facjata.GetComponent<Animation>().Play("Stand");

        foreach (Renderer czesc in facjata.GetComponentsInChildren<Renderer>())
        {
            // Layer 5 is Unity's built-in UI layer. Reading .material creates a per-renderer
            // material instance, so the shader swap does not change the shared asset.
            czesc.gameObject.layer = 5;
            czesc.material.shader = Shader.Find("Custom/Prosty");
        }
    }

    /// <summary>
    /// Returns the seconds a caller should wait for the line: 2 plus one second per 15 characters,
    /// so 45 characters give 5 seconds. While skipping it returns 0.
    /// </summary>
    public virtual float Tekst(string mowca, string zawartosc, Transform obiekt)
    {
        tekstObiekt[0].text = mowca;
        tekstObiekt[1].text = zawartosc;
        Facjata(obiekt);
        return Time.timeScale < 5 ? 2 + zawartosc.Length*1f / 15: 0;
    }

    /// <summary>
    /// Spawns a non-catalog unit at uniform panel.skala. Outside bitwa mode, enemy health and
    /// damage are multiplied by the difficulty before PoczatekDane runs, so initialisation sees the
    /// scaled health.
    /// </summary>
    public virtual Transform JednostkaNiestandardowa(GameObject model, Material material, string etykieta, Vector2 pozycja)
    {
        GameObject obiekt = Instantiate(model, pozycja, Quaternion.identity);
        obiekt.tag = etykieta;
        obiekt.name = model.name;
        obiekt.transform.localScale = new Vector3(panel.skala, panel.skala, panel.skala);

        if (material) obiekt.GetComponentInChildren<Renderer>().material = material;
        if(panel.bitwa == false && etykieta == "Wrogie")
        {
            obiekt.GetComponent<Dane>().zdrowie = obiekt.GetComponent<Dane>().zdrowie * panel.poziomTrudnosci;
            obiekt.GetComponent<AI>().obrazenia = obiekt.GetComponent<AI>().obrazenia * panel.poziomTrudnosci;
        }

        obiekt.GetComponent<Dane>().PoczatekDane(panel);
        if (obiekt.GetComponent<AI>()) obiekt.GetComponent<AI>().PoczatekAI(panel);
        panel.RejestrJednostka(true, etykieta, obiekt.transform);
        return obiekt.transform;
    }

    public virtual void UsmiercenieUstaw(Transform obiekt, int czas)
    {
        StartCoroutine(UsmiercenieCzas(obiekt, czas));
    }

    public virtual IEnumerator UsmiercenieCzas(Transform obiekt, int czas)
    {
        yield return new WaitForSeconds(czas);
        Usmiercenie(obiekt);
    }

    /// <summary>
    /// Uses 10000 damage with the flag set to true to force a kill; an object destroyed during
    /// UsmiercenieCzas's wait is skipped.
    /// </summary>
    public virtual void Usmiercenie(Transform obiekt)
    {
        if (obiekt) obiekt.GetComponent<Dane>().Zaatakowano(10000, true);
    }

    /// <summary>
    /// An identical message already showing is left alone. Otherwise alpha is (50 - i) / 50 over
    /// 150 physics steps: it stays at or above 1 for i from -100 to 0, then drops from 0.98 to
    /// 0.02. If another call replaces the text, this one stops and leaves the colour to the newer
    /// call.
    /// </summary>
    public virtual IEnumerator Komunikat(string tresc)
    {
        if (panel.komunikat.text == tresc) yield break;
        panel.komunikat.text = tresc;
        for (int i = -100; i < 50; i++)
        {
            float wartosc = ((50 - i * 1f) / 50);
            if(panel.komunikat.text != tresc) yield break;
            Color kolor = panel.komunikat.color;
            kolor.a = wartosc;
            panel.komunikat.color = kolor;
            yield return new WaitForFixedUpdate();
        }
        // Restores full alpha and clears the text, so the next message starts visible.
        Color kolorKoniec = panel.komunikat.color;
        kolorKoniec.a = 1;
        panel.komunikat.color = kolorKoniec;
        panel.komunikat.text = string.Empty;
    }

    /// <summary>
    /// Slows the unit that owns the effect object for 8 seconds. The later factor of 2 undoes the
    /// 0.5 on all four values, but only when both the effect and the AI still exist.
    /// </summary>
    public virtual IEnumerator Spowolnienie(GameObject obiekt)
    {
        AI ai = obiekt.GetComponentInParent<AI>();
        SpowolnienieFunkcja(ai, 0.5f);
        yield return new WaitForSeconds(8);
        if (!obiekt || !ai) yield break;
        SpowolnienieFunkcja(ai, 2);
        Destroy(obiekt.gameObject);
    }

    public virtual void SpowolnienieFunkcja(AI ai, float liczba)
    {
        ai.predkoscRuch = ai.predkoscRuch * liczba;
        ai.anime["Walk"].speed = ai.anime["Walk"].speed * liczba;
        // The attack value is scaled by the inverse factor, so 0.5 doubles it while the attack
        // animation speed is halved.
        ai.predkoscAtak = ai.predkoscAtak * (1f / liczba);
        ai.anime["Attack"].speed = ai.anime["Attack"].speed * liczba;
    }

    public virtual void RozpocznijWydobycieTekst(string dane, Color32 kolor, Vector2 pozycja)
    {
        StartCoroutine(WydobycieTekst(dane, kolor, pozycja));
    }

    /// <summary>
    /// Clones the hidden template, which is the first child of wydobycieObiekt, shows the text, and
    /// moves it 0.025 along -z each physics step for 60 steps (1.5 in total) before destroying it.
    /// </summary>
    public virtual IEnumerator WydobycieTekst(string dane, Color32 kolor, Vector2 pozycja)
    {
        Transform obiekt = Instantiate(panel.wydobycieObiekt.GetChild(0).gameObject).transform;
        obiekt.SetParent(panel.wydobycieObiekt);
        obiekt.localScale = new Vector3(0.01f, 0.01f);
        obiekt.localRotation = Quaternion.identity;
        obiekt.position = pozycja;
        obiekt.gameObject.SetActive(true);
        Text tekst = (Text)obiekt.GetComponent(typeof(Text));
        tekst.color = kolor;
        tekst.text = dane;
        for (int i = 0; i < 60; i++)
        {
            Vector3 nowaPozycja = obiekt.position;
            nowaPozycja.z = obiekt.position.z - 0.025f;
            obiekt.position = nowaPozycja;
            yield return new WaitForFixedUpdate();
        }
        Destroy(obiekt.gameObject);
    }

    public virtual IEnumerator Wybuch(Vector3 pozycja, string etykieta, float obrazenia, bool pancerzIgnor, int czas)
    {
        // z is clamped to at most 0 before spawning.
        if (pozycja.z > 0) pozycja.z = 0;
        Transform obiekt = Instantiate(panel.wybuch, pozycja, Quaternion.identity).transform;
        float rozmiar = 0.125f * panel.skala;
        // Scale grows by 0.125 * skala per step on top of the prefab's scale; with skala 1 and
        // czas 40, each axis gains 5.
        for (int i = 0; i < czas; i++)
        {
            obiekt.localScale = obiekt.localScale + new Vector3(rozmiar, rozmiar, rozmiar);
            yield return new WaitForFixedUpdate();
        }

        if (obrazenia > 0)
        {
            Collider[] hits = Physics.OverlapBox(pozycja, obiekt.localScale / 2, Quaternion.identity, panel.GetComponent<Gracz>().maskaJednostkaBudynek);
            rozmiar = obiekt.localScale.x / 2;
            // Damage falls linearly with 2D distance from full at the centre to zero at half the
            // box width. For example, with rozmiar 2.5, a target 1 unit away takes 60%. Colliders
            // tagged like etykieta are skipped, so an empty tag damages everyone.
            foreach (Collider trafiony in hits) if (trafiony.transform.tag != etykieta) panel.Atak(trafiony.transform, obrazenia * (1 - (Mathf.Clamp01(Vector2.Distance(pozycja, trafiony.transform.position) / rozmiar))), pancerzIgnor);
        }
        Destroy(obiekt.gameObject);
    }

    public virtual IEnumerator Parabola(AI ai)
    {
        bool kanonier = false;
        float oczekiwanie;
        // The shooter's stats are captured before the wait, so the hit uses the values the shot
        // started with.
        float obrazenia = ai.obrazenia;
        bool pancerzIgnor = ai.pancerzIgnor;
        string etykieta = ai.tag;
        GameObject model = ai.pocisk;
        Transform wrog = ai.wrog;

        if (ai.name == "Kanonier")
        {
            kanonier = true;
            oczekiwanie = 0.85f;
        }
        else oczekiwanie = 0.45f;
        // The shot leaves after 0.85 of the attack interval for "Kanonier" and 0.45 for everything
        // else, and is dropped if shooter or target is gone by then.
        yield return new WaitForSeconds(ai.predkoscAtak*oczekiwanie);
        if (!wrog || !ai) yield break;

        ai.Audio(0);
        Vector3 dane = model.transform.position;
        // The prefab's position is treated as an offset along the shooter's own right, up and
        // forward axes.
        dane = dane.x * ai.transform.right + dane.y * ai.transform.up + dane.z * ai.transform.forward;
        Transform obiekt = Instantiate(model, ai.transform.position+dane, ai.transform.rotation).transform;
        Transform dziecko = obiekt.GetChild(0);
        if (etykieta != "Wlasne") dziecko.GetComponent<Renderer>().material = ai.GetComponentInChildren<Renderer>().material;
        Vector3 obrot = dziecko.localEulerAngles;
        // The arc turns the child 65 degrees in steps of zmiana while moving 0.2 per step, so the
        // path length tracks the distance. At distance 10, zmiana is 1.275, giving about 51 steps
        // and 10.2 units.
        float zmiana = 12.75f / Vector2.Distance(obiekt.position, wrog.position);

        for (float i = obrot.y; i > obrot.y-65; i-= zmiana)
        {
            dziecko.localRotation = Quaternion.Euler(obrot.x, i, obrot.z);
            obiekt.position = obiekt.position + dziecko.forward * 0.2f;
            yield return new WaitForFixedUpdate();
        }
        // Cannon shells explode where they land, while other shots damage the target directly.
        if (kanonier) StartCoroutine(Wybuch(obiekt.position, etykieta, obrazenia, pancerzIgnor, 40));
        else panel.Atak(wrog, obrazenia, pancerzIgnor);
        AudioPocisk(obiekt.GetComponent<AudioSource>());
        // Only the visible child is removed at once; the root lives 2 more seconds so its
        // AudioSource can finish.
        Destroy(obiekt.GetChild(0).gameObject);
        Destroy(obiekt.gameObject, 2);
    }

    public virtual IEnumerator Rakieta(AI ai)
    {
        float obrazenia = ai.obrazenia;
        bool pancerzIgnor = ai.pancerzIgnor;
        GameObject model = ai.pocisk;

        Vector3 dane = model.transform.position;
        dane = dane.x * ai.transform.right + dane.y * ai.transform.up + dane.z * ai.transform.forward;
        Transform obiekt = Instantiate(model, ai.transform.position + dane, Quaternion.identity).transform;
        Transform wrog = ai.wrog;
        ai.Audio(0);

        // Aim height is the target collider's centre z times skala. It is read before the loop, so
        // the target must exist when the rocket launches.
        Vector3 wysokosc = new Vector3(0, 0, wrog.GetComponent<BoxCollider>().center.z * panel.skala);
        while (wrog && Vector3.Distance(obiekt.position, wrog.position + wysokosc) > 0.1f)
        {
            obiekt.position = Vector3.MoveTowards(obiekt.position, wrog.position + wysokosc, 0.25f);
            obiekt.LookAt(wrog.position + wysokosc);
            yield return new WaitForFixedUpdate();
        }
        if (wrog) panel.Atak(wrog, obrazenia, pancerzIgnor);
        // Models whose name contains "Helikopter" also spawn a zero-damage explosion as a visual
        // and keep their root alive 2 seconds for sound.
        if (model.name.Contains("Helikopter"))
        {
            StartCoroutine(Wybuch(obiekt.position, string.Empty, 0, pancerzIgnor, 15));
            AudioPocisk(obiekt.GetComponent<AudioSource>());
            Destroy(obiekt.GetChild(0).gameObject);
            Destroy(obiekt.gameObject, 2);
        }
        else Destroy(obiekt.gameObject);
    }

    /// <summary>
    /// Same flight as Rakieta at 0.1 per step and without turning toward the target; on a hit, the
    /// shooter plays sound 1 if it still exists.
    /// </summary>
    public virtual IEnumerator Zwykly(AI ai)
    {
        float obrazenia = ai.obrazenia;
        bool pancerzIgnor = ai.pancerzIgnor;
        GameObject model = ai.pocisk;

        Vector3 dane = model.transform.position;
        dane = dane.x * ai.transform.right + dane.y * ai.transform.up + dane.z * ai.transform.forward;
        Transform obiekt = Instantiate(model, ai.transform.position + dane, Quaternion.identity).transform;
        Transform wrog = ai.wrog;
        ai.Audio(0);

        Vector3 wysokosc = new Vector3(0, 0, wrog.GetComponent<BoxCollider>().center.z * panel.skala);
        while (wrog && Vector3.Distance(obiekt.position, wrog.position + wysokosc) > 0.1f)
        {
            obiekt.position = Vector3.MoveTowards(obiekt.position, wrog.position + wysokosc, 0.1f);
            yield return new WaitForFixedUpdate();
        }
        if (wrog)
        {
            panel.Atak(wrog, obrazenia, pancerzIgnor);
            if(ai) ai.Audio(1);
        }
        Destroy(obiekt.gameObject);
    }

    /// <summary>
    /// Flies at ground height toward the target's position while panel.Obrot turns it. A projectile
    /// that has an AudioSource plays it, hides its mesh and lingers 2 seconds; otherwise it is
    /// destroyed immediately.
    /// </summary>
    public virtual IEnumerator ZiemiaObrot(AI ai)
    {
        float obrazenia = ai.obrazenia;
        bool pancerzIgnor = ai.pancerzIgnor;
        GameObject model = ai.pocisk;

        Vector3 dane = model.transform.position;
        dane = dane.x * ai.transform.right + dane.y * ai.transform.up + dane.z * ai.transform.forward;
        Transform obiekt = Instantiate(model, ai.transform.position + dane, Quaternion.identity).transform;
        Transform wrog = ai.wrog;
        ai.Audio(0);

        while (wrog && Vector3.Distance(obiekt.position, wrog.position) > 0.1f)
        {
            obiekt.position = Vector3.MoveTowards(obiekt.position, wrog.position, 0.1f);
            panel.Obrot(obiekt, wrog.position);
            yield return new WaitForFixedUpdate();
        }
        if (wrog)
        {
            panel.Atak(wrog, obrazenia, pancerzIgnor);
            if (obiekt.GetComponent<AudioSource>())
            {
                obiekt.GetComponent<AudioSource>().Play();
                Destroy(obiekt.GetChild(0).gameObject);
                Destroy(obiekt.gameObject, 2);
                yield break;
            }
        }
        Destroy(obiekt.gameObject);
    }

    public virtual void AudioPocisk(AudioSource audio)
    {
        audio.Play();
    }

    /// <summary>
    /// Resolves the unit index by name. For "Wlasne" units it calls panel.Zywnosc with 2 and the z
    /// component of that unit's jednostkiCena entry before creating the unit.
    /// </summary>
    public virtual Transform Nowa(string nazwa, string etykieta, Vector2 pozycja)
    {
        int id = panel.IdJednostka(nazwa);
        if (etykieta == "Wlasne") panel.Zywnosc(2, (int)panel.jednostkiCena[id].z);
        return panel.TworzenieJednostka(id, etykieta, pozycja);
    }

    /// <summary>
    /// Deducts the spell's mana, then shows a countdown rounded to one decimal that updates every
    /// 0.1 seconds; a cooldown of 3 shows "3", "2.9" and so on until the text is hidden.
    /// </summary>
    public virtual IEnumerator BohaterCzasCzar(int id)
    {
        gracz.bohaterMana[0] = gracz.bohaterMana[0] - gracz.bohaterWymaganiaMana[id];
        gracz.bohaterCzasCzar[id].enabled = true;
        float czas = gracz.bohaterCzas[id];
        while (czas > 0)
        {
            gracz.bohaterCzasCzar[id].text = Mathf.Round(czas * 10)/10 + "";
            yield return new WaitForSeconds(0.1f);
            czas -= 0.1f;
        }
        gracz.bohaterCzasCzar[id].enabled = false;
    }

    /// <summary>
    /// Swaps the tree for a stump named "pien" and animates a falling copy. Because i grows by a
    /// factor of 13/12 from 1 until it reaches 100, the fall takes about 58 steps, shifting z by up
    /// to about 0.9 and tilting up to about 101 degrees on random axes.
    /// </summary>
    public virtual IEnumerator Drzewo(Transform obiekt)
    {
        Vector3 pozycja = obiekt.position;
        Destroy(obiekt.gameObject);
        (Instantiate(panel.pien, pozycja, Quaternion.identity)).name = "pien";

        obiekt = Instantiate(panel.drzewoModel[rodzajTeren], pozycja, Quaternion.Euler(0, 180, 0)).transform.GetChild(0);
        float losowyY = Random.Range(-1.01f, 1.01f);
        float losowyX = Random.Range(-1.01f, 1.01f);
        float wysokosc = obiekt.parent.position.z;

        for (float i = 1; i < 100; i += i / 12)
        {
            Vector3 nowaPozycja = obiekt.position;
            nowaPozycja.z = wysokosc + i / 110;
            obiekt.position = nowaPozycja;
            obiekt.localRotation = Quaternion.Euler(losowyX * i, losowyY * i, 0);
            yield return new WaitForFixedUpdate();
        }
        // The grid cell under the tree is updated with false only after the animation finishes.
        panel.GetComponent<Siatka>().AktualizacjaSiatka((int)pozycja.x, (int)pozycja.y, false);
        Destroy(obiekt.parent.gameObject);
    }

    public virtual IEnumerator Kopalnia(Transform obiekt)
    {
        // The travel distance is the child collider's depth times 25; for example, a size.z of 0.2
        // gives 5, covered in about 201 steps of 0.025.
        float wysokosc = obiekt.GetComponentInChildren<BoxCollider>().size.z * 25;
        // The tag is cleared first, so the mine stops matching side-tag checks while it moves.
        obiekt.tag = "Untagged";
        
        for (float i = 0; i <= wysokosc; i += 0.025f)
        {
            Vector3 nowaPozycja = obiekt.position;
            nowaPozycja.z = i;
            obiekt.position = nowaPozycja;
            yield return new WaitForFixedUpdate();
        }

        Vector2 pozycja = obiekt.position;
        // Updates the 3 by 3 grid cells around the mine with false; the int casts truncate toward
        // zero.
        for (float j = -1; j < 2; j++)
        {
            for (int i = -1; i < 2; i++) panel.GetComponent<Siatka>().AktualizacjaSiatka((int)(pozycja.x + j), (int)(pozycja.y + i), false);
        }
        Destroy(obiekt.gameObject);
    }

    public virtual IEnumerator Smierc(Animation anime)
    {
        anime.enabled = true;
        Transform rodzic = anime.transform.parent;
        Quaternion obrot = rodzic.rotation;
        Vector3 pozycja = rodzic.position;
        string etykieta = rodzic.tag;
        string nazwa = rodzic.name;
        // The owning AI is read before detaching, because GetComponentInParent cannot reach it
        // afterwards.
        bool tworzenie = anime.GetComponentInParent<AI>().zwloki;
        // Detaching lets the unit object be destroyed while the death animation keeps playing on
        // its own.
        anime.transform.parent = null;
        yield return new WaitForFixedUpdate();
        anime.Play("Death");
        yield return new WaitForSeconds(1.4f);

        // "UpojnyWladca" skips both the corpse and the sinking. Other units optionally leave a
        // corpse with the same tag and name for 45 seconds, then move 0.0075 along +z per step for
        // 200 steps.
        if(nazwa != "UpojnyWladca")
        {
            if (tworzenie)
            {
                GameObject trup = Instantiate(panel.zwloki, pozycja, obrot);
                trup.tag = etykieta;
                trup.name = nazwa;
                Destroy(trup, 45);
            }

            for (int i = 0; i < 200; i++)
            {
                Vector3 nowaPozycja = anime.transform.position;
                nowaPozycja.z = anime.transform.position.z + 0.0075f;
                anime.transform.position = nowaPozycja;
                yield return new WaitForFixedUpdate();
            }
        }

        Destroy(anime.gameObject);
    }

    public virtual IEnumerator BudynekDestrukcja(Transform budynek)
    {
        Renderer[] render = budynek.GetComponentsInChildren<Renderer>();
        ParticleSystem plomien = budynek.GetComponent<Budynek>().plomienie;
        // Renderers are detached so they outlive the building object; render[0] assumes at least
        // one renderer exists.
        foreach (Renderer czesc in render) czesc.transform.parent = null;

        float warunek = budynek.GetComponent<BoxCollider>().size.z * panel.skala;
        // Each step moves every part by one fiftieth of the scaled collider depth until the first
        // part passes that depth. A depth of 2 gives 0.04 per step, about 50 steps from z = 0.
        float wartosc = warunek / 50;

        while (render[0].transform.position.z <= warunek)
        {
            foreach (Renderer czesc in render)
            {
                Vector3 nowaPozycja = czesc.transform.position;
                nowaPozycja.z = czesc.transform.position.z + wartosc;
                czesc.transform.position = nowaPozycja;
            }
            yield return new WaitForFixedUpdate();
        }

        foreach (Renderer czesc in render) Destroy(czesc.gameObject);
        if (plomien)
        {
            plomien.GetComponent<ParticleSystem>().Stop();
            // The flames stop emitting and are destroyed 5 seconds later, so existing particles
            // can fade.
            Destroy(plomien.gameObject, 5);
        }
    }

    /// <summary>
    /// Builds a race-specific scaffold that copies the target building's collider, health and
    /// armour. It is registered at once, so it can be attacked while the model rises over
    /// panel.jednostkiCzas[id] * 50 physics steps. After that, the scaffold is replaced with the
    /// real unit.
    /// </summary>
    public virtual IEnumerator Budowa(Transform model)
    {
        Gracz gracz = panel.GetComponent<Gracz>();
        Transform obiekt = Instantiate(panel.poleBudowaRasa[gracz.idRasa]).transform;
        obiekt.tag = "Wlasne";
        int id = gracz.idBudynek;

        GameObject gotowy = panel.jednostki[id];
        Vector2 rozmiar = gotowy.GetComponent<Budynek>().rozmiar;
        Vector2 wielkosc = rozmiar;
        // Non-Ratusz buildings with rozmiar.x of -1 shrink the footprint by 0.4. The visual scale
        // factor is 1 - x + y, so (-1, 1) gives 1.8, but 3 for a Ratusz.
        if(rozmiar.x == -1 && !gotowy.GetComponent<Ratusz>())
        {
            wielkosc = wielkosc * 0.4f;
        }
        obiekt.GetChild(0).localScale = obiekt.GetChild(0).localScale + obiekt.GetChild(0).localScale * (-wielkosc.x + wielkosc.y);

        obiekt.GetComponent<Budynek>().rozmiar = rozmiar;
        BoxCollider box = gotowy.GetComponent<BoxCollider>();
        obiekt.GetComponent<BoxCollider>().size = box.size;
        obiekt.GetComponent<BoxCollider>().center = box.center;
        Dane[] dane = new Dane[2] { obiekt.GetComponent<Dane>(), gotowy.GetComponent<Dane>() };
        dane[0].zdrowie = dane[1].zdrowie;
        dane[0].pancerz = dane[1].pancerz;

        obiekt.position = model.position;
        obiekt.GetComponent<Dane>().PoczatekDane(panel);
        panel.RejestrJednostka(true, "Wlasne", obiekt);

        float wysokosc = box.size.z/2;
        float predkosc = wysokosc / panel.jednostkiCzas[id] / 50;
        // Health is reset to 0 and refilled by hp each step, so it reaches full exactly as
        // construction ends unless damage is taken.
        float hp = dane[0].zdrowie / panel.jednostkiCzas[id] / 50;
        dane[0].zdrowie = 0;

        for (float i = -wysokosc; i < 0; i += predkosc)
        {
            // A scaffold destroyed mid-construction also destroys the rising model and ends the
            // coroutine.
            if (!obiekt)
            {
                Destroy(model.gameObject);
                yield break;
            }

            Vector3 nowaPozycja = model.position;
            nowaPozycja.z = -i;
            model.position = nowaPozycja;
            dane[0].zdrowie = dane[0].zdrowie + hp;
            dane[0].PasekOdswiez();
            yield return new WaitForFixedUpdate();
        }

        if (!obiekt)
        {
            Destroy(model.gameObject);
            yield break;
        }

        Siatka siatka = panel.GetComponent<Siatka>();
        if (siatka.idRasa == 1) StartCoroutine(RozprzestrzenianieSplugawionejZiemi(siatka, model.position, (int)(-rozmiar.x + rozmiar.y + 8)));

        Destroy(model.gameObject);
        model = panel.TworzenieJednostka(id, "Wlasne", obiekt.position);
        // Damage taken during construction carries over, clamped to the valid health range.
        model.GetComponent<Dane>().zdrowie = Mathf.Clamp(dane[0].zdrowie, 0, dane[0].maksymalneZdrowie);
        Destroy(obiekt.gameObject);
        panel.iloscBudynek = panel.iloscBudynek - 1;
    }

    /// <summary>
    /// Ring j marks the outline of a diamond at Manhattan distance j from pozycja. Ring 0 is the
    /// centre cell, and ring 1 is the four cells at (±1, 0) and (0, ±1). One ring is marked every
    /// 0.2 seconds.
    /// </summary>
    public virtual IEnumerator RozprzestrzenianieSplugawionejZiemi(Siatka siatka, Vector2 pozycja, int rozmiarPola)
    {
        for (int j = 0; j < rozmiarPola; j++)
        {
            int a = 0;
            for (int i = -j; i <= j+1; i++)
            {
                for (int g = -a; g <= a; g++) if (g == -a || g == a) siatka.SplugawZiemie(pozycja + new Vector2(i, g));
                // a widens while i is left of the centre and narrows afterwards; at i = j + 1, a
                // is -1, so that last column marks nothing.
                if (i < 0) a++;
                else a--;
            }
            yield return new WaitForSeconds(0.2f);
        }
    }
}

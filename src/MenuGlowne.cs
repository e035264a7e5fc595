/*
 * Runs a main menu. At start it picks one of two background prefabs and map data based on saved
 * mission progress, opens the main window and restores the saved difficulty. NoweOkno switches
 * windows, hiding the previous one and pushing it onto a back stack. Cofnij, also bound to Escape,
 * pops that stack. The first time the window named "Survival" opens, Synchronizacja compares the
 * device's best time with the one in Wynik.txt, which may be fetched and sent through the Ftp
 * component, and shows both. Mission buttons are generated from a four-digit range string, and Gra
 * stores the choice in static fields before loading scene 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[Serializable]
public class MenuGlowne : MonoBehaviour
{
    public GameObject[] tlo;
    public TextAsset[] tloDane;
    public GameObject komunikat;
    public Transform canvas;
    public Text poziomTekst;
    public Text wynikTekst;

    [HideInInspector]
    public int poziomTrudnosci;
    /// <summary>
    /// Back stack of previously shown windows; its last element is where Cofnij returns to.
    /// </summary>
    public List<GameObject> aktywnosc = new List<GameObject>();

    /// <summary>
    /// Highest unlocked mission read from PlayerPrefs; buttons for higher numbers are dimmed and
    /// made unclickable in UstawianieOkna.
    /// </summary>
    int misja;
    GameObject stareOkno;
    Text staryTekst;

    /// <summary>
    /// Set after the first Synchronizacja, so the score exchange runs once per instance of this
    /// menu.
    /// </summary>
    bool synchronizacja;

    [NonSerialized]
    public static bool pokazano;

    [NonSerialized]
    public static bool pokazywanie;

    [NonSerialized]
    public static int scena;

    /// <summary>
    /// Static so the value outlives this menu after Gra loads scene 1; it stays -1 until a mission
    /// button is chosen.
    /// </summary>
    [NonSerialized]
    public static int mapaId = -1;

    /// <summary>
    /// Name of the chosen survival button's first child; Gra clears it to empty before a mission is
    /// started.
    /// </summary>
    [NonSerialized]
    public static string survivalBohater = string.Empty;

    // Use this for initialization
    public virtual void Start()
    {
        misja = PlayerPrefs.GetInt("Misja");

        int idTlo = 0;
        // tlo and tloDane are indexed in parallel, so the prefab and its map data always match.
        if (misja > 13) ++idTlo;

        Instantiate(tlo[idTlo]);

        EdytorMap.Wczyt(tloDane[idTlo].text, false);

        NoweOkno(canvas.Find("Glowna").gameObject);

        // ustawianie aktualnego poziomu trudności
        if (!PlayerPrefs.HasKey("PoziomTrudnosci"))
            PlayerPrefs.SetInt("PoziomTrudnosci", 1);

        poziomTrudnosci = PlayerPrefs.GetInt("PoziomTrudnosci");
        // Passing 0 leaves the level unchanged but wraps it into 0–3 and refreshes the label.
        PoziomTrudnosci(0);

        // A missing key also reads as 0, so pokazywanie is turned on unless "Pokazywanie" was
        // saved as non-zero.
        if (PlayerPrefs.GetInt("Pokazywanie") == 0)
            pokazywanie = true;
    }

    public virtual void FixedUpdate()
    {
        transform.RotateAround(new Vector3(16, 16, -2.25f), Vector3.forward, 0.1f);
    }

    public virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Cofnij();
    }

    public virtual void NoweOkno(GameObject okno)
    {
        okno.SetActive(true);

        if (stareOkno)
        {
            stareOkno.SetActive(false);

            // Nothing is pushed when going back to a window on the back stack, and a window already
            // on it is not pushed again, so the stack never loops or holds duplicates.
            if (!ZawieraSie(okno) && !ZawieraSie(stareOkno))
                aktywnosc.Add(stareOkno);
        }

        stareOkno = okno;

        // Clears the highlight of the last hovered text so it does not stay coloured on the new
        // window.
        if (staryTekst)
            Exit(staryTekst);

        if (!synchronizacja && okno.name == "Survival")
            Synchronizacja();
    }

    public virtual void Synchronizacja()
    {
        string path = null;
        if (!Application.isEditor)
            path = "/data/data/com.ObvaLix.WarLand/files\\";

        bool poza = false;
        if (Application.internetReachability == NetworkReachability.NotReachable)
            poza = true;

        string sciezka = path + "Wynik.txt";

        if (!poza)
            GetComponent<Ftp>().Download(sciezka);

        // The file is read whether or not the download ran, so offline it uses whatever copy is
        // already at sciezka.
        StreamReader plik = File.OpenText(sciezka);

        string zawartosc = plik.ReadToEnd();
        plik.Close();

        float wynikInternet = PrzeliczanieNaDziesietne(zawartosc);
        
        string dane;
        if (PlayerPrefs.HasKey("Wynik"))
            dane = PlayerPrefs.GetString("Wynik");
        else
            dane = "00:00:00";

        // A missing local record counts as 00:00:00, which is 0 seconds.
        float wynikUrzadzenie = PrzeliczanieNaDziesietne(dane);

        string tekst = "Records:" + "*" + "Global: ";
        // The larger number of seconds wins: a local "01:00:05" (3605) beats a file value of
        // "00:59:59" (3599), so the file is rewritten with the local time and uploaded when
        // online.
        if (wynikUrzadzenie > wynikInternet)
        {
            NadpisywanieWyniku(sciezka, dane);

            if (!poza)
                GetComponent<Ftp>().Upload(sciezka);
            tekst += dane;
        }
        else
            tekst += zawartosc;

        wynikTekst.text = tekst + "*" + "Yours: " + dane;
        // "*" serves as a line separator until here, giving three lines: the heading, the global
        // time and the player's time.
        wynikTekst.text = wynikTekst.text.Replace("*", "\n");

        synchronizacja = true;
    }

    public virtual void NadpisywanieWyniku(string sciezka, string zawartosc)
    {
        File.Delete(sciezka);
        StreamWriter nowyPlik = File.CreateText(sciezka);
        nowyPlik.Write(zawartosc);
        nowyPlik.Close();
    }

    public virtual float PrzeliczanieNaDziesietne(string tekst)
    {
        // Needs at least three integer parts; "01:02:03" gives 3600 + 120 + 3 = 3723.
        string[] rozbicie = tekst.Split(":"[0]);
        return int.Parse(rozbicie[0]) * 3600f + int.Parse(rozbicie[1]) * 60f + int.Parse(rozbicie[2]);
    }

    public virtual bool ZawieraSie(GameObject okno)
    {
        foreach (GameObject obiekt in aktywnosc)
            if (obiekt == okno)
                return true;
        return false;
    }

    public virtual void Cofnij()
    {
        int x = aktywnosc.Count;
        if (x == 0) return;
        GameObject okno = aktywnosc[x - 1];
        // NoweOkno runs before Remove, so ZawieraSie still finds the target and the window being
        // left is not pushed; Remove then drops the target from the stack.
        NoweOkno(okno);
        aktywnosc.Remove(okno);
    }

    public virtual void UstawianieOkna(string dane)
    {
        Transform arkusz = canvas.Find("WyborMisja");
        GameObject panel = arkusz.GetChild(0).gameObject;
        panel.gameObject.SetActive(true);

        // Starting at 1 keeps the template panel at child 0 and destroys the buttons from any
        // earlier call.
        for (int i = 1; i < arkusz.childCount; ++i)
            Destroy(arkusz.GetChild(i).gameObject);

        // For example, "0512" builds 7 buttons named 5 to 11 and labelled Mission 1 to 7.
        int poczatek = int.Parse(dane.Substring(0, 2));
        int koniec = int.Parse(dane.Substring(2, 2));

        int wiersze = koniec - poczatek;
        int rzad = -2;
        int licznik = 0;

        for (int i = 0; i < wiersze; ++i)
        {
            Transform mis = Instantiate(panel).transform;
            mis.SetParent(arkusz);
            // Buttons fill a column of seven at x = -2, then licznik resets and rzad flips sign;
            // the vertical offset is based on wiersze / 4.
            mis.localPosition = new Vector2(rzad, wiersze / 4f - licznik - 0.5f);
            mis.name = poczatek + string.Empty;
            mis.GetComponentInChildren<Text>().text = "Mission " + (i + 1);

            if (poczatek > misja)
            {
                Image obraz = mis.GetComponent<Image>();
                obraz.color = new Color(obraz.color.r, obraz.color.g, obraz.color.b, 0.5f);
                obraz.raycastTarget = false;

                // Index 0 is the button's own Image, so index 1 is the next Image in its
                // hierarchy.
                Image obrazTekst = mis.GetComponentsInChildren<Image>()[1];
                obrazTekst.color = new Color(obrazTekst.color.r, obrazTekst.color.g, obrazTekst.color.b, 0.5f);
            }

            if (licznik == 6)
            {
                rzad *= -1;
                licznik = 0;
            }
            else
                ++licznik;

            ++poczatek;
        }

        // The template was active while cloned so the clones start active; it is hidden again
        // afterwards.
        panel.gameObject.SetActive(false);

        NoweOkno(arkusz.gameObject);
    }

    public virtual void Komunikat(string tekst)
    {
        komunikat.GetComponentInChildren<Text>().text = tekst;
        // When the message is already showing, going back first makes the new text reopen it over
        // the window beneath instead of pushing the message window onto the stack.
        if (komunikat.activeSelf)
            Cofnij();
        NoweOkno(komunikat);
    }

    public virtual void Gra(Transform obiekt)
    {
        Komunikat("Loading");
        survivalBohater = string.Empty;

        if (obiekt.name == "Survival")
            survivalBohater = obiekt.GetChild(0).name;
        else
            mapaId = int.Parse(obiekt.name);

        SceneManager.LoadScene(1);
    }

    public virtual void PoziomTrudnosci(int i)
    {
        // Mathf.Repeat wraps the value into 0–3: 3 + 1 gives 0 and 0 - 1 gives 3.
        poziomTrudnosci = (int)Mathf.Repeat(poziomTrudnosci + i, 4);

        string[] trudnosci = { "Easy", "Normal", "Hard", "Tourist" };
        poziomTekst.text = trudnosci[poziomTrudnosci];

        PlayerPrefs.SetInt("PoziomTrudnosci", poziomTrudnosci);
    }

    public virtual void FaceBook()
    {
        Application.OpenURL("https://www.facebook.com/ExampleStudio/");
    }

    public virtual void Wyjscie()
    {
        Application.Quit();
    }

    public virtual void Enter(Text tekst)
    {
        // Only one text stays highlighted at a time; the previous one returns to white.
        if (staryTekst && staryTekst != tekst)
            Exit(staryTekst);

        tekst.color = new Color32(30, 175, 250, 255);
        staryTekst = tekst;
    }

    public virtual void Exit(Text tekst)
    {
        tekst.color = new Color32(255, 255, 255, 255);
    }
}

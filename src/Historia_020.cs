/*
 * Scripts one mission as a Unity component: Przygotowanie caches the Misja component and sets the
 * player's available options, then Rozruch starts the cutscene coroutine H_0 or H_1 chosen by
 * m.historiaId. H_0 plays the opening dialogue and then starts the timed loops that spawn enemy
 * cavalry, fortress waves, building-produced squads and allied reinforcements. Those loops run
 * while m.panel.historia is false, and TwierdzaZwyciestwo calls PoczatekHistoria once the first
 * enemy unit drops to 30% health. H_1 plays the closing scene and calls Wygrana. Both cutscenes
 * share the postac list, whose slot 0 holds the hero and slot 1 a second speaker.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[Serializable]
[AddComponentMenu("Historia/020")]
public class Historia_020 : MonoBehaviour
{
	public GameObject[] jednostkaNiestandardowa;
	public Material[] jednostkaMaterial;
	private Misja m;
	/// <summary>
	/// Slot 0 is the hero and slot 1 the other speaker. H_0 fills both with Add, and later code
	/// writes them by index, which only works once the list already has two entries.
	/// </summary>
	private List<Transform> postac = new List<Transform>();
	
	/// <summary>
	/// Must run before Rozruch or any coroutine here, because every other method reads m.
	/// </summary>
	public virtual void Przygotowanie()
	{
		m = (Misja)GetComponent(typeof(Misja));
		((Gracz)m.panel.GetComponent(typeof(Gracz))).dostepnosc = new string[]{"Zloto", "Ghul", "Bies", "Ozywianie", "WozMiesa", "Nekromanta", "Atak1", "Obrona1", "Atak2", "Obrona2", "SaleUmarlych", "Plugastwo", "WiezaDuchow"};
	}
	
	public virtual void Rozruch()
	{
		// Uses string-based StartCoroutine, so historiaId 0 runs H_0 and 1 runs H_1. Any other id
		// names a method this class does not have.
		StartCoroutine("H_" + m.historiaId);
	}
	
	/// <summary>
	/// Puts the hero at pozycja, creating one through Gracz.TworzenieBohater if none exists. Either
	/// branch writes postac[0], so postac must already hold one entry.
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
			// A destroyed or missing Transform tests false in Unity, so the slot is refreshed from
			// Gracz before it is moved.
			if (!postac[0])
			{
				postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;
			}
			postac[0].position = pozycja;
		}
	}
	
	public IEnumerator H_0()
	{
		m.kamera.position = new Vector3(29.5f, 16.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		m.panel.transform.position = new Vector2(15, 12);
		// Add rather than indexing, because the list is empty on the first run and these calls
		// create slots 0 and 1.
		postac.Add(m.gracz.bohater);
		postac[0].position = new Vector2(28, 20.5f);
		postac[0].rotation = Quaternion.Euler(0, 0, -45);
		postac.Add(m.JednostkaNiestandardowa(jednostkaNiestandardowa[0], jednostkaMaterial[0], m.sojusznicze, new Vector2(27.5f, 18.5f)));
		postac[1].rotation = Quaternion.Euler(0, 0, 135);
		m.panel.Obrot(postac[1], postac[0].position);
		Transform obiekt = m.Nowa(m.ghul, m.wlasne, new Vector2(30, 21));
		m.panel.Obrot(obiekt, postac[0].position);
		yield return new WaitForSeconds(m.Tekst(m.arcio, "The enemy has an advantage so I created perfect plan. We will focus our main forces on their camp because without commander this huge army will be useless.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "In the meantime second group will guard our home front against cavalry. Is it clear?", postac[0]));
		yield return new WaitForSeconds(m.Tekst("Ghoul", "Eat brains...", obiekt));
		m.panel.Obrot(postac[0], postac[1].position);
		yield return new WaitForSeconds(m.Tekst(m.garam, "I will take care of cavalry attack...", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "No, if you fail then I will lost everything. I'm gonna protect our back.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "As you wish.", postac[1]));
		postac[0].position = new Vector2(13, 16);
		postac[0].rotation = Quaternion.Euler(0, 0, 180);
		// Only the Unity objects are destroyed; postac[1] keeps a dead reference until H_1
		// overwrites it.
		UnityEngine.Object.Destroy(obiekt.gameObject);
		UnityEngine.Object.Destroy(postac[1].gameObject);
		m.KoniecHistoria();
		m.panel.Komunikat("Destroy enemy base");
		StartCoroutine(Kawaleria());
		StartCoroutine(Twierdza());
		// wrogieJednostki[0] is read now, so its health at this moment sets the 30% threshold.
		StartCoroutine(TwierdzaZwyciestwo(m.panel.wrogieJednostki[0].GetComponent<Dane>()));
		StartCoroutine(Produkcja());
		StartCoroutine(Sojusznik());
	}
	
	public IEnumerator H_1()
	{
		BohaterZywot(new Vector2(97, 10.5f));
		m.kamera.position = new Vector3(114.5f, 8.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		TworzenieOddzial(new Vector2(109, 15), Vector2.right, new int[]{3, 1, 0}, new string[]{m.piechur, m.strzelec}, m.wrogie, new Vector2(109, 15));
		// Raises own and allied health to 10000 so the scripted retreat plays out without these
		// units dying.
		foreach (Transform jednostka in m.panel.wlasneJednostki)
		{
			jednostka.GetComponent<Dane>().zdrowie = 10000f;
		}
		foreach (Transform jednostka in m.panel.sojuszniczeJednostki)
		{
			jednostka.GetComponent<Dane>().zdrowie = 10000f;
		}
		// Overwrites slot 1 by index, which relies on H_0 having added two entries in this
		// component.
		postac[1] = m.JednostkaNiestandardowa(jednostkaNiestandardowa[1], jednostkaMaterial[1], m.wrogie, new Vector2(113.5f, 11.5f));
		postac[1].rotation = Quaternion.Euler(0, 0, 135);
		postac[1].GetComponent<BoxCollider>().enabled = false;
		// Taking the speaker and the hero out of the side lists, with the speaker's collider off,
		// keeps the battle logic from targeting or counting them during the dialogue.
		m.panel.wrogieJednostki.Remove(postac[1]);
		m.panel.wlasneJednostki.Remove(postac[0]);
		postac[0].GetComponent<AI>().KomendaRuch(new Vector2(109, 10.5f));
		m.panel.bitwa = true;
		StartCoroutine(Bitwa());
		yield return new WaitForSeconds(m.Tekst(m.uber, "Retreat! Retreat! We have to regroup!", postac[1]));
		m.panel.Obrot(postac[1], postac[0].position);
		m.panel.Obrot(postac[0], postac[1].position);
		yield return new WaitForSeconds(m.Tekst(m.uber, "You! How could you do such a thing to your own father?!", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I just want what's mine... Now it's time to end your live.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.uber, "In few days our king will change his mind and let me kill you. Then you will regret everything you did to this kingdom...", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.uber, "Retreat!", postac[1]));
		postac[1].GetComponent<AI>().KomendaRuch(new Vector2(119, 1.5f));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I won't let you run away.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "Let him be. You will catch him later. For now there are more important things to do.", null));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "What do you mean?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "You have to find body for my soul.", null));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Where should I search?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "In the city named " + m.miastoCzarodzieji, null));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "And what about my invasion?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.zlyDemon, m.garam + " will march your army. It won't take long.", null));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I don't like this idea...", postac[0]));
		m.Wygrana();
	}
	
	public virtual IEnumerator Bitwa()
	{
		// Unlike the spawn loops, this one runs only while historia is true, re-running the enemy
		// search every 0.1 s.
		while (m.panel.historia)
		{
			m.panel.WyszukiwanieWrogowie();
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	/// <summary>
	/// After 50 s, spawns an allied wave every 60 s, but first waits while more than five allies
	/// exist. Each wave forms up at (42,14.5) and heads for (115,14.5).
	/// </summary>
	public virtual IEnumerator Sojusznik()
	{
		int[] warunek = new int[]{2, 3, 1};
		string[] rodzaj = new string[]{m.ghul, m.bies, m.wozMiesa};
		Transform obiekt = null;
		yield return new WaitForSeconds(50);
		while (!m.panel.historia)
		{
			while (m.panel.sojuszniczeJednostki.Count > 5)
			{
				yield return new WaitForSeconds(1);
			}
			TworzenieOddzial(new Vector2(42, 14.5f), -Vector2.right, warunek, rodzaj, m.sojusznicze, new Vector2(115, 14.5f));
			// Only one custom allied unit is kept alive. While it lives, each wave adds a
			// plugastwo unit two tiles up instead.
			if (!obiekt)
			{
				obiekt = m.JednostkaNiestandardowa(jednostkaNiestandardowa[0], jednostkaMaterial[0], m.sojusznicze, new Vector2(42, 14.5f) + Vector2.up*2);
				obiekt.GetComponent<AI>().KomendaRuch(new Vector2(115, 14.5f) + Vector2.up*2);
			}
			else
			{
				m.Nowa(m.plugastwo, m.sojusznicze, new Vector2(42, 14.5f) + Vector2.up*2).GetComponent<AI>().KomendaRuch(new Vector2(115, 14.5f) + Vector2.up*2);
			}
			yield return new WaitForSeconds(60);
		}
	}
	
	public virtual IEnumerator Kawaleria()
	{
		// Counts per column: three knights in column 0 and none in the other columns, so the
		// one-entry rodzaj array is enough.
		int[] warunek = new int[]{3, 0, 0};
		string[] rodzaj = new string[]{m.rycerz};
		// First attack after 10 s, then one every 35 s: units at (2,13), (2,14) and (2,15) march
		// to (30,13) through (30,15).
		yield return new WaitForSeconds(10);
		while (!m.panel.historia)
		{
			TworzenieOddzial(new Vector2(2, 13), -Vector2.right, warunek, rodzaj, m.wrogie, new Vector2(30, 13));
			m.panel.Komunikat("Cavalery attack!");
			yield return new WaitForSeconds(35);
		}
	}
	
	public virtual IEnumerator Twierdza()
	{
		// Starting after 40 s and every 60 s, 3 infantry, 3 riflemen and 1 cannoneer leave
		// (109,15) for (30,15).
		int[] warunek = new int[]{3, 3, 1};
		string[] rodzaj = new string[]{m.piechur, m.strzelec, m.kanonier};
		yield return new WaitForSeconds(40);
		while (!m.panel.historia)
		{
			TworzenieOddzial(new Vector2(109, 15), Vector2.right, warunek, rodzaj, m.wrogie, new Vector2(30, 15));
			yield return new WaitForSeconds(60);
		}
	}
	
	public virtual IEnumerator TwierdzaZwyciestwo(Dane dane)
	{
		// The threshold comes from health at call time. For example, 2000 gives 600, and health is
		// polled each second until it reaches 600 or less.
		float prog = dane.zdrowie*0.3f;
		while (dane.zdrowie > prog)
		{
			yield return new WaitForSeconds(1);
		}
		m.PoczatekHistoria();
	}
	
	/// <summary>
	/// Lays out warunek[i] units of rodzaj[i] in column i, offset by poziom*i, and stacks them
	/// upward by j. rodzaj needs an entry for each column with a nonzero count.
	/// </summary>
	public virtual void TworzenieOddzial(Vector2 pozycja, Vector2 poziom, int[] warunek, string[] rodzaj, string typ, Vector2 cel)
	{
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < warunek[i]; j++)
			{
				// The same offset is added to the target, so the formation holds at the
				// destination. Example: i=1, j=2, poziom=right gives (1,2), spawning at
				// pozycja+(1,2) and heading to cel+(1,2).
				Vector2 plusPozycja = poziom*i + Vector2.up*j;
				m.Nowa(rodzaj[i], typ, pozycja + plusPozycja).GetComponent<AI>().KomendaRuch(cel + plusPozycja);
			}
		}
	}
	
	public virtual IEnumerator Produkcja()
	{
		// The array is built when the coroutine starts, so wrogieJednostki must then hold at least
		// seven entries. Indices 1, 4, 2, 5, 3, 6 set the order in which buildings take over
		// production.
		Transform[] tablica = new Transform[]{m.panel.wrogieJednostki[1], m.panel.wrogieJednostki[4], m.panel.wrogieJednostki[2], m.panel.wrogieJednostki[5], m.panel.wrogieJednostki[3], m.panel.wrogieJednostki[6]};
		int[] warunek = new int[]{3, 2, 0};
		int ilosc = warunek[0] + warunek[1] + warunek[2];
		yield return new WaitForSeconds(70);
		while (true)
		{
			Transform obiekt = null;
			// The first building still alive is used. Destroyed ones test false and are skipped.
			for (int j = 0; j < tablica.Length; j++)
			{
				if (tablica[j])
				{
					obiekt = tablica[j];
					break;
				}
			}
			// Production stops for good once every listed building is gone or story mode begins.
			if (!obiekt || m.panel.historia)
			{
				break;
			}
			TworzenieOddzial2((Vector2)(obiekt.position - new Vector3(4, 2)), warunek, ilosc);
			yield return new WaitForSeconds(60);
		}
	}
	
	/// <summary>
	/// Spawns enemy columns leftward from pozycja, stacking each upward. It then passes the whole
	/// group as a list to SI's ZarzadzanieOddzial coroutine. Produkcja sends 3 infantry and 2
	/// riflemen with ilosc 5.
	/// </summary>
	public virtual void TworzenieOddzial2(Vector2 pozycja, int[] warunek, int ilosc)
	{
		string[] rodzaj = new string[]{m.piechur, m.strzelec, m.kanonier};
		// ilosc must equal the sum of warunek, or the array will be too small or
		// leave empty slots.
		Transform[] jednostki = new Transform[ilosc];
		int iterator = 0;
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < warunek[i]; j++)
			{
				Vector2 plusPozycja = -Vector2.right*i + Vector2.up*j;
				jednostki[iterator] = m.Nowa(rodzaj[i], m.wrogie, pozycja + plusPozycja);
				iterator++;
			}
		}
		((SI)GetComponent(typeof(SI))).StartCoroutine("ZarzadzanieOddzial", jednostki.ToList());
	}
}

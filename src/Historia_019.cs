/*
 * Runs one mission: it limits what the player may build, plays an opening dialogue, runs a
 * survival phase, then plays a closing dialogue. Rozruch starts the coroutine named H_ plus the
 * mission's historiaId, so H_0 plays the opening and H_1 the ending. H_0 fills postac with the
 * hero at index 0 and the custom companion at index 1, then starts three allied spawners and the
 * enemy wave generator. The companion spawner reads postac[1], so it must start after that slot is
 * set. When all waves are spawned and no enemy unit remains, TworzenieOddzial calls
 * PoczatekHistoria.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
[AddComponentMenu("Historia/019")]
public class Historia_019 : Historia
{
	public GameObject jednostkaNiestandardowa;

	public Material jednostkaMaterial;

	private Misja m;

	/// <summary>
	/// Speakers of the dialogues: index 0 is the hero and index 1 is the custom companion unit.
	/// </summary>
	private List<Transform> postac;

	public Historia_019()
	{
		postac = new List<Transform>();
	}

	public override void Przygotowanie()
	{
		// Caches the Misja component that every later method reads; the build list is written to
		// the Gracz component on the mission panel.
		m = (Misja)GetComponent(typeof(Misja));
		((Gracz)m.panel.GetComponent(typeof(Gracz))).dostepnosc = new string[13]
		{
			"Zloto",
			"Ghul",
			"Bies",
			"Ozywianie",
			"WozMiesa",
			"Nekromanta",
			"Atak1",
			"Obrona1",
			"Atak2",
			"Obrona2",
			"SaleUmarlych",
			"Plugastwo",
			"WiezaDuchow"
		};
	}

	public override void Rozruch()
	{
		StartCoroutine("H_" + m.historiaId);
	}

	public override void BohaterZywot(Vector2 pozycja)
	{
		// Spawns the hero if the player has none. Otherwise it rebinds postac[0] when that entry
		// is empty or its object is destroyed, then moves the hero to pozycja. postac must already
		// hold at least one entry, which H_1 ensures before calling.
		if (!((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater)
		{
			StartCoroutine(((Gracz)m.panel.GetComponent(typeof(Gracz))).TworzenieBohater(pozycja));
			postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;
		}
		else
		{
			if (!postac[0])
			{
				postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;
			}
			postac[0].position = pozycja;
		}
	}

	public override IEnumerator H_0()
	{
		m.kamera.position = new Vector3(30.5f, 16.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40f, -26f, 40f);
		m.panel.transform.position = new Vector2(28f, 16f);
		postac.Add(m.gracz.bohater);
		postac[0].position = new Vector2(27f, 19.5f);
		postac[0].rotation = Quaternion.Euler(0f, 0f, -45f);
		postac.Add(m.JednostkaNiestandardowa(jednostkaNiestandardowa, jednostkaMaterial, m.sojusznicze, new Vector2(32f, 18.5f)));
		Transform obiekt = m.Nowa(m.nekromanta, m.wlasne, new Vector2(28.5f, 21f));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Finally! After six months I came back to my homeland...", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Even my father for my arrival prepared a huge welcoming committee. I'm really grateful but I would be even happier when he wouldn't want to use this army to kill me...", postac[0]));
		m.panel.Obrot(obiekt, postac[0].position);
		postac[1].GetComponent<AI>().KomendaRuch(new Vector2(29f, 19.5f));
		yield return new WaitForSeconds(m.Tekst(m.necromancer, "My Lord, " + m.garam + " returned.", obiekt));
		m.panel.Obrot(postac[1], postac[0].position);
		m.panel.Obrot(postac[0], postac[1].position);
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Did you tell him about my arrival?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "Yes.", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "And about that I want to get the throne?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "Yes.", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "And they didn't kill you?!", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "No... They were speaking something about knightly code or something like that...", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I understand. Who will be their commander?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.garam, m.uber + ", Your Highness.", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Nice. I will kill him with pleasure. Did he want to tell me something?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "No, he told me that he is gonna speak with you in jail.", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "We will see...", postac[0]));
		postac[1].GetComponent<AI>().KomendaRuch(new Vector2(42f, 16f));
		// Ends the cutscene before the objective message and the spawners start.
		m.KoniecHistoria();
		m.panel.Komunikat("Kill 260 enemy's soldiers");
		StartCoroutine(BudowlaSojusznik(m.bies, m.panel.sojuszniczeJednostki[0], new Vector2(32f, 11f), new Vector2(41f, 15f)));
		StartCoroutine(BudowlaSojusznik(m.plugastwo, m.panel.sojuszniczeJednostki[1], new Vector2(31f, 20f), new Vector2(41f, 18f)));
		StartCoroutine(BudowlaSojusznikBohater(m.panel.sojuszniczeJednostki[2], new Vector2(30f, 16f), new Vector2(42f, 16f)));
		StartCoroutine(TworzenieOddzial());
	}

	public override IEnumerator H_1()
	{
		// Slots 0 and 1 must exist before BohaterZywot and the companion assignment write to them
		// by index.
		postac.Add(null);
		postac.Add(null);
		BohaterZywot(new Vector2(72f, 18.5f));
		m.kamera.position = new Vector3(74.5f, 16.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40f, -26f, 40f);
		// Hides every own unit except the hero, and every allied unit, so only the two speakers
		// stay in the scene.
		foreach (Transform jednostka in m.panel.wlasneJednostki)
		{
			if (jednostka != postac[0])
			{
				jednostka.gameObject.SetActive(false);
			}
		}
		foreach (Transform jednostka in m.panel.sojuszniczeJednostki)
		{
			jednostka.gameObject.SetActive(false);
		}
		postac[1] = m.JednostkaNiestandardowa(jednostkaNiestandardowa, jednostkaMaterial, m.sojusznicze, new Vector2(72f, 20.5f));
		postac[0].rotation = Quaternion.identity;
		postac[1].rotation = Quaternion.identity;
		yield return new WaitForSeconds(m.Tekst(m.arcio, m.uber + ", is it all you've got? I'm little disappointed...", postac[0]));
		m.panel.Obrot(postac[1], postac[0].position);
		yield return new WaitForSeconds(m.Tekst(m.garam, "No, it isn't. I heard that was only diversion. When we were fighting, our enemy's cavalry surrounded us.", postac[1]));
		m.panel.Obrot(postac[0], postac[1].position);
		yield return new WaitForSeconds(m.Tekst(m.arcio, "How much time do we have?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "Nothing much.", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I disregarded him. We have to prepare defense, quickly!", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "In few minutes... Why not.", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Before you go... do you know something about this weird voices in my head...", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "Yes but I don't think that it's the best moment to talk about that...", postac[1]));
		m.Wygrana();
	}

	public override IEnumerator BudowlaSojusznik(string nazwa, Transform budynek, Vector2 pozycja, Vector2 cel)
	{
		// Up to three units from this building can be alive at once; Unity's null check on a
		// destroyed unit frees its slot.
		Transform[] tablica = new Transform[3];
		while (budynek)
		{
			yield return new WaitForSeconds(30f);
			int i;
			// Rechecks for a free slot every second until one appears, and quits as soon as the
			// building is destroyed.
			while (true)
			{
				i = 0;
				for (; i < 3; i++)
				{
					if (!tablica[i])
					{
						break;
					}
				}
				if (!budynek)
				{
					yield break;
				}
				if (i == 3)
				{
					yield return new WaitForSeconds(1f);
				}
				if (i != 3)
				{
					break;
				}
			}
			tablica[i] = m.Nowa(nazwa, m.sojusznicze, pozycja);
			tablica[i].GetComponent<AI>().KomendaRuch(cel);
		}
	}

	public override IEnumerator BudowlaSojusznikBohater(Transform budynek, Vector2 pozycja, Vector2 cel)
	{
		// Starts from the companion spawned in H_0. A new companion appears only 50 seconds after
		// the current one dies, and only while the building still stands.
		Transform towarzysz = postac[1];
		while (budynek)
		{
			while (towarzysz)
			{
				yield return new WaitForSeconds(1f);
			}
			yield return new WaitForSeconds(50f);
			if (!budynek)
			{
				break;
			}
			towarzysz = m.JednostkaNiestandardowa(jednostkaNiestandardowa, jednostkaMaterial, m.sojusznicze, pozycja);
			towarzysz.GetComponent<AI>().KomendaRuch(cel);
		}
	}

	public override IEnumerator TworzenieOddzial()
	{
		// Units per row of the squad (infantry, ranged, cannoneers), starting at 2, 1 and 0, so 3
		// units in total.
		int[] warunek = new int[3]
		{
			2,
			1,
			0
		};
		string[][] rodzaj = new string[][]
		{
			new string[4]
			{
				m.piechur,
				m.kapitan,
				m.piechur,
				m.piechur
			},
			new string[4]
			{
				m.strzelec,
				m.czarodziejka,
				m.strzelec,
				m.czarodziejka
			},
			new string[4]
			{
				m.kanonier,
				m.kanonier,
				m.kanonier,
				m.kanonier
			}
		};
		Vector2 pozycja = new Vector2(74f, 15f);
		Vector2 pozycja2 = new Vector2(36f, 15f);
		int ilosc = warunek[0] + warunek[1] + warunek[2];
		// Row that each growth step adds a unit to; growth happens after waves 4, 9, 14 and so on,
		// once every five waves.
		int[] tablica = new int[9]
		{
			1,
			2,
			0,
			1,
			2,
			0,
			1,
			2,
			2
		};
		int granica = 4;
		int powtorzenia = 0;
		int pozostalo = 260;
		// Spawns 40 waves, 20 seconds apart. Squad size runs 3, 4, …, 10, each size held for five
		// waves, so 5 × 52 = 260 units, which matches the starting value of pozostalo. The row
		// counts end at 4, 3 and 4, which fits the four names each row of rodzaj holds.
		for (int p = 0; p < 40; p++)
		{
			yield return new WaitForSeconds(20f);
			// The count shown is taken before this wave spawns.
			m.panel.Komunikat("Left soldiers: " + pozostalo);
			Transform[] oddzial = new Transform[ilosc];
			int id = 0;
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < warunek[i]; ++j)
				{
					// Row i is offset along x and unit j along y, so the squad spawns as a small
					// grid starting at pozycja.
					Vector2 kierunek = Vector2.up * (float)j + Vector2.right * (float)i;
					oddzial[id] = m.Nowa(rodzaj[i][j], m.wrogie, pozycja + kierunek);
					--pozostalo;
					oddzial[id].GetComponent<AI>().KomendaRuch(pozycja2);
					++id;
				}
			}
			((SI)GetComponent(typeof(SI))).StartCoroutine("ZarzadzanieOddzial", Enumerable.ToList(oddzial));
			if (p >= granica)
			{
				granica += 5;
				powtorzenia++;
				if (powtorzenia < tablica.Length)
				{
					++ilosc;
					warunek[tablica[powtorzenia]]++;
				}
			}
		}
		// After the last wave, waits until every enemy unit is gone before ending the phase.
		while (m.panel.wrogieJednostki.Count > 0)
		{
			yield return new WaitForSeconds(1f);
		}
		m.PoczatekHistoria();
	}
}

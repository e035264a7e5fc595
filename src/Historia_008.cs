/*
 * Runs one mission's scripted story. Przygotowanie must run first, because it sets m, which every
 * other method uses; it also gives the player's Gracz component its list of available options.
 * Rozruch then starts the coroutine named "H_" plus m.historiaId. H_0 plays the opening dialogue
 * and then starts three loops: crypts that spawn units, timed enemy waves and a town hall check.
 * H_1 plays a closing scene. The postac list holds the scene's characters at fixed slots, and H_1
 * overwrites slots 1 and 2, so it expects H_0 to have filled them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[AddComponentMenu("Historia/008")]
public class Historia_008 : MonoBehaviour
{
	public GameObject jednostkaNiestandardowa;

	public Material jednostkaMaterial;

	private int cel = 10;

	private int licznik;

	private Misja m;

	/// <summary>
	/// Scene characters by slot: 0 is the hero, 1 the captain, and 2 onward the knights or the
	/// custom unit. The constructor creates it empty and H_0 appends in this order.
	/// </summary>
	private List<Transform> postac;

	private Transform[] startowe;

	public virtual void Przygotowanie()
	{
		m = (Misja) GetComponent(typeof(Misja));
		((Gracz) m.panel.GetComponent(typeof(Gracz))).dostepnosc = new string[15]
		{
			"Zloto",
			"Piechur",
			"Strzelec",
			"Ozywianie",
			"Czarodziejka",
			"Atak1",
			"Obrona1",
			"Atak2",
			"Obrona2",
			"Atak3",
			"Obrona3",
			"Kanonier",
			"Twierdza",
			"WiezaStrzala",
			"Rycerz"
		};
	}

	public virtual void Rozruch()
	{
		StartCoroutine("H_" + m.historiaId);
	}

	/// <summary>
	/// Expects postac to already have a slot 0. If the Gracz has no hero yet, it starts the hero's
	/// creation coroutine and stores whatever the bohater field holds right after that start.
	/// Otherwise it reuses the existing hero and only moves it.
	/// </summary>
	public virtual void BohaterZywot(Vector2 pozycja)
	{
		if (!((Gracz) m.panel.GetComponent(typeof(Gracz))).bohater)
		{
			StartCoroutine(((Gracz) m.panel.GetComponent(typeof(Gracz))).TworzenieBohater(pozycja));
			postac[0] = ((Gracz) m.panel.GetComponent(typeof(Gracz))).bohater;
		}
		else
		{
			if (!postac[0])
			{
				postac[0] = ((Gracz) m.panel.GetComponent(typeof(Gracz))).bohater;
			}
			postac[0].position = pozycja;
		}
	}

	public virtual IEnumerator H_0()
	{
		m.kamera.position = new Vector3(41.5f, 10.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40f, -26f, 40f);
		m.panel.transform.position = new Vector2(83.5f, 2.5f);
		postac.Add(m.gracz.bohater);
		postac[0].position = new Vector2(38f, 13.5f);
		postac.Add(m.Nowa(m.kapitan, m.wlasne, new Vector2(41f, 14.5f)));
		m.panel.Obrot(postac[1], postac[0].position);
		m.panel.Obrot(postac[0], postac[1].position);
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "Enemy has prepared a really great army.", postac[1]));
		m.kamera.position = new Vector3(18.5f, 2.5f, -3.79f);
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "It won't be easy to defeat them. Our forces are too small. We need more time.", postac[1]));
		m.kamera.position = new Vector3(41.5f, 10.5f, -3.79f);
		Vector2 punkt = new Vector2(45f, 9f);
		Vector2[] kierunek = new Vector2[3]
		{
			new Vector2(0f, 0f),
			new Vector2(-0.5f, -0.5f),
			new Vector2(0.5f, 0.5f)
		};
		// Adds three knights at slots 2–4, each offset from (45,9) by kierunek[i-2]. Each knight
		// walks to (41,13) plus the same offset, so the formation is kept. For example, i=3 spawns
		// at (44.5,8.5) and heads to (40.5,12.5).
		for (int i = 2; i < 5; i++)
		{
			postac.Add(m.Nowa(m.rycerz, m.wlasne, punkt + kierunek[i - 2]));
			postac[i].GetComponent<AI>().KomendaRuch(new Vector2(41f, 13f) + kierunek[i - 2]);
		}
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Yes, you're right but we must act quickly. It's only matter of time before they will start destroying houses and killing their residents.", postac[0]));
		// Only the first knight's movement is awaited before the characters turn to face each
		// other.
		while (postac[2].GetComponent<AI>().ruch)
		{
			yield return new WaitForFixedUpdate();
		}
		m.panel.Obrot(postac[2], postac[0].position);
		m.panel.Obrot(postac[0], postac[2].position);
		yield return new WaitForSeconds(m.Tekst(m.knight, "My Prince we came her to help you.", postac[2]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Brilliant! Could you tell me who sent you?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.knight, m.uber + ", My Prince.", postac[2]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Then go away. I don't want his help.", postac[0]));
		m.panel.Obrot(postac[1], postac[0].position);
		m.panel.Obrot(postac[0], postac[1].position);
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "But Sir, we're in really bad situations right now.", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Okay but I'm only doing it to save our people.", postac[0]));
		// One offset per postac entry. postac holds five characters here, so j=3 walks to
		// (68,13.5)+(-1,1) = (67,14.5).
		kierunek = new Vector2[5]
		{
			new Vector2(0f, 0f),
			Vector2.up,
			new Vector2(-1f, 0f),
			new Vector2(-1f, 1f),
			new Vector2(-1f, -1f)
		};
		for (int j = 0; j < postac.Count; j++)
		{
			postac[j].GetComponent<AI>().KomendaRuch(new Vector2(68f, 13.5f) + kierunek[j]);
		}
		yield return new WaitForSeconds(1f);
		// Ends story mode before starting the gameplay loops and showing the objective.
		m.KoniecHistoria();
		StartCoroutine(TworzenieKrypta());
		StartCoroutine(TworzenieOddzial());
		StartCoroutine(RatuszTest());
		m.panel.Komunikat("Destroy all enemy's crypts.");
	}

	public virtual IEnumerator H_1()
	{
		BohaterZywot(new Vector2(14f, 37.5f));
		m.kamera.position = new Vector3(17.5f, 34.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40f, -26f, 40f);
		// Hides every unit except the hero so only the scripted characters remain visible.
		foreach (Transform jednostka in m.panel.wrogieJednostki)
		{
			jednostka.gameObject.SetActive(false);
		}
		foreach (Transform jednostka in m.panel.wlasneJednostki)
		{
			if (jednostka != postac[0])
			{
				jednostka.gameObject.SetActive(false);
			}
		}
		postac[1] = m.Nowa(m.kapitan, m.wlasne, new Vector2(16f, 39.5f));
		m.panel.Obrot(postac[1], postac[0].position);
		m.panel.Obrot(postac[0], postac[1].position);
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "Your Highness, we've completely cleared this part of the city from undead.", postac[1]));
		// Slot 2 now holds the custom unit built from the two serialized fields instead of a
		// knight.
		postac[2] = m.JednostkaNiestandardowa(jednostkaNiestandardowa, jednostkaMaterial, m.wlasne, new Vector2(27f, 38f));
		postac[2].GetComponent<AI>().KomendaRuch(new Vector2(17f, 38f));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "That's good. For now we will get some rest...", postac[0]));
		while (postac[2].GetComponent<AI>().ruch)
		{
			yield return new WaitForFixedUpdate();
		}
		m.panel.Obrot(postac[2], postac[0].position);
		m.panel.Obrot(postac[0], postac[2].position);
		yield return new WaitForSeconds(m.Tekst(m.jasia, m.arcio + "! Finally I found you. Are you alright?", postac[2]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, m.jasia + ", I too want to ask you a lot of questions but now, please, let me rest.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.jasia, "Of course, we will talk later.", postac[2]));
		StartCoroutine(SledzenieKamera(postac[0]));
		postac[0].GetComponent<AI>().KomendaRuch(new Vector2(13f, 19f));
		yield return new WaitForSeconds(1f);
		// Not awaited, so this line shows while the hero is still walking.
		m.Tekst(m.arcio, "Why am I feeling so tired?!", postac[0]);
		while (postac[0].GetComponent<AI>().ruch)
		{
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForSeconds(m.Tekst(m.unknown, "It isn't over yet...", null));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "What was that?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.unknown, "You must be ready...", null));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Is anybody... here...", postac[0]));
		postac[0].GetComponent<AI>().anime.Play("Death");
		postac[0].GetComponent<AI>().enabled = false;
		m.Tekst(string.Empty, string.Empty, null);
		yield return new WaitForSeconds(2f);
		m.Wygrana();
	}

	public virtual IEnumerator SledzenieKamera(Transform obiekt)
	{
		// Keeps the camera at a fixed offset from the target. It stops once the target is
		// destroyed or m.panel.historia turns false.
		while (obiekt && m.panel.historia)
		{
			m.kamera.position = obiekt.position + new Vector3(2.5f, -4.5f, -3.79f);
			yield return new WaitForFixedUpdate();
		}
	}

	public virtual IEnumerator TworzenieOddzial()
	{
		// Squad size per unit type: 4 ghouls, 3 of the second type and 1 wagon, so 8 units per
		// wave. Each row of rodzaj has four entries, so no count may exceed 4.
		int[] warunek = new int[3]
		{
			4,
			3,
			1
		};
		int czas = 220;
		int p = 0;
		// Never ends on its own. A wave spawns every 220 seconds near (4,92) and is sent toward
		// (81,9).
		while (true)
		{
			string[][] rodzaj = new string[3][]
			{
				new string[4]
				{
					m.ghul,
					m.ghul,
					m.ghul,
					m.ghul
				},
				new string[4]
				{
					m.bies,
					m.bies,
					m.bies,
					m.bies
				},
				new string[4]
				{
					m.wozMiesa,
					m.wozMiesa,
					m.wozMiesa,
					m.wozMiesa
				}
			};
			Vector2 pozycja = new Vector2(4f, 92f);
			yield return new WaitForSeconds(czas);
			Transform[] oddzial = new Transform[warunek[0] + warunek[1] + warunek[2]];
			int id = 0;
			Vector2 kierunek = default(Vector2);
			for (int i = 0; i < 3; i++)
			{
				int q = 0;
				while (q < warunek[i])
				{
					// Places units in a diagonal grid: q steps along (1,1) and the type row i
					// along (-1,1). For example, i=1 and q=2 gives (1,3), which spawns at (5,95)
					// and targets (82,12).
					kierunek = new Vector2(1f, 1f) * q + new Vector2(-1f, 1f) * i;
					oddzial[id] = m.Nowa(rodzaj[i][q], m.wrogie, pozycja + kierunek);
					oddzial[id].GetComponent<AI>().KomendaRuch(new Vector2(81f, 9f) + kierunek);
					id++;
					q++;
				}
			}
			p++;
		}
	}

	public virtual IEnumerator RatuszTest()
	{
		// Polls once per second while any Ratusz exists. Defeat is only declared if story mode is
		// not running at that moment.
		while (UnityEngine.Object.FindObjectOfType(typeof(Ratusz)))
		{
			yield return new WaitForSeconds(1f);
		}
		if (!m.panel.historia)
		{
			m.Przegrana();
		}
	}

	public virtual IEnumerator TworzenieKrypta()
	{
		// Collects the enemy units named "Krypta" once. Each crypt gets a charge counter that
		// rises by 1 per second.
		List<Transform> lista = new List<Transform>();
		foreach (Transform jednostka in m.panel.wrogieJednostki)
		{
			if (jednostka.name == "Krypta")
			{
				lista.Add(jednostka);
			}
		}
		int[] ladunki = new int[lista.Count];
		while (lista.Count > 0)
		{
			for (int i = 0; i < lista.Count; i++)
			{
				// A destroyed crypt compares as false in Unity's object check, which leads to its
				// removal here.
				if (!lista[i])
				{
					// The counters shift down with the crypts, and the shifted slot is checked again.
					lista.RemoveAt(i);
					System.Array.Copy(ladunki, i + 1, ladunki, i, ladunki.Length - i - 1);
					i--;
				}
				else if (ladunki[i] < 20)
				{
					ladunki[i]++;
				}
				else
				{
					// At a charge of 20 or more, the crypt asks for something within radius 8. A
					// result of (-1,-1) means nothing was found, and the crypt keeps waiting
					// without resetting its charge.
					Vector2 dane = m.panel.SprawdzanieObszar(lista[i].position, 8f, true);
					if (dane != -Vector2.one)
					{
						// Spawns a unit two units away from the crypt, toward -dane. For example,
						// a crypt at (10,10) with dane (-14,-13) gives a difference of (4,3), so
						// the unit appears at (11.6,11.2).
						Vector2 roznica = -dane - (Vector2)lista[i].position;
						Vector2 pozycja = (Vector2)lista[i].position + roznica.normalized * 2f;
						m.Nowa(m.bies, m.wrogie, pozycja);
						ladunki[i] = 0;
					}
				}
			}
			yield return new WaitForSeconds(1f);
		}
		// Reached once every crypt is destroyed, or at once if none were found at the start.
		m.PoczatekHistoria();
	}

	/// <summary>
	/// Creates the list that H_0 appends characters to.
	/// </summary>
	public Historia_008()
	{
		postac = new List<Transform>();
	}
}

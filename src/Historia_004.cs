/*
 * Runs a scripted mission. Przygotowanie spawns the starting objects and sets the allowed unit
 * list, and Rozruch starts the story coroutine. H_0 plays the opening dialogue, sends the four own
 * characters against startowe[0], and then starts the wood check and the enemy waves.
 * BadanieTartak runs alongside and grants 1000 wood once for each of the first five starting
 * objects that is destroyed. When wood reaches cel, SprDrewno calls m.PoczatekHistoria.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Historia/004")]
public class Historia_004 : MonoBehaviour
{
	private int cel = 8000;

	private Misja m;
	/// <summary>
	/// Index 0 holds the hero, 1 the captain, 2 the infantry and 3 the archer, in the order H_0
	/// adds them.
	/// </summary>
	private List<Transform> postac = new List<Transform>();
	private Transform[] startowe;

	public virtual void Przygotowanie()
	{
		m = GetComponent<Misja>();
		// Indices 0–4 are watched by BadanieTartak, index 0 is the opening attack target, and 7
		// and 8 gate enemy spawning, so the array needs at least nine entries.
		startowe = m.TworzeniePostacie();
		m.panel.GetComponent<Gracz>().dostepnosc = new string[] { "Zloto", "Piechur", "Strzelec", "Ozywianie", "Czarodziejka", "Atak1", "Obrona1", "Atak2", "Obrona2" };
	}

	public virtual void Rozruch()
	{
		// The name is built from the story id, so id 0 runs "H_0".
		StartCoroutine("H_" + m.historiaId);
	}

	public virtual void BohaterZywot(Vector2 pozycja)
	{
		if (!m.panel.GetComponent<Gracz>().bohater)
		{
			StartCoroutine(m.panel.GetComponent<Gracz>().TworzenieBohater(pozycja));
			// The creation coroutine has only run to its first yield here. Whatever bohater holds
			// at this point is stored, and postac must already have an element 0.
			postac[0] = m.panel.GetComponent<Gracz>().bohater;
		}
		else
		{
			if (!postac[0]) postac[0] = m.panel.GetComponent<Gracz>().bohater;
			postac[0].position = pozycja;
		}
	}

	public virtual IEnumerator H_0()
	{
		// Started first so it reads all five positions before its first yield, while startowe[0]
		// still exists.
		StartCoroutine(BadanieTartak());

		m.kamera.position = new Vector3(25.5f, 79.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-30, -35, 55);

		m.panel.transform.position = new Vector2(43, 84);

		postac.Add(m.gracz.bohater);

		Vector2 punkt = new Vector2(17, 78);
		Vector2 roznica = new Vector2(-1, 1);
		postac[0].position = punkt;

		postac.Add(m.Nowa(m.kapitan, m.wlasne, new Vector2(24, 83)));
		m.panel.Obrot(postac[1], postac[0].position);
		postac.Add(m.Nowa(m.piechur, m.wlasne, punkt + roznica));
		postac.Add(m.Nowa(m.strzelec, m.wlasne, punkt - roznica));

		postac[0].GetComponent<AI>().KomendaRuch(new Vector2(22, 81));
		postac[2].GetComponent<AI>().KomendaRuch(new Vector2(22, 81) + roznica);
		postac[3].GetComponent<AI>().KomendaRuch(new Vector2(22, 81) - roznica);

		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "Your Highness, preparations are almost ready. Presently we will finish your task.", postac[1]));

		yield return new WaitForSeconds(m.Tekst(m.arcio, "And what is that?", postac[0]));

		m.kamera.position = new Vector3(43.5f, 83.5f, -3.79f);

		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "What? How they reach us so fast? We're didn't collect enough wood yet.", postac[1]));

		yield return new WaitForSeconds(m.Tekst(m.arcio, "How much do we need?", postac[0]));

		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "About " + cel, postac[1]));

		for (int i = 0; i < 4; i++)
		{
			postac[i].GetComponent<AI>().AtakUstawienia(startowe[0]);
			StartCoroutine(postac[i].GetComponent<AI>().KomendaAtak());
		}

		yield return new WaitForSeconds(m.Tekst(m.arcio, "So let's destroy their lumber mills and stole their wood. Thanks to that we will end it much faster.", postac[0]) / 2);

		m.Tekst("", "", null);

		// The camera follows the hero for 500 fixed steps, about 10 s at Unity's default 0.02 s
		// step.
		for (int i = 0; i < 500; i++)
		{
			m.kamera.position = postac[0].position + new Vector3(2.5f, -1.5f, -3.79f);
			yield return new WaitForFixedUpdate();
		}

		// Removing startowe[0] here also triggers its 1000-wood bonus in BadanieTartak.
		m.Usmiercenie(startowe[0]);

		StartCoroutine(SprDrewno());
		StartCoroutine(TworzenieOddzial());

		m.KoniecHistoria();
		m.panel.Komunikat("Collect 8000 lumber");
	}

	public virtual IEnumerator H_1()
	{
		BohaterZywot(new Vector2(8, 41));

		m.kamera.position = new Vector3(10.5f, 38.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-30, -35, 55);

		yield return new WaitForSeconds(m.Tekst(m.arcio, "Okay, we've done. Let's head back to our base.", postac[0]) / 2);

		m.Wygrana();
	}

	public virtual IEnumerator TworzenieOddzial()
	{
		yield return new WaitForSeconds(115);

		int[] ilosc = new int[] { 4, 4, 2 };
		string[] rodzaj = new string[] { m.piechur, m.strzelec, m.kanonier };
		int[] czas = new int[] { 30, 60, 80 };
		Vector2[] pozycja = new Vector2[] { new Vector2(69, 8), new Vector2(80, 11) };

		Vector2 cel = new Vector2(61, 8);

		yield return new WaitForSeconds(1);

		while (true)
		{
			// The maximum wave is 10 units: each pass of the while loop spawns up to two units,
			// one per point. Counts 4, 4 and 2 give 2, 2 and 1 passes, which is 10 units.
			Transform[] oddzial = new Transform[10];
			int id = 0;
			for (int i = 0; i < ilosc.Length; i++)
			{
				int q = ilosc[i];
				while (q > 0)
				{
					// Waits czas[i] before each pair, so the infantry arrive every 30 s.
					yield return new WaitForSeconds(czas[i]);
					for (int p = 0; p < 2; p++)
					{
						// A destroyed spawn object (startowe[7] or startowe[8]) silently skips its
						// slot.
						if (!startowe[7 + p])
							continue;
						oddzial[id] = m.Nowa(rodzaj[i], m.wrogie, pozycja[p]);
						// Units are placed in rows of four, 1.25 apart. For example, id 5 goes to
						// cel + (1.25, 1.25).
						oddzial[id].GetComponent<AI>().KomendaRuch(cel + new Vector2(1.25f * (id / 4), 1.25f * (id % 4)));
						id++;
					}
					q -= 2;
				}
			}

			yield return new WaitForSeconds(8);
			// With both spawn points gone the wave is empty and no squad is sent.
			if (id > 0) GetComponent<SI>().StartCoroutine("ZarzadzanieOddzial", oddzial.ToList());
		}
	}

	public virtual IEnumerator SprDrewno()
	{
		// Polled every 0.1 s.
		while (m.panel.surowce[1] < cel)
			yield return new WaitForSeconds(0.1f);

		m.PoczatekHistoria();
	}

	public virtual IEnumerator BadanieTartak()
	{
		Vector2[] pozycja = new Vector2[5];
		bool[] spr = new bool[5];
		int ilosc = 0;

		for (int i = 0; i < 5; i++)
			pozycja[i] = startowe[i].position;

		while (ilosc < 5)
		{
			for (int i = 0; i < 5; i++)
			{
				// The spr flag ensures each object is rewarded once. The loop ends after all five
				// are gone.
				if (!spr[i] && !startowe[i])
				{
					spr[i] = true;
					PremiaTartak(pozycja[i]);
					ilosc++;
				}
			}

			yield return new WaitForSeconds(1);
		}
	}

	public virtual void PremiaTartak(Vector2 pozycja)
	{
		m.RozpocznijWydobycieTekst("+" + 1000 + "W", new Color32(62, 120, 52, 255), pozycja);
		m.panel.Surowce(1, 1000);
	}
}

/*
 * Scripts a two-part mission stage. Setup caches the Misja component and limits what the player
 * may build, then a coroutine picked by the mission's story index plays a scene. Part 0 places the
 * hero, an ally and three enemy commanders and plays dialogue. It then hands control to the
 * player, starts periodic enemy squad spawning near Krypta or Rzeznia units, and polls until all
 * three commanders are gone before starting the next story segment. Part 1 re-places the hero,
 * hides the other units, plays closing dialogue and declares victory.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
[AddComponentMenu("Historia/018")]
public class Historia_018 : MonoBehaviour
{

	/// <summary>
	/// Prefabs are read by index: 0 for the ally and 1 for each enemy commander. jednostkaMaterial
	/// is read at the same indices, so both arrays need at least two entries.
	/// </summary>
	public GameObject[] jednostkaNiestandardowa;
	public Material[] jednostkaMaterial;
	private int czas = 210;
	private Misja m;
	/// <summary>
	/// Shared by both parts: index 0 holds the hero and index 1 the ally. H_1 writes both slots by
	/// index, so it expects H_0 to have added them first.
	/// </summary>
	private List<Transform> postac = new List<Transform>();
	public virtual void Przygotowanie()
	{
		// Every other method dereferences m, so this must run before Rozruch.
		m = (Misja) GetComponent(typeof(Misja));
		((Gracz) m.panel.GetComponent(typeof(Gracz))).dostepnosc = new string[] {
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
			"SaleUmarlych"
		};
	}

	public virtual void Rozruch()
	{
		// The coroutine is looked up by name, so historiaId 0 runs H_0 and 1 runs H_1.
		StartCoroutine("H_" + m.historiaId);
	}

	public virtual void BohaterZywot(Vector2 pozycja)
	{
		// With no hero, creation is started as a coroutine and postac[0] takes whatever bohater
		// holds right after the call. Otherwise a destroyed postac[0] is re-linked to the current
		// hero before it is moved.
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
		// Camera and panel start near the enemy commanders at the top of the map, while the hero's
		// group stands lower down.
		m.kamera.position = new Vector3(28.5f, 73.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40.0f, -26.0f, 40.0f);
		m.panel.transform.position = new Vector2(38.0f, 7.5f);
		postac.Add(m.gracz.bohater);
		postac[0].position = new Vector2(36.0f, 10.5f);
		postac[0].rotation = Quaternion.Euler(0.0f, 0.0f, -45.0f);
		postac.Add(m.JednostkaNiestandardowa(jednostkaNiestandardowa[0], jednostkaMaterial[0], m.sojusznicze, new Vector2(37.0f, 9.5f)));
		postac[1].rotation = Quaternion.Euler(0.0f, 0.0f, 135.0f);
		// These three commanders are the victory targets passed to WarunekZwyciestwo.
		Transform[] tablica = new Transform[3];
		tablica[0] = m.JednostkaNiestandardowa(jednostkaNiestandardowa[1], jednostkaMaterial[1], m.wrogie, new Vector2(26.0f, 75.5f));
		tablica[1] = m.JednostkaNiestandardowa(jednostkaNiestandardowa[1], jednostkaMaterial[1], m.wrogie, new Vector2(24.0f, 77.5f));
		tablica[2] = m.JednostkaNiestandardowa(jednostkaNiestandardowa[1], jednostkaMaterial[1], m.wrogie, new Vector2(28.0f, 77.5f));
		for (int i = 0; i < 3; i++)
		{
			tablica[i].rotation = Quaternion.Euler(0.0f, 0.0f, -90.0f);
		}
		m.Nowa(m.bies, m.wlasne, new Vector2(36.0f, 11.5f)).rotation = postac[0].rotation;
		m.Nowa(m.bies, m.wlasne, new Vector2(35.0f, 10.5f)).rotation = postac[0].rotation;
		// Tekst's return value is used as the wait length, so each line finishes before the next
		// one shows.
		yield return new WaitForSeconds(m.Tekst(m.garam, "Expect me, there are another three leaders that want to take control of undead army.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I guess that we are standing in front of their gates, aren't we?", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "Yes, you're right.", postac[0]));
		m.kamera.position = new Vector3(38.5f, 6.5f, -3.79f);
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Okay, now you will get your chance to show me your battle skills. Defeat them and then you will become one of my commanders.", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "As you wish.", postac[0]));
		// Only the GameObject is destroyed. The list keeps its slot, which H_1 later overwrites.
		Destroy(postac[1].gameObject);
		m.KoniecHistoria();
		m.panel.Komunikat("Kill enemy commanders");
		// Squad spawning and the victory watch begin only after KoniecHistoria returns control to
		// the player.
		Przypisywanie();
		StartCoroutine(WarunekZwyciestwo(tablica));
	}

	public virtual IEnumerator H_1()
	{
		BohaterZywot(new Vector2(16.0f, 71.0f));
		m.kamera.position = new Vector3(19.5f, 68.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40.0f, -26.0f, 40.0f);
		// The hero and the new ally are the only units left active for the dialogue.
		foreach (Transform jednostka in m.panel.wlasneJednostki)
		{
			if (jednostka != postac[0])
			{
				jednostka.gameObject.SetActive(false);
			}
		}
		foreach (Transform jednostka in m.panel.wrogieJednostki)
		{
			jednostka.gameObject.SetActive(false);
		}
		postac[1] = m.JednostkaNiestandardowa(jednostkaNiestandardowa[0], jednostkaMaterial[0], m.sojusznicze, new Vector2(18.0f, 72.5f));
		m.panel.Obrot(postac[1], postac[0].position);
		m.panel.Obrot(postac[0], postac[1].position);
		yield return new WaitForSeconds(m.Tekst(m.garam, "After such a big victory, nobody will challenge my authority. Undead army is on my command...", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "What?", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "And of course I'm your servant but I have to be their leader because they won't accept someone like you as their commander.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Someone like me?", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "Don't be mad. I'm not creator of my culture. We vampires just don't like demons...", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Demon? Me? And who exactly are you?", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "We're nobly creatures...", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "...of course in their opinion. I'm just want to see how undeads army is growing bigger and bigger.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "So you had chosen wrong ally because I'm gonna destroy you after I will gain my throne.", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "Let's say that I believe you.", postac[0]));
		m.Wygrana();
	}

	public virtual void Przypisywanie()
	{
		// Holds at most six matching units. Later empty slots stay null and Produkcja skips them.
		Transform[] tablicaJednostka = new Transform[6];
		int indeks = 0;
		foreach (Transform jednostka in m.panel.wrogieJednostki)
		{
			if (jednostka.name == "Krypta" || jednostka.name == "Rzeznia")
			{
				tablicaJednostka[indeks++] = jednostka;
			}
		}
		StartCoroutine(Produkcja(tablicaJednostka));
	}

	public virtual IEnumerator Produkcja(Transform[] tablica)
	{
		// Units per formation row. Row 0 holds one unit, and rows 1 and 2 start at one and zero
		// units.
		int[] warunek = new int[] {
			1,
			1,
			0
		};
		while (true)
		{
			yield return new WaitForSeconds(80.0f);
			Transform obiekt = null;
			foreach (Transform jednostka in tablica)
			{
				// Destroyed Unity objects test false, so spawning moves on to the next surviving
				// building.
				if (jednostka)
				{
					obiekt = jednostka;
					break;
				}
			}
			// Spawning ends once every building is destroyed or the panel's historia flag is set.
			if (!obiekt || m.panel.historia)
			{
				break;
			}
			// Squads appear three units below the first surviving building.
			Vector3 pozycja = obiekt.position - (Vector3) (Vector2.up * 3.0f);
			TworzenieOddzial((Vector2) pozycja, Vector2.up, -Vector2.right, warunek);
			// Squads grow between waves. Waves one to three have 2, 3 and 4 units ({1,1,0},
			// {1,2,0}, {1,3,0}). After wave three warunek[2] becomes 1, so every later wave has 5.
			if (warunek[1] < 3)
			{
				warunek[1] = warunek[1] + 1;
			}
			else if (warunek[2] < 1)
			{
				warunek[2] = warunek[2] + 1;
			}
		}
		yield break;
	}

	public virtual IEnumerator WarunekZwyciestwo(Transform[] tablica)
	{
		// Polls once per second. Test returns true only when every entry is null or destroyed.
		while (!Test(tablica))
		{
			yield return new WaitForSeconds(1.0f);
		}
		m.PoczatekHistoria();
	}

	public virtual bool Test(Transform[] tablica)
	{
		foreach (Transform jednostka in tablica)
		{
			if (jednostka)
			{
				return false;
			}
		}
		return true;
	}

	public virtual void TworzenieOddzial(Vector2 pozycja, Vector2 kierunek, Vector2 bok, int[] warunek)
	{
		// The unit type comes from the overall spawn order, not the row. Index 0 is row 0, indices
		// 1–3 are row 1 and index 4 is row 2, so at most five units fit this list.
		string[] rodzaj = new string[] {
			m.plugastwo,
			m.nekromanta,
			m.bies,
			m.nekromanta,
			m.wozMiesa
		};
		int liczba = warunek[0] + warunek[1] + warunek[2];
		Transform[] oddzial = new Transform[liczba];
		int indeks = 0;
		for (int wiersz = 0; wiersz < 3; wiersz++)
		{
			for (int kolumna = 0; kolumna < warunek[wiersz]; kolumna++)
			{
				// Rows step along kierunek and columns along bok. With up and -right and warunek
				// {1,3,0}, units land at p, p+(0,1), p+(-1,1) and p+(-2,1).
				Vector2 przesuniecie = (bok * kolumna) + (kierunek * wiersz);
				// The finished squad is passed as a list to the SI component's ZarzadzanieOddzial
				// coroutine.
				oddzial[indeks] = m.Nowa(rodzaj[indeks], m.wrogie, pozycja + przesuniecie);
				indeks++;
			}
		}
		((SI) GetComponent(typeof(SI))).StartCoroutine("ZarzadzanieOddzial", oddzial.ToList());
	}
}

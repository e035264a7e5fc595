/*
 * Scripts one mission for the Misja component on the same object. Przygotowanie must run first: it
 * caches that component and sets which names the player's Gracz may use. Rozruch then starts the
 * coroutine named H_ plus the mission's historiaId. H_0 places units, plays an intro dialogue
 * through m.Tekst, then launches two endless wave spawners and two watchers that poll the allied
 * and enemy unit lists once a second. H_1 reuses the hero through BohaterZywot, hides other units
 * and plays the closing dialogue before m.Wygrana. The postac list is shared between these
 * methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Historia/010")]
[System.Serializable]
public class Historia_010 : MonoBehaviour {
	/// <summary>
	/// Prefabs indexed in step with jednostkaMaterial; the code reads indices 0 to 3, so both
	/// arrays need at least four entries.
	/// </summary>
	public GameObject[] jednostkaNiestandardowa;
	public Material[] jednostkaMaterial;
	/// <summary>
	/// Cached in Przygotowanie; every other method dereferences it, so calling them before
	/// Przygotowanie fails.
	/// </summary>
	private Misja m;
	/// <summary>
	/// Speaking characters: index 0 is the hero, 1 the companion, and in H_1 index 2 is the enemy
	/// speaker.
	/// </summary>
	private List<Transform> postac;
	private Transform[] startowe;
	
	/// <summary>
	/// Creating the list here means it exists before any Unity callback, so H_0 can Add to it
	/// straight away.
	/// </summary>
	public Historia_010() {
		postac = new List<Transform>();
	}
	
	public virtual void Przygotowanie() {
		m = GetComponent(typeof(Misja)) as Misja;
		(m.panel.GetComponent(typeof(Gracz)) as Gracz).dostepnosc = new string[] {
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
		}
;
	}
	
	public virtual void Rozruch() {
		// The coroutine is looked up by name, so historiaId must produce H_0 or H_1 to match a
		// method here.
		StartCoroutine((("H_") + m.historiaId));
	}
	
	/// <summary>
	/// With no hero, TworzenieBohater is started and whatever bohater holds after its first step is
	/// stored; otherwise the existing hero is reused, re-stored if the list slot was destroyed, and
	/// moved to pozycja.
	/// </summary>
	public virtual void BohaterZywot(Vector2 pozycja) {
		if (!(m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater) {
			StartCoroutine((m.panel.GetComponent(typeof(Gracz)) as Gracz).TworzenieBohater(pozycja));
			postac[0] = (m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater;
		}
		else {
			if (!postac[0]) postac[0] = (m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater;
			postac[0].position = pozycja;
		}
	}
	
	public virtual IEnumerator H_0() {
		m.kamera.position = new Vector3(107.5f, 13.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		m.panel.transform.position = new Vector2(104.5f, 13);
		m.JednostkaNiestandardowa(jednostkaNiestandardowa[2], jednostkaMaterial[2], m.wrogie, new Vector2(31, 20));
		m.JednostkaNiestandardowa(jednostkaNiestandardowa[2], jednostkaMaterial[2], m.wrogie, new Vector2(23, 13));
		m.JednostkaNiestandardowa(jednostkaNiestandardowa[3], jednostkaMaterial[3], m.sojusznicze, new Vector2(60, 20));
		m.JednostkaNiestandardowa(jednostkaNiestandardowa[3], jednostkaMaterial[3], m.sojusznicze, new Vector2(74, 14));
		postac.Add(m.gracz.bohater);
		postac[0].position = new Vector2(105, 17);
		postac.Add(m.JednostkaNiestandardowa(jednostkaNiestandardowa[0], jednostkaMaterial[0], m.wlasne, new Vector2(107, 17)));
		// Each character is turned toward the other so the two face each other during the
		// dialogue.
		m.panel.Obrot(postac[1], postac[0].position);
		m.panel.Obrot(postac[0], postac[1].position);
		// m.Tekst's return value is used as the wait in seconds, so each line stays on screen for
		// the time it reports before the next one.
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I have a big request for you. As you know I'm not feeling well so I can't participate in battle but they need a leader...", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.jasia, "I will do it.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Thank you. I'm really grateful for your help.", postac[1]));
		// Empty speaker and text with no target, called after the last line of this exchange.
		m.Tekst("", "", null);
		postac[1].GetComponent<AI>().KomendaRuch(new Vector2(109, 17));
		while (postac[1].GetComponent<AI>().ruch) yield return new WaitForFixedUpdate();
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I'm happy that you came here to see me...", postac[1]));
		Destroy(postac[1].gameObject);
		// The four coroutines then run in parallel: the spawners loop while panel.historia is
		// false, and the watchers end the mission when one side is empty.
		m.KoniecHistoria();
		StartCoroutine(TworzenieOddzial());
		StartCoroutine(TworzenieOddzial2());
		StartCoroutine(Wygrana());
		StartCoroutine(Przegrana());
	}
	
	public virtual IEnumerator H_1() {
		BohaterZywot(new Vector2(14, 18));
		m.kamera.position = new Vector3(15.5f, 13.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		{
			// Every allied unit is hidden, and below every enemy unit except postac[0], leaving
			// only the dialogue cast visible.
			foreach (Transform jednostka in m.panel.sojuszniczeJednostki) {
				jednostka.gameObject.SetActive(false);
			}
		}
		{
			foreach (Transform jednostka in m.panel.wrogieJednostki) {
				if (jednostka != postac[0]) jednostka.gameObject.SetActive(false);
			}
		}
		// Slot 1 is assigned by index, so the list must already hold at least two entries here.
		postac[1] = m.JednostkaNiestandardowa(jednostkaNiestandardowa[0], jednostkaMaterial[0], m.wlasne, new Vector2(15, 17));
		postac.Add(m.JednostkaNiestandardowa(jednostkaNiestandardowa[1], jednostkaMaterial[1], m.wrogie, new Vector2(12, 16)));
		m.panel.Obrot(postac[1], postac[2].position);
		m.panel.Obrot(postac[0], postac[2].position);
		m.panel.Obrot(postac[2], postac[1].position);
		yield return new WaitForSeconds(m.Tekst(m.arcio, "It's over! You gonna pay for your crimes!", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.garam, ("Let me explain everything. I didn't want to fight with your kingdom but I hadn't had other choices. " + m.zlyWampir + " would kill me if I would negative his orders."), postac[2]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, (m.zlyWampir) + "? I never heard his name before? Who is that?", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "He is one of the strongest vampire that were created many centuries ago.", postac[2]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "You're one of them, right?", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "Yes but I'm just lowly one. He is powerful and he have a big army on his command. If he found out about my failure then he will send another forces and again and again.", postac[2]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "What do you mean?", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "If you spare my life then I will help you kill him.", postac[2]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Can we trust him?", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.jasia, "I don't know...", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Okey, I will help you but if you try to betray me...", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "I don't need to know that because I won't do that.", postac[2]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "So, where are we going?", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.garam, (m.lodowaKraina + "."), postac[2]));
		m.Wygrana();
	}
	
	public virtual IEnumerator TworzenieOddzial() {
		// Squad size per row: infantry, ranged, cannon, read in step with rodzaj below.
		int[] warunek = new int[] {
			3,
			1,
			0
		}
;
		var czas = 50;
		// The first wave comes 10 seconds after start, then one every czas (50) seconds.
		yield return new WaitForSeconds(10);
		var p = 0;
		while (!m.panel.historia) {
			var rodzaj = new string[][] {
				new string[] {
					m.piechur,
					m.kapitan,
					m.piechur,
					m.rycerz
				}
,
				new string[] {
					m.strzelec,
					m.czarodziejka,
					m.strzelec,
					m.strzelec
				}
,
				new string[] {
					m.kanonier,
					m.kanonier,
					m.kanonier,
					m.kanonier
				}
			}
;
			// Units spawn from x=90 and march to x=8. kierunek stacks each row upward by q and
			// shifts each column right by i, so at i=1, q=0 a unit starts at (91,15.5) and is sent
			// to (9,15.5).
			var pozycja = new Vector2(90, 15.5f);
			// Wave p=0 gives 3+1+0 = 4 units.
			var ilosc = warunek[0] + warunek[1] + warunek[2];
			var oddzial = new Transform[ilosc];
			var id = 0;
			for (var i = 0; i < 3; i++) {
				for (var q = 0; q < warunek[i]; q++) {
					var kierunek = Vector2.up * q + Vector2.right * i;
					oddzial[id] = m.Nowa(rodzaj[i][q], m.sojusznicze, pozycja + kierunek);
					oddzial[id].GetComponent<AI>().KomendaRuch(new Vector2(8, 15.5f) + kierunek);
					id++;
				}
			}
			yield return new WaitForSeconds(czas);
			// Growth by wave counter p: infantry reaches 4 at p=6, ranged reaches 2, 3 and 4 at
			// p=4, 7 and 9, and cannons reach 1 then 2 at p=8 and 12. Each row stays within the
			// four names in rodzaj.
			if (p == 6) warunek[0]++;
			if (p == 4 || p == 7 || p == 9) warunek[1]++;
			if (p == 8 || p == 12) warunek[2]++;
			p++;
		}
	}
	
	public virtual IEnumerator TworzenieOddzial2() {
		int[] warunek = new int[] {
			3,
			1,
			0
		}
;
		var czas = 50;
		yield return new WaitForSeconds(10);
		var p = 0;
		while (!m.panel.historia) {
			var rodzaj = new string[][] {
				new string[] {
					m.ghul,
					m.ghul,
					m.plugastwo,
					m.ghul
				}
,
				new string[] {
					m.bies,
					m.bies,
					m.bies,
					m.bies
				}
,
				new string[] {
					m.wozMiesa,
					m.wozMiesa,
					m.wozMiesa,
					m.wozMiesa
				}
			}
;
			// Mirror of the allied spawner: enemies start at x=18 and march to x=92, and columns
			// shift left with i.
			var pozycja = new Vector2(18, 15.5f);
			var ilosc = warunek[0] + warunek[1] + warunek[2];
			var oddzial = new Transform[ilosc];
			var id = 0;
			for (var i = 0; i < 3; i++) {
				for (var q = 0; q < warunek[i]; q++) {
					var kierunek = Vector2.up * q - Vector2.right * i;
					// The second unit of the first row is custom prefab 1 when p % 3 == 1, that is
					// on waves 1, 4, 7 and so on; every other slot comes from m.Nowa by name.
					if (i == 0 && q == 1 && p % 3 == 1) if (p % 3 == 0) oddzial[id] = m.Nowa(rodzaj[i][q], m.wrogie, pozycja + kierunek); else oddzial[id] = m.JednostkaNiestandardowa(jednostkaNiestandardowa[1], jednostkaMaterial[1], m.wrogie, pozycja + kierunek); else oddzial[id] = m.Nowa(rodzaj[i][q], m.wrogie, pozycja + kierunek);
					oddzial[id].GetComponent<AI>().KomendaRuch(new Vector2(92, 15.5f) + kierunek);
					id++;
				}
			}
			yield return new WaitForSeconds(czas);
			if (p == 6) warunek[0]++;
			// Enemy growth is slower: ranged units reach 3 at p=7 and cannons stop at 1 from p=8.
			if (p == 4 || p == 7) warunek[1]++;
			if (p == 8) warunek[2]++;
			p++;
		}
	}
	
	public virtual IEnumerator Przegrana() {
		while (m.panel.sojuszniczeJednostki.Count > 0) yield return new WaitForSeconds(1);
		m.Przegrana();
	}
	
	public virtual IEnumerator Wygrana() {
		while (m.panel.wrogieJednostki.Count > 0) yield return new WaitForSeconds(1);
		m.PoczatekHistoria();
	}
}

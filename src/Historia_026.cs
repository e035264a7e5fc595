/*
 * Runs a mission's two story scenes and the timed waves fought between them. Przygotowanie caches
 * the Misja component in m and sets the player's unlock list; Rozruch reads m, so it has to run
 * after Przygotowanie. H_0 places the towers, plays dialogue, ends story mode and starts two
 * looping squad spawners and a win watcher. Both spawners loop until m.panel.historia is true, and
 * the watcher calls PoczatekHistoria once no enemy units remain. H_1 is a closing scene that ends
 * in m.Wygrana.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
[AddComponentMenu("Historia/026")]
public class Historia_026 : MonoBehaviour {
	public GameObject jednostkaNiestandardowa;
	public Material jednostkaMaterial;
	public GameObject uber;
	public Material uberMaterial;	
	public GameObject wiezaL;
	public GameObject wiezaN;
	private Misja m;
	/// <summary>
	/// Index 0 holds the hero's transform. H_0 adds it, and BohaterZywot only overwrites index 0,
	/// so that entry has to exist before BohaterZywot runs.
	/// </summary>
	private List<Transform> postac;
	public Historia_026() {
		postac = new List<Transform>();
	}
	public virtual void Przygotowanie () {
		m = ((Misja)(GetComponent(typeof(Misja))));
		((Gracz)m.panel.GetComponent(typeof(Gracz))).dostepnosc = new string[] {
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
			"Atak3",
			"Obrona3",
			"SaleUmarlych",
			"Plugastwo",
			"WiezaDuchow",
			"Zmij"
		};
	}
	public virtual void Rozruch () {
		// StartCoroutine by name picks the scene at run time, so each historiaId needs a method
		// named H_ plus that id.
		StartCoroutine("H_" + m.historiaId);
	}
	/// <summary>
	/// Places the hero at pozycja. With no hero it starts the creation coroutine; otherwise it
	/// re-reads bohater if the stored transform was destroyed, then moves it.
	/// </summary>
	public virtual void BohaterZywot (Vector2 pozycja) {
		if (!((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater) {
			StartCoroutine(((Gracz)m.panel.GetComponent(typeof(Gracz))).TworzenieBohater(pozycja));
			// StartCoroutine runs the creation up to its first yield before returning, so bohater
			// may already be set when it is read here.
			postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;
		}
		else {
			if (!postac[0]) {
				postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;
			}
			postac[0].position = pozycja;
		}
	}
	public virtual IEnumerator H_0 () {
		m.kamera.position = new Vector3(137.5f, 7.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		m.panel.transform.position = new Vector2(136, 6.5f);
		postac.Add(m.gracz.bohater);
		postac[0].position = new Vector2(134, 10);
		var obiekt = m.JednostkaNiestandardowa(jednostkaNiestandardowa,jednostkaMaterial,m.sojusznicze, new Vector2(137, 10.5f));
		m.JednostkaNiestandardowa(wiezaN,null,m.sojusznicze, new Vector2(136, 7));
		m.JednostkaNiestandardowa(wiezaN,null,m.sojusznicze, new Vector2(136, 12));
		m.JednostkaNiestandardowa(wiezaL,null,m.wrogie, new Vector2(110, 12));
		m.JednostkaNiestandardowa(wiezaL,null,m.wrogie, new Vector2(93, 7));
		m.JednostkaNiestandardowa(wiezaL,null,m.wrogie, new Vector2(72, 7));
		m.JednostkaNiestandardowa(wiezaL,null,m.wrogie, new Vector2(72, 12));
		m.JednostkaNiestandardowa(wiezaL,null,m.wrogie, new Vector2(49, 12));
		m.JednostkaNiestandardowa(wiezaL,null,m.wrogie, new Vector2(50, 13));
		m.JednostkaNiestandardowa(wiezaL,null,m.wrogie, new Vector2(35, 7));
		m.JednostkaNiestandardowa(wiezaL,null,m.wrogie, new Vector2(36, 6));
		m.JednostkaNiestandardowa(wiezaL,null,m.wrogie, new Vector2(22, 12));
		m.JednostkaNiestandardowa(wiezaL,null,m.wrogie, new Vector2(22, 13));
		m.JednostkaNiestandardowa(wiezaL,null,m.wrogie, new Vector2(22, 7));
		m.JednostkaNiestandardowa(wiezaL,null,m.wrogie, new Vector2(22, 6));
		m.JednostkaNiestandardowa(wiezaL,null,m.wrogie, new Vector2(12, 5));
		// Turns the hero and the ally to face each other before they speak.
		m.panel.Obrot(postac[0], obiekt.position);
		m.panel.Obrot(obiekt, postac[0].position);
		// Each wait lasts as long as m.Tekst returns for that line, so the lines play one after
		// another.
		yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "Let me march an army. I can conquer this city even today.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I wanted to...", obiekt));
		yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "We doesn\'t have time for that.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Why? Why are you in such a hurry?", obiekt));
		yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "I will tell you when we capture city.", postac[0]));
		// The ally exists only for this talk. After it is removed, story mode ends and the two
		// spawners and the win watcher run in parallel.
		Destroy(obiekt.gameObject);
		m.KoniecHistoria();
		StartCoroutine(TworzenieOddzial());
		StartCoroutine(TworzenieOddzial2());
		StartCoroutine(Wygrana());
	}
	public virtual IEnumerator H_1 () {
		BohaterZywot(new Vector2(9, 11));
		m.kamera.position = new Vector3(11.5f, 7.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		// Hides every allied unit so only the scene's actors stay visible.
		foreach (Transform jednostka in m.panel.sojuszniczeJednostki) {
			jednostka.gameObject.SetActive(false);
		}
		var obiekt = m.JednostkaNiestandardowa(jednostkaNiestandardowa,jednostkaMaterial,m.sojusznicze, new Vector2(12, 11.5f));
		var ubcio = m.JednostkaNiestandardowa(uber,uberMaterial,m.wrogie, new Vector2(10, 9.5f));
		m.panel.Obrot(postac[0], ubcio.position);
		m.panel.Obrot(obiekt, ubcio.position);
		m.panel.Obrot(ubcio, obiekt.position);
		yield return new WaitForSeconds(m.Tekst(m.uber, "Aren\'t you satisfied enough?! How many people have to die?!", ubcio));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "It\'s all your fault. If you wouldn\'t resist so much, everything would look difference.", obiekt));
		yield return new WaitForSeconds(m.Tekst(m.uber, "Why you couldn\'t just die there?! Why you have to destroy everything what your ancestry had created?!", ubcio));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Spare me this! Let\'s fight like men!", obiekt));
		yield return new WaitForSeconds(m.Tekst(m.uber, "Like men? With traitor? You don\'t know what honor is... but don\'t be disappointed, I will catch you and kill you with my own hands. Just wait a couple of days.", ubcio));
		// Sends the enemy off while the final line plays.
		ubcio.GetComponent<AI>().KomendaRuch(new Vector2(10, 6.5f));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Coward!", obiekt));
		m.Wygrana();
	}
	/// <summary>
	/// Every 35 seconds sends an enemy squad from (12, 8) to (138, 8). warunek holds each row's
	/// unit count, and rodzaj holds the unit name for each row and column. Each wave, the row
	/// picked by p % 3 moves one step toward growing.
	/// </summary>
	public virtual IEnumerator TworzenieOddzial () {
		int[] warunek = new int[] {
			1,
			1,
			1
		};
		int[] aktualnie = new int[3];
		int[] wymagania = new int[] {
			1,
			2,
			4
		};
		for (int p = 0; ; p++) {
			if (m.panel.historia) {
				break;
			}
			var rodzaj = new string[][] {
				new string[] {
					m.piechur,
					m.rycerz,
					m.rycerz,
					m.rycerz
				},
				new string[] {
					m.strzelec,
					m.czarodziejka,
					m.czarodziejka,
					m.strzelec
				},
				new string[] {
					m.czarodziejka,
					m.strzelec,
					m.strzelec,
					m.czarodziejka
				}
			};
			var pozycja = new Vector2(12, 8);
			var oddzial = new Transform[warunek[0] + warunek[1] + warunek[2]];
			int id = 0;
			for (int i = 0; i < 3; i++) {
				for (int q = 0; q < warunek[i]; q++) {
					// Column q steps up and row i steps left, and the same offset is added to the
					// target, so the squad keeps its shape on the march.
					var kierunek = ((Vector2.up * q) - (Vector2.right * i));
					// Row 0 reaches two units right after wave 0, because aktualnie 1 meets
					// wymagania 1. That makes wave 3 the first to replace its second unit with
					// uber, followed by waves 7, 11 and so on.
					if (((i == 0) && (q == 1)) && ((p % 4) == 3)) {
						oddzial[id] = m.JednostkaNiestandardowa(uber,uberMaterial,m.wrogie, (pozycja + kierunek));
					}
					else {
						oddzial[id] = m.Nowa(rodzaj[i][q],m.wrogie, (pozycja + kierunek));
					}
					oddzial[id].GetComponent<AI>().KomendaRuch(new Vector2(138, 8) + kierunek);
					++id;
				}
			}
			// Example: row 1 needs 2 picks and is picked at p = 1 and p = 4, so wave 5 is the
			// first with two units there. Each growth raises the bar by 3, so the next growth
			// needs 5 picks.
			id = (p % 3);
			// A row grows only up to the names it holds; the wait is outside the cap.
			if (warunek[id] < rodzaj[id].Length) {
				if ((aktualnie[id] = (aktualnie[id] + 1)) >= wymagania[id]) {
					aktualnie[id] = 0;
					wymagania[id] = (wymagania[id] + 3);
					warunek[id] = (warunek[id] + 1);
				}
			}
			// historia is checked after each wait, so the loop ends without spawning again at most
			// 35 seconds after the flag turns true.
			yield return new WaitForSeconds(35);
		}
	}
	/// <summary>
	/// Mirrors TworzenieOddzial for the allied side: squads march from (138, 8) to (12, 8), rows
	/// step right, and the first squad comes 10 seconds in.
	/// </summary>
	public virtual IEnumerator TworzenieOddzial2 () {
		// Row 1 starts empty, so row 2 stands two steps right with a gap between. Row 1 is picked
		// at p = 1, 4 and 7, and reaches 3 picks at p = 7, so wave 8 is the first with a unit
		// there.
		int[] warunek = new int[] {
			1,
			0,
			1
		};
		int[] aktualnie = new int[3];
		int[] wymagania = new int[] {
			2,
			3,
			10
		};
		yield return new WaitForSeconds(10);
		for (int p = 0; ; p++) {
			if (m.panel.historia) {
				break;
			}
			var rodzaj = new string[][] {
				new string[] {
					m.ghul,
					m.plugastwo,
					m.plugastwo,
					m.plugastwo
				},
				new string[] {
					m.nekromanta,
					m.bies,
					m.nekromanta,
					m.bies
				},
				new string[] {
					m.bies,
					m.zmij,
					m.wozMiesa,
					m.wozMiesa
				}
			};
			var pozycja = new Vector2(138, 8);
			// Sized from the current counts, so an empty row takes no slot.
			var oddzial = new Transform[warunek[0] + warunek[1] + warunek[2]];
			int id = 0;
			for (int i = 0; i < 3; i++) {
				for (int q = 0; q < warunek[i]; q++ , id++) {
					var kierunek = ((Vector2.up * q) + (Vector2.right * i));
					oddzial[id] = m.Nowa(rodzaj[i][q],m.sojusznicze, (pozycja + kierunek));
					oddzial[id].GetComponent<AI>().KomendaRuch(new Vector2(12, 8) + kierunek);
				}
			}
			id = (p % 3);
			// A row grows only up to the names it holds; the wait is outside the cap.
			if (warunek[id] < rodzaj[id].Length) {
				if ((aktualnie[id] = (aktualnie[id] + 1)) >= wymagania[id]) {
					aktualnie[id] = 0;
					wymagania[id] = (wymagania[id] + 3);
					warunek[id] = (warunek[id] + 1);
				}
			}
			yield return new WaitForSeconds(35);
		}
	}
	/// <summary>
	/// Checks once a second instead of every frame, and calls PoczatekHistoria a single time when
	/// the enemy list is empty.
	/// </summary>
	public virtual IEnumerator Wygrana () {
		while (m.panel.wrogieJednostki.Count > 0) {
			yield return new WaitForSeconds(1);
		}
		m.PoczatekHistoria();
	}
}

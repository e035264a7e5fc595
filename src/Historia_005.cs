/*
 * Runs a scripted two-part mission on the GameObject that holds Misja. Przygotowanie must run
 * first because it caches m, which every other method reads. Rozruch then starts H_0 or H_1 by
 * name from m.historiaId. H_0 plays the opening dialogue, sends archers to their posts and starts
 * TworzenieOddzial, which spawns twenty enemy waves. H_1 replaces the scene with a scripted last
 * stand and a relief force. The list postac is shared between both parts: index 0 is the hero and
 * index 1 is the captain.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Historia/005")]
[System.Serializable]
public class Historia_005 : MonoBehaviour {

	public GameObject jednostkaNiestandardowa;
	public Material jednostkaMaterial;

	private Misja m;
	/// <summary>
	/// Characters used in the cutscenes. H_1 overwrites index 1 by position, so the list must
	/// already hold at least two entries when H_1 starts.
	/// </summary>
	private System.Collections.Generic.List<Transform> postac = new System.Collections.Generic.List<Transform>();
	private Transform[] startowe;

	/// <summary>
	/// Caches Misja and sets the names the player's Gracz may use.
	/// </summary>
	public virtual void Przygotowanie()
	{
		m = GetComponent<Misja>();
		startowe = m.TworzeniePostacie();
		m.panel.GetComponent<Gracz>().dostepnosc = new string[] {"Zloto", "Piechur", "Strzelec", "Ozywianie", "Czarodziejka", "Atak1", "Obrona1", "Atak2", "Obrona2", "Kanonier"};
	}
	/// <summary>
	/// The coroutine is started by its string name, so m.historiaId selects the method: 0 runs H_0
	/// and 1 runs H_1.
	/// </summary>
	public virtual void Rozruch() {
		StartCoroutine("H_" + m.historiaId);
	}
	/// <summary>
	/// If Gracz has no hero yet, this starts the hero's creation. Otherwise it moves the existing
	/// hero to pozycja, re-reading it into postac[0] if that slot holds a destroyed or missing
	/// object.
	/// </summary>
	public virtual void BohaterZywot(Vector2 pozycja) {
		if (!m.panel.GetComponent<Gracz>().bohater) {
			StartCoroutine(m.panel.GetComponent<Gracz>().TworzenieBohater(pozycja));
			postac[0] = m.panel.GetComponent<Gracz>().bohater;
		} else {
			if (!postac[0]) postac[0] = m.panel.GetComponent<Gracz>().bohater;
			postac[0].position = pozycja;
		}
	}

	public virtual IEnumerator H_0() {
		m.kamera.position = new Vector3 (24.5f, 27.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler (-30, -35, 55);
		m.panel.transform.position = new Vector2 (21, 27);
		postac.Add(m.gracz.bohater);
		postac[0].position = new Vector2 (21, 30.5f);
		postac.Add(m.Nowa (m.kapitan, m.wlasne, new Vector2 (23, 30.5f) ));
		m.panel.Obrot(postac[1], postac[0].position);
		m.panel.Obrot(postac[0], postac[1].position);
		// Each Tekst call returns the time to wait, so every line of dialogue holds the script for
		// its own duration.
		yield return new WaitForSeconds (m.Tekst(m.arcio, "What's the situations?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "Your Highness, we're almost created all fortifications but ... our workers have run away. Probably they...", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I don't want to hear that. We're just wasting our time. What do we have?", postac[0]));
		m.kamera.position = new Vector3 (24.5f, 6.5f, -4.79f);
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "We built some growth on southwest...", postac[1]));
		m.kamera.position = new Vector3 (41.5f, 5.5f, -4.79f);
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "... southeast ...", postac[1]));
		m.kamera.position = new Vector3 (41.5f, 38.5f, -4.79f);
		m.kamera.rotation = Quaternion.Euler (0, -45, 90);
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "... northeast ...", postac[1]));
		m.kamera.position = new Vector3 (24.5f, 27.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler (-30, -35, 55);
		yield return new WaitForSeconds(m.Tekst(m.arcio, "It will do.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "With all due respect, I think you're wrong. We can't hold them back for long time with our actual...", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "We won't. Our succor is on the way.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "When they will arrive?", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Soon.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "You've heard your prince. It's nothing to worry about. Go back to your positions!", postac[1]));
		var pozycja = new Vector2[] {new Vector2(20, 11), new Vector2(35, 11), new Vector2(34, 36)};
		var id = 0;
		// Each unit named "Strzelec" takes the next of the three positions, in list order.
		foreach (Transform element in m.panel.wlasneJednostki) {
			if (element.name == "Strzelec") {
				element.GetComponent<AI>().KomendaRuch(pozycja[id]);
				id++;
			}
		}
		yield return new WaitForSeconds(2);
		// The wave coroutine runs on this component, so it keeps going after KoniecHistoria is
		// called.
		StartCoroutine(TworzenieOddzial());
		m.KoniecHistoria();
	}
	public virtual IEnumerator H_1() {
		BohaterZywot(new Vector2(9, 37.5f));
		// Every unit except the hero is hidden, and both side lists are emptied so only this
		// scene's units remain.
		foreach (Transform jednostka in m.panel.wlasneJednostki) {
			if (jednostka != postac[0]) {
				jednostka.gameObject.SetActive(false);
			}
		}
		foreach (Transform jednostka in m.panel.wrogieJednostki) {
			jednostka.gameObject.SetActive(false);
		}
		m.panel.wlasneJednostki.Clear();
		m.panel.wrogieJednostki.Clear();
		m.panel.wlasneJednostki.Add(postac[0]);
		postac[0].rotation = Quaternion.identity;
		postac[1] = m.Nowa(m.kapitan, m.wlasne, new Vector2(9, 36.5f));
		postac.Add(m.Nowa(m.strzelec, m.wlasne, new Vector2(8, 37.5f)));
		postac.Add(m.Nowa(m.strzelec, m.wlasne, new Vector2(8, 38.5f)));
		postac.Add(m.Nowa(m.piechur, m.wlasne, new Vector2(9, 38.5f)));
		// Indices 0 to 3 are the hero, the captain and two archers, and they are made very
		// durable. Index 4 is the footman, and it gets 30 health.
		for (var i = 0; i < 4; i++) postac[i].GetComponent<Dane>().zdrowie = 10000;
		postac[4].GetComponent<Dane>().zdrowie = 30;
		var punkt = new Vector2(10, 38.5f);
		for (var i = 0; i < 4; i++) {
			// Four enemies are placed in a column from (10, 38.5) down to (10, 35.5) and fill
			// indices 5 to 8.
			postac.Add(m.Nowa(m.piechur, m.wrogie, punkt - new Vector2(0, i)) );
			postac[i + 5].GetComponent<Dane>().zdrowie = 100;
		}
		m.kamera.position = new Vector3(5.5f, 34.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-20, 41, -67.5f);
		m.Tekst(m.arcio, "Stay on your position! Our relief is almost here!", postac[0]);
		m.panel.bitwa = true;
		// Enemies are searched for every 0.1 seconds until the enemy list is empty.
		while (m.panel.wrogieJednostki.Count > 0) {
			m.panel.WyszukiwanieWrogowie();
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(2);
		m.Tekst(m.arcio, "Prepare for another strike!", postac[0]);
		var id = 5;
		punkt = new Vector2(28, 37.5f);
		// Eight enemies form two columns of four, taking ids 5 to 12. Ids 5 to 8 overwrite earlier
		// entries and ids 9 to 12 are appended. Each enemy moves to the same offset around (12,
		// 37.5), so the formation keeps its shape. For example, q = 1 and i = 1 spawns at (26.75,
		// 36.25) and heads to (10.75, 36.25).
		for (var q = 0; q < 2; q++) for (var i = 0; i < 4; i++) {
			var obiekt = m.Nowa(m.piechur, m.wrogie, punkt - new Vector2(q * 1.25f, i * 1.25f));
			if (id == postac.Count) postac.Add(obiekt);
			else postac[id] = obiekt;
			obiekt.GetComponent<Dane>().zdrowie = 100;
			obiekt.GetComponent<AI>().KomendaRuch(new Vector2(12, 37.5f) - new Vector2(q * 1.25f, i * 1.25f));
			id++;
		}
		// Index 10 is the enemy at q = 1, i = 1. StopCoroutine with a string only stops coroutines
		// that were started by that string, which is why both calls use the name.
		StartCoroutine("SledzenieKamera", postac[10]);
		yield return new WaitForSeconds(4);
		StopCoroutine("SledzenieKamera");
		m.panel.wlasneJednostki.Clear();
		Transform ubcio = null;
		punkt = new Vector2(14, 31);
		for (var q = 0; q < 2; q++) for (var i = 0; i < 3; i++) {
			Transform obiekt;
			// The slot at q = 1, i = 1 gets the custom unit ubcio at (12.75, 29.75). The other
			// five slots get knights.
			if (q == 1 && i == 1) {
				obiekt = m.JednostkaNiestandardowa(jednostkaNiestandardowa, jednostkaMaterial, m.sojusznicze, punkt - new Vector2(q * 1.25f, i * 1.25f));
				ubcio = obiekt;
			} else obiekt = m.Nowa(m.rycerz, m.sojusznicze, punkt - new Vector2(q * 1.25f, i * 1.25f));
			postac.Add(obiekt);
			obiekt.GetComponent<AI>().KomendaRuch(new Vector2(14, 35) - new Vector2(q * 1.25f, i * 1.25f));
			id++;
		}
		m.Tekst(m.uber, "Protect the Prince!", ubcio);
		// This follow is not stopped later in the method, so the camera keeps tracking ubcio
		// through the closing dialogue.
		StartCoroutine("SledzenieKamera", ubcio);
		while (m.panel.wrogieJednostki.Count > 0) {
			m.panel.WyszukiwanieWrogowie();
			yield return new WaitForSeconds(0.1f);
		}
		m.Tekst("", "", null);
		postac[0].GetComponent<AI>().KomendaRuch(new Vector2(9.7f, 36));
		postac[1].GetComponent<AI>().KomendaRuch(new Vector2(9.25f, 35));
		ubcio.GetComponent<AI>().KomendaRuch(new Vector2(11, 35));
		while (ubcio.GetComponent<AI>().ruch) yield return new WaitForFixedUpdate();
		m.panel.Obrot(postac[0], ubcio.position);
		m.panel.Obrot(ubcio, postac[0].position);
		yield return new WaitForSeconds(m.Tekst(m.uber, "I'm glad that we've made it on time.", ubcio));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I'm happy to see you again. What's the situation?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.uber, "Young Prince, your brother have been defeated. This war is over.", ubcio));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "And where is he now?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.uber, "At this moment? Probably in dungeons... Let's hurry up, your father wants to see you.", ubcio));
		m.Wygrana();
	}
	/// <summary>
	/// Keeps the camera at a fixed offset from obiekt. The offset places the camera 3.79 below
	/// obiekt on z. It loops until the coroutine is stopped by name.
	/// </summary>
	public virtual IEnumerator SledzenieKamera(Transform obiekt) {
		while (true) {
			m.kamera.position = obiekt.position - new Vector3(3.5f, 3, 3.79f);
			yield return new WaitForFixedUpdate();
		}
	}
	public virtual IEnumerator TworzenieOddzial() {
		// wylosowana counts how often each direction has been picked in the current block of six
		// waves. Each direction is allowed at most twice, so every block of six uses each
		// direction exactly twice before the counts reset.
		var wylosowana = new int[3];
		var iloscWylosowana = 0;
		// warunek holds how many units of each type a wave contains, one row per type. It starts
		// as two footmen, one archer and no gunners.
		var warunek = new int[] {2, 1, 0};
		var komunikat = new string[] {"southwest", "southeast", "northeast"};
		var czas = 50;
		for (var p = 0; p < 20; p++) {
			if (iloscWylosowana == 6) {
				iloscWylosowana = 0;
				wylosowana = new int[3];
			}
			var losowa = -1;
			while (true) {
				losowa = Random.Range(0, 3);
				if (wylosowana[losowa] <= 1) {
					break;
				}
			}
			wylosowana[losowa]++;
			iloscWylosowana++;
			var rodzaj = new string[][] {
				new string[] {m.piechur, m.piechur, m.piechur, m.kapitan},
				new string[] {m.strzelec, m.strzelec, m.strzelec, m.strzelec},
				new string[] {m.kanonier, m.kanonier, m.kanonier, m.kanonier}
			};
			var pozycja = new Vector2[] { //miejsce tworzenia fali
				new Vector2(12, 2), //od południowego-zachodu
				new Vector2(43, 2), //od południowego-wschodu
				new Vector2(43, 45) //od północnego-wschodu
			};
			var cel = new Vector2[] { //domyślne cele
				new Vector2(23, 16),
				new Vector2(30, 17),
				new Vector2(30, 33)
			};
			var right = new Vector2[] { //kierunki "w prawo"
				new Vector2(1, 0),
				new Vector2(0.5f, 0.5f),
				new Vector2(0.5f, -0.5f)
			};
			var up = new Vector2[] { //kierunki "w górę"
				new Vector2(0, 1),
				new Vector2(-0.5f, -0.5f),
				new Vector2(0.5f, 0.5f)
			};
			// Each wave first waits czas seconds. It then announces the attack direction, spawns
			// the wave and waits 5 more seconds.
			yield return new WaitForSeconds(czas);
			m.panel.Komunikat("Enemy attacks from " + komunikat[losowa]);
			var oddzial = new Transform[warunek[0] + warunek[1] + warunek[2]]; //tablica z jednostkami bieżącej fali
			var id = 0;
			for (var i = 0; i < 3; i++) //piechur,strzelec,kanonier,kapitan
				for (var q = 0; q < warunek[i]; q++) {
					// Row i holds type i and column q is its index within the row, laid out along
					// that direction's right and up vectors. For example, direction 0 with i = 1
					// and q = 0 spawns at (12, 3) and moves to (23, 17).
					var kierunek = right[losowa] * q + up[losowa] * i;
					oddzial[id] = m.Nowa(rodzaj[i][q], m.wrogie, pozycja[losowa] + kierunek);
					oddzial[id].GetComponent<AI>().KomendaRuch(cel[losowa] + kierunek);
					id++;
				}
			GetComponent<SI>().StartCoroutine("ZarzadzanieOddzial", oddzial.ToList());
			yield return new WaitForSeconds(5);
			m.panel.Komunikat("Left " + (19 - p) + " waves");
			// Increases take effect from the next wave. Footmen grow after p = 5, 11 and 17,
			// archers after p = 6 and 13, and gunners after p = 7 and 15. Once a fourth footman is
			// allowed, rodzaj[0][3] makes it a captain. At p = 17 the wait drops from 50 to 25
			// seconds for the last two waves.
			if (p % 6 == 5) warunek[0]++;
			if (p % 7 == 6) warunek[1]++;
			if (p % 8 == 7) warunek[2]++;
			if (p == 17) czas /= 2;
			// The cap of 4 keeps q within the four entries of each rodzaj row.
			for (var i = 0; i < 3; i++) if (warunek[i] > 4) warunek[i] = 4; //zapobiegaj przekroczeniu liczby jednostek pojedynczego rodzaju
		}
		yield return new WaitForSeconds(10);
		m.PoczatekHistoria();
	}
}

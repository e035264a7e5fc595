using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Liszu : MonoBehaviour {
	//1 obiektów.
	//Prefaby obiektów zaklęć.
	public GameObject zmrozenieObiekt;
	public GameObject mrozowiskoPrefab;

	//Prefaby obiektów umiejętności.
	public GameObject tarczaObiekt;
	//Stany zaklęć.
	private bool zmrozenie = false;
	private bool mrozowisko = false;
	//Obiekty zaklęć.
	private GameObject mrozowiskoObiekt;

	//2.
	//Skrypty i obiekty gry.
	private Gracz gracz;
	private Panel panel;

	//3.
	//Stany umiejętności.
	private bool tarcza = false;

	//4.
	//Ustawienia startowe.
	public void Poczatek(Gracz skrypt) {
		//Odwołanie do gracza.
		gracz = skrypt;
		panel = (Panel)gracz.GetComponent (typeof(Panel));
		//Czas odnowienia zaklęć.
		gracz.bohaterCzas = new int[]{8, 10, 120};
		//Dostępne punkty umiejętności.
		gracz.bohaterMana = new float[]{260f, 0f};
		//Wymagania dla umiejętności.
		gracz.bohaterWymaganiaMana = new int[]{150, 60, 180};
		//Startuj pasyw jeśli dostępny.
		if (gracz.bohaterZaklecie [3] < 0)
			return;
		//Pobierz parametry pasywu.
		float wartosc = 5 + gracz.bohaterZaklecie [3] * 1.5f;
		StartCoroutine (SprawdzaniePasywa (wartosc));
	}

	//5-6.
	//Wykonaj kod zaklęcia.
	public void Czar(int i) {
		// Setting the cancel flag first stops any earlier cast that is still walking towards its
		// target, so only the newest command goes on.
		gracz.anulowano = true;
		if (i == 0) {
			StartCoroutine (Zmrozenie (true));
			panel.Komunikat ("Choose enemy unit");
			return;
		}
		if (i == 1) {
			StartCoroutine (Tarcza (true));
			panel.Komunikat ("Choose friendly unit");
			return;
		}
		if (i == 2) {
			StartCoroutine (Mrozowisko (true));
			panel.Komunikat ("Choose place");
			return;
		}
	}

	//7.
	//Sprawdzaj wybielenie wskazanego obiektu.
	public void Update() {
		// Two or more touches are ignored so a pinch or multi-finger gesture cannot be read as
		// picking a spell target.
		if (Input.GetMouseButtonDown (0) && Input.touchCount < 2) {
			//Sprawdz zaklęcie ofensywne.
			if (zmrozenie) {
				// Each targeting flag is checked in turn and only the first one set is used, then
				// the method returns.
				StartCoroutine (RzutZmrozenie (gracz.CzarWskazywaniePunkt (gracz.maskaJednostka).transform));
				return;
			}
			//Sprawdz umiejętność defensywną.
			if (tarcza) {
				StartCoroutine (RzutTarcza (gracz.CzarWskazywaniePunkt (gracz.maskaJednostka).transform));
				return;
			}
			//Sprawdz pole ataku obszarowego.
			if (mrozowisko) {
				StartCoroutine (StartMrozowisko ((Vector2)gracz.WskazanieObiekt ((Vector2)Input.mousePosition, gracz.maskaTeren).point));
				return;
			}
		}
	}

	//8.
	//Wykonaj zaklęcie czarowania.
	public IEnumerator Zmrozenie(bool wynik) {
		// The flag is set only after the end of the frame, so the same click that pressed the
		// spell button cannot be taken by Update as the target click.
		yield return new WaitForEndOfFrame ();
		zmrozenie = wynik;
		panel.blokada = wynik;
	}

	//9.
	//Zresetuj używane komendy.
	//Usuń wskazane zaklęcie.
	public void OnDestroy() {
		// If the hero dies while a spell is waiting for a target, the panel lock it set would stay
		// on, so it is released here.
		if(zmrozenie || mrozowisko || tarcza)
			panel.blokada = false;
		if (mrozowiskoObiekt)
			Destroy(mrozowiskoObiekt);
	}

	//10.
	//Wykonaj zaklęcie czasowe.
	public IEnumerator RzutZmrozenie(Transform obiekt) {
		StartCoroutine (Zmrozenie (false));
		if (!obiekt)
			yield break;
		gracz.anulowano = false;
		int zasieg = 4;
		AI ai = GetComponent<AI> ();
		if (Vector2.Distance(transform.position, obiekt.position) > zasieg) {
			// The target may move, so every 50 physics steps the move order is sent again to the
			// target's current position. The loop ends only when the hero gets in range or the
			// cast is cancelled.
			while (true) {
				//Wskaż cel dla jednostki.
				Vector3 pozycja = obiekt.position;
				ai.KomendaRuch (pozycja);
				//Wykonaj sprawdzanie zasięgu.
				int i = 0;
				for (; i < 50; i = i + 1) {
					//Sprawdź dystans jednostek.
					if (Vector2.Distance(transform.position, pozycja) < zasieg)
						break;
					//Poczekaj w pętli.
					if (gracz.anulowano)
						yield break;
					yield return new WaitForFixedUpdate ();
				}
				//Zatrzymaj ruch w zasięgu.
				if (i < 50) {
					ai.ruch = false;
					break;
				}
			}
		}
		//Wykonaj dalsze ataki na wskazany cel.
		int wartosc = 160 + gracz.bohaterZaklecie[0] * 50;
		//Wylicz pozycję wskazanego punktu.
		Vector3 punkt = obiekt.position;
		//Utwórz i zakończ efekt.
		Destroy(Instantiate(zmrozenieObiekt, punkt, Quaternion.Euler(180, 0, 0)), 1.5f);
		//Szukaj jednostek wokół celu.
		foreach (Transform wrog in panel.wrogieJednostki) {
			//Sprawdź budynki.
			if (wrog.GetComponent<Dane>().budynek)
				continue;
			//Sprawdź dystans jednostki.
			if (Vector2.Distance((Vector2)wrog.position, punkt) >= 1.5f)
				continue;
			//Zadaj obrażenia jednostce.
			panel.Atak(wrog, wartosc, true);
		}
		// The index passed starts the cooldown for this spell slot, matching the order in
		// bohaterCzas.
		panel.misja.StartCoroutine ("BohaterCzasCzar", 0);
	}

	//11.
	//Wykonaj zaklęcie czarowania.
	public IEnumerator Tarcza(bool wynik) {
		yield return new WaitForEndOfFrame ();
		tarcza = wynik;
		panel.blokada = wynik;
	}

	//12.
	//Wykonaj zaklęcie otrzymania pancerza.
	public IEnumerator RzutTarcza(Transform obiekt) {
		StartCoroutine (Tarcza (false));
		if (!obiekt)
			yield break;
		// The component is fetched before the tag check, but it is used only after the hero
		// reaches a friendly unit.
		Dane dane = (Dane)obiekt.transform.GetComponent (typeof(Dane));
		//Sprawdź rodzaj jednostki.
		if (obiekt.tag == "Wrogie") {
			panel.Komunikat ("Can't cast on enemy unit");
			yield break;
		}
		//Wykonaj instrukcje zaklęcia.
		gracz.anulowano = false;
		int zasieg = 4;
		AI ai = GetComponent<AI> ();
		if (Vector2.Distance(transform.position, obiekt.position) > zasieg) {
			while (true) {
				//Wskaż cel dla jednostki.
				Vector3 pozycja = obiekt.position;
				ai.KomendaRuch (pozycja);
				//Wykonaj sprawdzanie zasięgu.
				int i = 0;
				for (; i < 50; i = i + 1) {
					//Sprawdź dystans jednostek.
					if (Vector2.Distance(transform.position, pozycja) < zasieg)
						break;
					//Poczekaj w pętli.
					if (gracz.anulowano)
						yield break;
					yield return new WaitForFixedUpdate ();
				}
				//Zatrzymaj ruch w zasięgu.
				if (i < 50) {
					ai.ruch = false;
					break;
				}
			}
		}
		//Zakończ działanie zaklęcia.
		int wartosc = 50 + gracz.bohaterZaklecie [1] * 20;
		GameObject efekt = Instantiate (tarczaObiekt, obiekt.transform.position, Quaternion.Euler (180, 0, 0), obiekt.transform);
		dane.pancerz = dane.pancerz + wartosc;
		// The visual lasts 15 seconds, while the armour bonus is removed after 12.
		Destroy (efekt, 15);
		panel.StartCoroutine (ZakonczTarcza(dane, wartosc));
		panel.misja.StartCoroutine ("BohaterCzasCzar", 1);
	}

	//13.
	//Zakończ wzmocnienie.
	public IEnumerator ZakonczTarcza(Dane dane, int wartosc) {
		// The same amount is taken off later. The null check covers a unit destroyed during the
		// shield.
		yield return new WaitForSeconds (12f);
		//Zakończ działanie zaklęcia.
		if (dane)
			dane.pancerz = dane.pancerz - wartosc;
	}

	//14.
	//Wykonaj zaklęcie czasowe.
	public IEnumerator Mrozowisko(bool wynik) {
		yield return new WaitForEndOfFrame ();
		mrozowisko = wynik;
		panel.blokada = wynik;
	}

	//15.
	//Wykonaj zaklęcie bojowe.
	public IEnumerator StartMrozowisko(Vector2 punkt) {
		StartCoroutine (Mrozowisko (false));
		gracz.anulowano = false;
		int zasieg = 5;
		AI ai = GetComponent<AI> ();
		if (Vector2.Distance(transform.position, punkt) > zasieg) {
			while (true) {
				//Wskaż cel dla jednostki.
				ai.KomendaRuch (punkt);
				//Wykonaj sprawdzanie zasięgu.
				int i = 0;
				for (; i < 50; i = i + 1) {
					//Sprawdź dystans jednostek.
					if (Vector2.Distance(transform.position, punkt) < zasieg)
						break;
					//Poczekaj w pętli.
					if (gracz.anulowano)
						yield break;
					yield return new WaitForFixedUpdate ();
				}
				//Zatrzymaj ruch w zasięgu.
				if (i < 50) {
					ai.ruch = false;
					break;
				}
			}
		}
		//Utwórz pole mrożące.
		mrozowiskoObiekt = Instantiate (mrozowiskoPrefab, punkt + (Vector2)new Vector3 (0, 0, 0.1f), Quaternion.Euler (180, 0, 0));
		// The lock is released once the field exists, because Update will not run the area spell
		// again.
		panel.blokada = false;
		int wartosc = 80 + gracz.bohaterZaklecie [2] * 20;
		panel.misja.StartCoroutine ("BohaterCzasCzar", 2);
		//Wykonaj odliczanie z obrażeniami.
		for (int i = 0; i < 10; i = i + 1) {
			yield return new WaitForSeconds (1);
			//Ustaw maskę kolizji dla szukania obiektów i pobranie tablicy.
			Collider[] hits = Physics.OverlapSphere (mrozowiskoObiekt.transform.position, 6, gracz.maskaJednostka);
			//Zwróć obiekt z tablicy hitów.
			foreach (Collider hit in hits) {
			//Sprawdź typ jednostki.
			if (hit.transform.tag == "Wrogie")
				panel.Atak (hit.transform, wartosc, true);
			}
		}
		// Emission stops first, and the object is kept 3 more seconds so the particles already
		// emitted can fade.
		mrozowiskoObiekt.GetComponent<ParticleSystem> ().Stop ();
		Destroy (mrozowiskoObiekt, 3);
	}

	//16.
	//Wykonaj regenerację punktów umiejętności.
	public IEnumerator SprawdzaniePasywa(float wartosc) {
		while (true) {
			yield return new WaitForSeconds (1f);
			//Pobranie punktów umiejętności.
			gracz.bohaterMana [0] = gracz.bohaterMana [0] + wartosc * (1 - gracz.bohaterMana[0]/gracz.bohaterMana[1]);
			if (gracz.bohaterMana [0] > gracz.bohaterMana [1])
				gracz.bohaterMana [0] = gracz.bohaterMana [1];
		}
	}
}

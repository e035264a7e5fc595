using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MarudnaStonka : MonoBehaviour {
	//Obiekt baneru.
	public GameObject baner;
	//Zmienne.
	[HideInInspector]
	public float czas = 0;
	[HideInInspector]
	public int licznik = 0;
	//Interfejs.
	[HideInInspector]
	public Panel panel;

	//Utrzymaj obiekt.
	public void Start() {
		//Wyszukaj obiekty opcji.
		if (GameObject.FindGameObjectsWithTag("MegaStonka").Length > 1)
			Destroy(gameObject);
		DontDestroyOnLoad(gameObject);
		//Uruchom odliczanie.
		StartCoroutine(Praca());
	}

	//Odliczaj czas do reklamy.
	public IEnumerator Praca() {
		while (true) {
			yield return new WaitForEndOfFrame();
			//Odlicz czas.
			czas = czas + Time.deltaTime;
			// licznik counts unpaused frames, while czas counts all time.
			if(!panel || !panel.pauza)
				licznik = licznik + 1;
			//Sprawdź czas.
			if (czas >= 300) {
				//Sprawdź internet.
				if(Application.internetReachability == NetworkReachability.NotReachable)
					StartCoroutine (Baner (licznik/80));
				else
					SendMessage ("Reklama");
				//Zresetuj dane.
				czas = 0;
				licznik = 0;
			}
		}
	}

	//Włącz baner.
	public IEnumerator Baner(int ilosc) {
		//Zapisz stan interfejsu i czasu.
		bool wynik = false;
		if (panel) {
			if (panel.historia) {
				// The banner waits until the history screen closes, and that waiting restarts the
				// next countdown.
				while (panel.historia) {
					yield return new WaitForEndOfFrame();
				}
				czas = 0;
				licznik = 0;
			}
			// The previous lock state is saved so it can be put back after the banner.
			wynik = panel.blokada;
			panel.blokada = true;
		}
		float wartosc = Time.timeScale;
		// With time scale at zero, the wait below counts frames, because timed waits would never
		// finish.
		Time.timeScale = 0;
		//Utwórz obiekt.
		Transform obiekt = Instantiate (baner).transform;
		Transform rodzic = GameObject.FindGameObjectWithTag ("MainCamera").transform.Find ("Interfejs");
		//Sprawdź rodzica.
		if (!rodzic)
			rodzic = GameObject.Find ("Canvas").transform;
		//Ustaw rodzica.
		obiekt.SetParent(rodzic);
		obiekt.localScale = Vector3.one;
		obiekt.localPosition = Vector2.zero;
		obiekt.localRotation = Quaternion.identity;
		obiekt.name = "Baner";
		//Poczekaj ilośc klatek.
		for (int i = 0; i < ilosc; i = i + 1) {
			yield return new WaitForEndOfFrame ();
		}
		//Usuń obiekt.
		Destroy (obiekt.gameObject);
		// The time scale saved before the banner is restored rather than set to 1.
		Time.timeScale = wartosc;
		if (panel)
			panel.blokada = wynik;
	}
}

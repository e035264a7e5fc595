/*
 * Gives a hero three spells and a passive. Poczatek must run first: it stores the Gracz and its
 * Panel, fills the cooldown and mana arrays, and scales the summon template by the level in
 * bohaterZaklecie[1]. Czar picks a spell by index. Index 0 arms targeting, so Update waits for a
 * click on terrain and FalaRzucanie casts there. Index 1 spawns the summon, and index 2 makes
 * nearby allies immortal. The fala flag and panel.blokada are shared by Fala, Update and
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class Jasia : MonoBehaviour {
	//Czar:
	public GameObject falaObiekt;
	GameObject efektGlobalna;
	bool fala;
	
	//Niesmiertelnosc:
	public GameObject niezniszczalnoscObiekt;
	
	//Zywiolak
	public Transform zywiolak;
	public Transform zywiolakMiejsce;
	
	//Podstawowe:
	Gracz gracz;
	Text[] tekst;
	Panel panel;
	
	/// <summary>
	/// Looked up once in Poczatek from the template's name and reused for every spawn.
	/// </summary>
	int zywiolakId;
	
	//Poczatek:
	public void Poczatek (Gracz skrypt) {
		gracz = skrypt;   
        panel = gracz.GetComponent(typeof(Panel)) as Panel;
        
        zywiolakId = panel.IdJednostka(zywiolak.name);
        
        gracz.bohaterCzas = new int[] {10, 20, 120}; //czas: Fala, Zywiolak, Niesmiertelnosc
        gracz.bohaterMana = new float[] {285f, 0}; //mana: Fala, Zywiolak
        gracz.bohaterWymaganiaMana = new int[] {75, 125, 100}; //wymagane zdolnosci dla czaru Fala i Zywiolak
        
        // The model grows by 10% of its base size per level: at level 2, 0.25 + 0.05 gives 0.3.
        float wielkosc = 0.25f + gracz.bohaterZaklecie[1]*0.025f;
		zywiolak.GetChild(0).transform.localScale = new Vector3(wielkosc, wielkosc, wielkosc);
		
		Vector3 wektor = new Vector3(0.903f, 1.533f, 2.4f);
		// The collider's size and centre are scaled by 1 + 0.1 × level, so level 2 makes them 1.2
		// times the base vector.
		zywiolak.GetComponent<BoxCollider>().size = wektor + wektor * gracz.bohaterZaklecie[1] * 0.1f;
		wektor = new Vector3(-0.302f, 0, -1.2f);
		zywiolak.GetComponent<BoxCollider>().center = wektor + wektor * gracz.bohaterZaklecie[1] * 0.1f;
		
		(zywiolak.GetComponent(typeof(Dane)) as Dane).zdrowie = 525 + gracz.bohaterZaklecie[1] * 60;
		zywiolak.GetComponent<AI>().obrazenia = 20 + gracz.bohaterZaklecie[1] * 4.1f;
		wielkosc = 0.15f + gracz.bohaterZaklecie[1] * 0.015f;
		zywiolak.GetComponent<AI>().pocisk.transform.GetChild(0).localScale = new Vector3(wielkosc, wielkosc, wielkosc);
		
        // The passive only starts when bohaterZaklecie[3] is zero or more.
        if (gracz.bohaterZaklecie[3] >= 0) StartCoroutine(Pasywka());
	}
	public IEnumerator Pasywka () {
		yield return new WaitForEndOfFrame ();
		
		// Multiplies regeneration[1] by 1.2 + 0.05 × level: at level 2 it becomes 1.3 times its
		// value.
		gracz.bohaterRegeneracja[1] += (0.05f * gracz.bohaterZaklecie[3] + 0.2f) * gracz.bohaterRegeneracja[1];
	}
	
	//Czar:
	public void Czar (int i) {
		// A FalaRzucanie already running checks this flag and stops. FalaRzucanie clears it again
		// when a new cast begins.
		gracz.anulowano = true;

		if (i == 0) {
			StartCoroutine(Fala(true));
			//komunikat
			panel.Komunikat("Choose place");
		}
		if (i == 1) Zywiolak();
		if (i == 2) panel.StartCoroutine(Niesmiertelnosc());
	}
	public void Update () {
		// Only a left click with fewer than two touches counts as choosing the target.
		if (fala && Input.GetMouseButtonDown(0) && Input.touchCount < 2) {
			RaycastHit hit = gracz.CzarWskazywaniePunkt(gracz.maskaTeren);
			// A click that misses the terrain disarms targeting without casting.
			if (hit.transform) StartCoroutine(FalaRzucanie(hit.point)); else StartCoroutine(Fala(false));
		}
	}
	
	//Fala:
	public IEnumerator Fala(bool wynik) {
		yield return new WaitForEndOfFrame();
		
		// The change waits for the end of the frame. Update in the current frame still sees the
		// old value, so the click that armed the spell cannot also cast it.
		fala = wynik;
		panel.blokada = wynik;
	}
	public IEnumerator FalaRzucanie (Vector2 punkt) {
		StartCoroutine (Fala (false));
		gracz.anulowano = false;
		
		//Zasieg:
		int zasieg = 4;
		
		AI ai = GetComponent<AI>();
		// If the point is more than 4 units away, the hero is ordered to move and the loop waits
		// until it is in range.
		if (Vector2.Distance(transform.position, punkt) > zasieg) {
			ai.KomendaRuch (punkt);
			
			while (Vector2.Distance (transform.position, punkt) > zasieg) {
				// Cancelling during the approach ends the cast before any effect is created.
				if (gracz.anulowano) yield break;
				yield return new WaitForFixedUpdate ();
			}
		}
		// Stops the movement ordered above, even when the hero was already in range.
		ai.ruch = false;
		
        //misja
        panel.misja.StartCoroutine("BohaterCzasCzar", 0);
		
		//Zadaje obrazenia obszarowo, zadaje trzy razy:
		int wartosc = 50 + gracz.bohaterZaklecie[0] * 10;
		efektGlobalna = Instantiate (falaObiekt, punkt, falaObiekt.transform.rotation);
		ai.blokadaAnimacja = true;
		Animation anime = efektGlobalna.GetComponent<Animation>();
		float animacja = anime["Spell"].length;
		LayerMask maska = gracz.maskaJednostkaBudynek;
		
		// Three pulses, each one animation long. At level 2, each pulse deals 50 + 20 = 70 damage,
		// so 210 in total.
		for (int i = 0; i < 3; i++) {
			ai.anime.Play("Spell");
			anime.Play("Spell");
			panel.Obrot (transform, punkt);
			yield return new WaitForSeconds (animacja);
			
			// A cancel during a pulse removes the effect and unlocks animations before any damage
			// is dealt.
			if (gracz.anulowano) {
				KoniecFala();
				yield break;
			}
			
			// Damage is measured from the chosen point, where the wave stands, within 4 units.
			Vector3 pozycja = efektGlobalna.transform.position;
			foreach (Transform wrog in panel.wrogieJednostki) {
				if (Vector2.Distance (wrog.position, pozycja) < 4)
                    panel.Atak (wrog, wartosc, true);
			}
		}
		KoniecFala();
	}
	public void KoniecFala () {
		Destroy (efektGlobalna);
		GetComponent<AI>().blokadaAnimacja = false;
	}
	public void OnDestroy () {
		// Clears the panel's block if the hero is destroyed while waiting for a target.
		if (fala && panel) panel.blokada = false;
		if (efektGlobalna) KoniecFala();
	}
	
	//Niesmiertelnosc:
	public IEnumerator Niesmiertelnosc () {
		AI ai = GetComponent<AI>();
		
		//Szuka w ponizszej odleglosci i dodaje do listy:
		List<Transform> lista = new List<Transform>();
		// Only units within 5 units whose Dane is not hostile are collected.
		Collider[] jednostki = Physics.OverlapSphere (transform.position, 5f, gracz.maskaJednostka);
		for (int i = 0, q = jednostki.Length; i < q; i++) if (!(jednostki[i].GetComponent(typeof(Dane)) as Dane).wrogie) lista.Add(jednostki[i].transform);
		
		// At level 2 the immortality lasts 4 + 6 = 10 seconds.
		int czas = 4 + 3 * gracz.bohaterZaklecie[2];
        //misja
        panel.misja.StartCoroutine("BohaterCzasCzar", 2);
		
		//Efekt:
		foreach (Transform jednostka in lista) {
			GameObject efekt = Instantiate (niezniszczalnoscObiekt, jednostka.position, niezniszczalnoscObiekt.transform.rotation);
			efekt.transform.parent = jednostka;
			// The effect lives for the 3.3-second delay plus the immortality time.
			Destroy (efekt, czas + 3.3f);
		}
		yield return new WaitForSeconds(3.3f);

		// Units destroyed during the delay are skipped.
		foreach (Transform jednostka in lista) if (jednostka) (jednostka.GetComponent(typeof(Dane)) as Dane).niesmiertelnosc = true;
		
		yield return new WaitForSeconds(czas);
		
		foreach (Transform jednostka in lista) {
            if (!jednostka) continue;
            (jednostka.GetComponent(typeof(Dane)) as Dane).niesmiertelnosc = false;
        }
	}
	
	//Sblokowanie Zywiolaka.
	public void Zywiolak() {
        // The summon appears at the zywiolakMiejsce marker and uses this object's tag.
        Transform nowyZywiolak = panel.TworzenieJednostka(zywiolakId, tag, zywiolakMiejsce.position);
        panel.misja.UsmiercenieUstaw(nowyZywiolak.transform, 60);
        panel.misja.StartCoroutine("BohaterCzasCzar", 1);
	}
}

/*
 * Runs a building's production queue of units, research and town-hall upgrades one entry at a
 * time, with a progress bar, and refunds what is still queued when the building is destroyed.
 * PrzygotowanieRozwoj appends a product index and a type to the parallel lists id and rodzaj,
 * raises that product's count in ilosc, and starts Rozwijanie only when the queue had been empty.
 * Rozwijanie reads the head entry, waits its build time while it widens the bar, applies the
 * result and then removes the head. Start sets panel, the spawn point and ilosc, and sets the bar
 * position only after history playback and a delay.
 */
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
[UnityEngine.AddComponentMenu("Budynek/Produkcja")]
public class Produkcja : UnityEngine.MonoBehaviour {
	
	public string[] produkt;
	[UnityEngine.HideInInspector]
	public bool aktywny;
	[UnityEngine.HideInInspector]
	public bool blokada;
	/// <summary>
	/// Indexes into produkt, one per queued entry and paired by position with rodzaj; entry 0 is
	/// the one being built.
	/// </summary>
	public List<int> id = new List<int>();
	[UnityEngine.HideInInspector]
	public int[] ilosc;
	[UnityEngine.HideInInspector]
	public List<int> rodzaj = new List<int>(); //0 jednostka, 1 rozwoj, 2 ratusz
	
	Panel panel;

	Image pasek;
	UnityEngine.Vector2 pozycja;
	UnityEngine.Vector3 pozycjaPasek;
	
	public virtual System.Collections.IEnumerator Rozwijanie() {
		int i = 0;
		float rozmiar = GetComponent<Dane>().pasekRozmiar;
		pasek = panel.NowyPasek(null, rozmiar, false);
		pasek.transform.parent.position = pozycjaPasek;
		
		// Entries added while a wait is running are picked up by this same loop, because
		// PrzygotowanieRozwoj starts no second coroutine once the queue already holds an entry.
		while(id.Count > 0) {
			int czas;
			if(rodzaj[0] == 1) { //rozwoj
				string dodatek;
				// Research names containing "Zloto" get the player's race id appended before the
				// time lookup.
				if(produkt[id[0]].Contains("Zloto")) {
					dodatek = panel.GetComponent<Gracz>().idRasa.ToString();
				}
				else {
					dodatek = string.Empty;
				}
				czas = panel.GetComponent<Rozwoj>().czas[panel.GetComponent<Rozwoj>().IdRozwoj(produkt[id[0]] + dodatek)];
			}
			else { //jednostka
				// This branch also serves type 2, so i is set here for the town-hall spawn below.
				i = panel.IdJednostka(produkt[id[0]]);
				czas = panel.jednostkiCzas[i];
			}
			float poczatek = UnityEngine.Time.time;
			do {
				yield return new UnityEngine.WaitForFixedUpdate();
				// Example: czas 10 with 4 s elapsed gives 0.4, so the bar is 0.4 × rozmiar wide.
				float postep = (UnityEngine.Time.time - poczatek) / czas;
				pasek.rectTransform.sizeDelta = new UnityEngine.Vector2(postep * rozmiar, pasek.rectTransform.sizeDelta.y);
			} while((UnityEngine.Time.time - poczatek) / czas < 1);
			ilosc[id[0]] -= 1;
			if(rodzaj[0] == 0) { //jednostka
				panel.TworzenieJednostka(i, tag, pozycja);
				string tekst = string.Empty;
				if(ilosc[id[0]] > 0) {
					tekst = ilosc[id[0]].ToString();
				}

				// The count label is updated only while the building is selected; child index id +
				// 2 is the same offset PrzygotowanieRozwoj uses.
				if(aktywny) panel.GetComponent<Gracz>().produkcjaObiekt.GetChild(id[0] + 2).GetChild(2).GetComponent<Text>().text = tekst;
			}
			else if(rodzaj[0] == 1) { //rozwoj
				panel.GetComponent<Rozwoj>().aktualny = this.transform;
				panel.GetComponent<Rozwoj>().SendMessage(produkt[id[0]]);
			}
			else if(rodzaj[0] == 2) { //ratusz
				UnityEngine.Transform obiekt = panel.TworzenieJednostka(i, tag, transform.position);
				// Keeps the same missing health: old 300 of 500 and new maximum 800 give 300 + 800
				// − 500 = 600.
				obiekt.GetComponent<Dane>().zdrowie = GetComponent<Dane>().zdrowie + obiekt.GetComponent<Dane>().maksymalneZdrowie - GetComponent<Dane>().maksymalneZdrowie;
				obiekt.GetComponent<Dane>().PasekOdswiez();
				if(GetComponent<Ratusz>()) obiekt.GetComponent<Ratusz>().poziom = GetComponent<Ratusz>().poziom;
				// The old hall is destroyed here, so the coroutine stops and the rest of the queue
				// is not processed; the finished upgrade leaves the queue first so OnDestroy does
				// not refund it.
				panel.iloscBudynek -= 1;
				id.RemoveAt(0);
				rodzaj.RemoveAt(0);
				UnityEngine.Object.Destroy(this.gameObject);
				yield break;
			}
			id.RemoveAt(0);
			rodzaj.RemoveAt(0);
		}
		// Reached only when the queue empties; after a town-hall upgrade, OnDestroy removes the
		// bar instead.
		UnityEngine.Object.Destroy(pasek.transform.parent.gameObject);
	}
	
	public virtual void PrzygotowanieRozwoj(string nazwa, int typ) {
		int i = 0;
		foreach(string o in produkt) {
			if(o == nazwa) {
				break;
			}
			i++;
		}
		id.Add(i);
		rodzaj.Add(typ);
		ilosc[i] += 1;

		if(typ == 0) GetComponent<Dane>().panel.GetComponent<Gracz>().produkcjaObiekt.GetChild(i + 2).GetChild(2).GetComponent<Text>().text = ilosc[i].ToString();
		// Starts the coroutine only when this new entry is the only one queued.
		if(id.Count <= 1) StartCoroutine(Rozwijanie ());
	}
	
	public virtual void OnDestroy() {
		// No refunds when there is no panel or when panel.koniec is set.
		if(!panel || panel.koniec) {
			return;
		}
		Rozwoj rozwoj = panel.GetComponent<Rozwoj>();
		if(pasek) UnityEngine.Object.Destroy(pasek.transform.parent.gameObject);
		// Every queued entry, including the one in progress, is refunded at its price; units also
		// give back their food usage.
		for(int i=0; i<id.Count; i++) {
			UnityEngine.Vector3 cena;
			if(rodzaj[i] != 1) { //jednostka, ratusz
				cena = panel.jednostkiCena[panel.IdJednostka(produkt[id[i]])];
				panel.Zywnosc(2, -(int)cena.z);
			}
			else { //rozwoj
				// As in Rozwijanie, a gold research name gets the player's race id before lookup.
				string dodatek = produkt[id[i]].Contains("Zloto") ? panel.GetComponent<Gracz>().idRasa.ToString() : string.Empty;
				cena = rozwoj.ceny[rozwoj.IdRozwoj(produkt[id[i]] + dodatek)];
			}
			panel.Surowce(0, (int)cena.x);
			panel.Surowce(1, (int)cena.y);
		}
	}

	public virtual System.Collections.IEnumerator Start() {
		panel = GetComponent<Dane>().panel;
		
		UnityEngine.BoxCollider box = GetComponentInChildren<UnityEngine.BoxCollider>();
		// Units spawn below the building, offset by half the x size of the child box collider.
		pozycja = transform.position - (UnityEngine.Vector3)new UnityEngine.Vector2(0, box.size.x / 2);
		ilosc = new int[produkt.Length];
		
		while(panel.historia) yield return new UnityEngine.WaitForEndOfFrame();
		yield return new UnityEngine.WaitForSeconds(1);
		yield return new UnityEngine.WaitForEndOfFrame();
		yield return new UnityEngine.WaitForFixedUpdate();
		pozycjaPasek = GetComponent<Dane>().pasek.transform.position - (UnityEngine.Vector3)new UnityEngine.Vector2(0, 0.15f);
	}
}

/*
 * Scripts one mission as a sequence of story steps. Rozruch picks the coroutine H_0, H_1 or H_2 by
 * m.historiaId. H_0 places the hero and starts a 60-second delay. H_1 sends a first enemy group
 * toward the player and starts both the periodic enemy waves and the victory check. H_2 shows the
 * hero's closing line and calls m.Wygrana. The hero is kept as postac[0].
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Historia/022")]
public class Historia_022 : Historia {
	/// <summary>
	/// Prefab and material handed to m.JednostkaNiestandardowa whenever a special enemy unit is
	/// spawned.
	/// </summary>
	public GameObject jednostkaNiestandardowa;
	public Material jednostkaMaterial;
	Misja m;
	/// <summary>
	/// Index 0 holds the hero's Transform; H_0 adds it, and later steps index it without adding.
	/// </summary>
	List<Transform> postac = new List<Transform>();
	
	public override void Przygotowanie () {
		m = GetComponent<Misja>();
		m.panel.GetComponent<Gracz>().dostepnosc = new string[]{"Zloto","Ghul","Bies","Ozywianie","WozMiesa","Nekromanta","Atak1","Obrona1","Atak2","Obrona2","Atak3","Obrona3","SaleUmarlych","Plugastwo","WiezaDuchow"};
	}

	/// <summary>
	/// Builds the coroutine name from the story id, so id 2 runs H_2.
	/// </summary>
	public override void Rozruch () { StartCoroutine("H_"+m.historiaId); }
	
	public override void BohaterZywot (Vector2 pozycja) {
		// If the hero is missing, a creation coroutine is started; otherwise the existing hero is
		// just moved to pozycja.
		if(!m.panel.GetComponent<Gracz>().bohater) {
			StartCoroutine(m.panel.GetComponent<Gracz>().TworzenieBohater(pozycja));
			postac[0] = m.panel.GetComponent<Gracz>().bohater;
			
		} else {
			if(!postac[0]) postac[0] = m.panel.GetComponent<Gracz>().bohater;
			postac[0].position = pozycja;
		}
	}
	

	public override IEnumerator H_0 () {
		m.kamera.position = new Vector3(45.5f,12.5f,-3.79f);
		m.kamera.rotation = Quaternion.Euler(-40,-26,40);
		m.panel.transform.position = new Vector2(8,20);
		postac.Add(m.gracz.bohater);
		postac[0].position = new Vector2(44,16.5f);
		postac[0].rotation = Quaternion.Euler(0,0,-45);
		yield return new WaitForSeconds(m.Tekst(m.garam, "I promised to "+m.arcio+" that I won't conquer Lavendar without him so...",postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.garam, "...what should I do with myself?",postac[0]));
		m.KoniecHistoria();
		m.panel.Komunikat("Destroy enemy base");
		// Gives the player 60 seconds before m advances the story.
		m.Invoke("PoczatekHistoria",60);
	}

	public override IEnumerator H_1 () {
		m.kamera.position = new Vector3(156.5f,10.5f,-3.79f);
		m.kamera.rotation = Quaternion.Euler(-40,-26,40);
		Vector2 pozycja = new Vector2(156,15.5f);
		Vector2 cel = new Vector2(42,15.5f);
		Transform obiekt = m.JednostkaNiestandardowa(jednostkaNiestandardowa, jednostkaMaterial, m.wrogie, pozycja + Vector2.down);
		obiekt.GetComponent<AI>().KomendaRuch(cel - Vector2.up*0.5f);
		m.Nowa(m.piechur,m.wrogie,pozycja + Vector2.down*2).GetComponent<AI>().KomendaRuch(cel - Vector2.up*2);
		m.Nowa(m.piechur,m.wrogie,pozycja         ).GetComponent<AI>().KomendaRuch(cel);
		
		yield return new WaitForSeconds(m.Tekst(m.uber, "Let's kill some stupid undead!", obiekt));
		StartCoroutine(TworzenieOddzial());
		StartCoroutine(Wygrana());
		m.KoniecHistoria();
	}

	public override IEnumerator H_2 () {
		Vector2 pozycja = new Vector2(155,16.5f);
		if(postac[0]) pozycja = postac[0].position;
		BohaterZywot(pozycja);
		pozycja = (postac[0].position+new Vector3(1.5f,-4,0));
		m.kamera.position = new Vector3(pozycja.x,pozycja.y,-3.79f);
		m.kamera.rotation = Quaternion.Euler(-40,-26,40);
		yield return new WaitForSeconds(m.Tekst(m.garam, "That was too easy...", postac[0]));
		m.Wygrana();
	}
	
	public override IEnumerator Wygrana () {
		while( m.panel.wrogieJednostki.Count > 0 ) yield return new WaitForSeconds(1);
		m.PoczatekHistoria();
	}
	
	public override IEnumerator TworzenieOddzial () {
		// Per-wave counts of infantry, shooters and cannoneers, in the same order as rodzaj.
		int[] warunek = new int[]{1,2,0};
		int[] aktualnie = new int[3];
		// Number of growth ticks each type needs before its count rises by one.
		int[] wymagania = new int[] {2,3,4};
		int p = 0;
		for(; ; p++) {
			yield return new WaitForSeconds(40);
			// Stops spawning once a story step is active.
			if(m.panel.historia) break;
			string[] rodzaj = new string[]{m.piechur,m.strzelec,m.kanonier};
			Vector2 pozycja = new Vector2(156,15.5f);
			Transform[] oddzial = new Transform[warunek[0]+warunek[1]+warunek[2]];
			int id = 0;
			for(int i = 0; i < 3; i++) {
				for(int q = 0; q < warunek[i]; q++) {
					// Types spread to the right by index, and units of one type stack downward.
					Vector2 kierunek = -Vector2.up*q + Vector2.right*i;
					// Every seventh wave (p = 6, 13, …), the second infantry slot becomes the
					// special unit. This only happens once warunek[0] is at least 2.
					if(i == 0 && q == 1 && p % 7 == 6) oddzial[id] = m.JednostkaNiestandardowa(jednostkaNiestandardowa, jednostkaMaterial, m.wrogie, pozycja + kierunek);
					else oddzial[id] = m.Nowa(rodzaj[i],m.wrogie, pozycja + kierunek);
					oddzial[id].GetComponent<AI>().KomendaRuch(new Vector2(6,15.5f) + kierunek);
					id++;
				}
			}
			GetComponent<SI>().StartCoroutine("ZarzadzanieOddzial",oddzial.ToList());
			// Waves rotate which type gets a growth tick. For example, infantry ticks at p=0 and
			// p=3, so waves from p=4 have two infantry. Cannoneers first appear at p=12, after
			// ticks at p=2, 5, 8 and 11.
			id = (p % 3);
			// A type grows only from the wave whose number reaches its index.
			if(p < id) continue;
			if(++aktualnie[id] >= wymagania[id]) {
				aktualnie[id] = 0;
				warunek[id]++;
			}
		}
	}

	
}

/*
 * Scripted story for one mission. Przygotowanie sets which names the player's Gracz has available,
 * and Rozruch starts the coroutine named "H_" plus m.historiaId, which matches H_0 or H_1 here.
 * H_0 plays an opening dialogue between the hero and two allied units, destroys both, calls
 * KoniecHistoria and starts Kawaleria: an eight-minute countdown, two enemy waves, then Wygrana,
 * which waits for the enemies to be gone. H_1 places the hero, shows one line and calls m.Wygrana.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Historia/025"), System.Serializable]
public class Historia_025 : Historia { 

public GameObject jednostkaNiestandardowa;
public Material jednostkaMaterial;
public GameObject lisz;
public Material liszMaterial;

private Misja m;
/// <summary>
/// Index 0 holds the hero and index 1 the ally created in H_0; BohaterZywot and both story
/// coroutines read index 0.
/// </summary>
private List<Transform> postac;

	public Historia_025()
	{
		postac = new List<Transform>();
	}
	
	public override void Przygotowanie()
	{
	    m = (Misja) gameObject.GetComponent(typeof(Misja));
		(m.panel.GetComponent(typeof(Gracz)) as Gracz).dostepnosc = new string[]{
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
	
	public override void Rozruch()
	{
	    StartCoroutine("H_" + m.historiaId);
	}

	/// <summary>
	/// With no hero yet, this starts the creation coroutine and stores whatever bohater is at that
	/// moment. Otherwise it re-reads the hero if the stored Transform was destroyed, then moves it
	/// to pozycja.
	/// </summary>
	public override void BohaterZywot(Vector2 pozycja)
	{
		if(!(m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater){
		    StartCoroutine((m.panel.GetComponent(typeof(Gracz)) as Gracz).TworzenieBohater(pozycja));
			postac[0] = (m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater;
		} else {
			if(!postac[0])
				postac[0] = (m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater;
			postac[0].position = pozycja;
		}
	}

	public IEnumerator H_0()
	{
		m.kamera.position = new Vector3(15.5f, 9.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		m.panel.transform.position = new Vector2(8, 19);

		postac.Add(m.gracz.bohater);
		postac[0].position = new Vector2(12, 12.5f);

		postac.Add(m.JednostkaNiestandardowa(jednostkaNiestandardowa, jednostkaMaterial, m.sojusznicze, new Vector2(15, 12.5f)));
		Transform obiekt = m.JednostkaNiestandardowa(lisz, liszMaterial, m.sojusznicze, new Vector2(13.5f, 14));

		m.panel.Obrot(postac[0], postac[1].position);
		m.panel.Obrot(postac[1], postac[0].position);
		m.panel.Obrot(obiekt, postac[1].position);

		// Each line waits for the time m.Tekst returns, so lines play one after another, not all
		// at once.
		yield return new WaitForSeconds(m.Tekst(m.garam, "My Lord, enemy are gathering forces on ours home front.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "We can't stop now. We should keep attacking!", obiekt));
		m.panel.Obrot(postac[0], obiekt.position);
		m.panel.Obrot(obiekt, postac[0].position);
		yield return new WaitForSeconds(m.Tekst(m.garam, "What is your idea?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "We will leave you here and you're gonna protect our backs.", obiekt));
		yield return new WaitForSeconds(m.Tekst(m.garam, "It doesn't sounds badly...", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "Good. All army goes with us.", obiekt));
		yield return new WaitForSeconds(m.Tekst(m.garam, "What? Are you joking? How should I resist their forces?!", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "You will find a way or you can just die here.", obiekt));
		m.panel.Obrot(postac[0], postac[1].position);
		yield return new WaitForSeconds(m.Tekst(m.garam, "You won't say anything?!", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I believe in you. You can do it!", postac[1]));
		
		
		// Both dialogue units are removed before control returns via KoniecHistoria. Kawaleria
		// then runs as its own coroutine.
		Destroy(obiekt.gameObject);
		Destroy(postac[1].gameObject);
		m.KoniecHistoria();
		StartCoroutine(Kawaleria());
	}
	
	public IEnumerator H_1()
	{
		BohaterZywot(new Vector2(8, 20.5f));
		m.kamera.position = new Vector3(11.5f, 17.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		
		yield return new WaitForSeconds(m.Tekst(m.garam, "I'm starting to regret that...", postac[0]));
		m.Wygrana();
	}

	public IEnumerator Kawaleria()
	{
		// Counts 8 down to 1 with a 60 second wait each, so the first wave comes after eight
		// minutes.
		for(int i = 8 ; i > 0; i --){
			m.panel.Komunikat("Minutes left: " + i);
			yield return new WaitForSeconds(60);
		}
		for(int p = 0 ; p < 2; p++){
			string[] rodzaj = new string[]{m.rycerz, m.strzelec, m.kanonier};
			Vector2 pozycja = new Vector2(47, 10);
			Transform[] oddzial = new Transform[24];
			int id = 0;
			for(int q = 0; q < 3; q++){
				// q picks both the column and the unit type, and r picks the row, giving a 3 by 8
				// block at x 47 to 49, y 10 to 17. For example, q=1, r=3 gives id 11, a strzelec
				// at (48, 13).
				for (int r = 0; r < 8 ; id ++, r ++) {
					Vector2 kierunek = Vector2.up*r + Vector2.right*q;
					oddzial[id] = m.Nowa(rodzaj[q], m.wrogie, pozycja + kierunek);
				}
			}
			(GetComponent(typeof(SI)) as SI).StartCoroutine("ZarzadzanieOddzial", 
			oddzial.ToList());
			// Each full wave of 24 is handed to SI's ZarzadzanieOddzial, and the second wave
			// follows 15 seconds later.
			yield return new WaitForSeconds(15);
		}
		StartCoroutine(Wygrana());
	}

	public IEnumerator Wygrana()
	{
		// Polls once a second until no enemy units remain in the panel's list.
		while(m.panel.wrogieJednostki.Count > 0)
			yield return new WaitForSeconds(1);
		m.PoczatekHistoria();
	}

}

/*
 * Drives one unit or building on a 2D map: it walks toward an ordered point or a target, attacks
 * in timed cycles, regenerates health and picks walk, attack or stand animations. PoczatekAI does
 * the setup, and Start runs it and registers the unit only when panel is still unset. A move order
 * passes through KomendaRuch, RozpoczecieRuch and the Ruch coroutine, which feeds waypoints into
 * cel while FixedUpdate steps the Rigidbody toward cel and Poruszanie replans on stalls.
 * KomendaAtak loops while wrog is set and ruch is false, and shares the atak flag with FixedUpdate
 * and Animacje.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AI : MonoBehaviour
{
	public float obrazenia;
	public float predkoscRuch;
	public float zasieg;
	public float regeneracja;
	public bool pancerzIgnor;

	[Range(0f,2f)]
	public int pozycjaFormacja;
	public GameObject pocisk;
	public bool uniwersalnyAtak;
	public bool lot;
	public bool budynek;
	public bool zwloki = true;
	[HideInInspector]
	public bool pasywaAtak;
	[HideInInspector]
	public bool atak;

	[HideInInspector]
	public float lokalnaZasieg;
	[HideInInspector]
	public Panel panel;
	[HideInInspector]
	public bool petla;
	[HideInInspector]
	public float predkoscAtak;
	[HideInInspector]
	public bool ruch;
	[HideInInspector]
	public Vector2[] trasa;
	public Transform wrog;
	[HideInInspector]
	public Animation anime;
	[HideInInspector]
	public bool blokadaAnimacja;
	AudioSource[] dzwiek;
	[HideInInspector]
	public Vector3 cel;
	Rigidbody fizyka;
	Siatka siatka;
	
	public void Start()
	{
		// When panel is already set, setup is treated as done and this returns early.
		if ( panel ) {return;}
		siatka = (Siatka)GameObject.FindGameObjectWithTag("MainCamera").GetComponent(typeof(Siatka));
		PoczatekAI((Panel)siatka.GetComponent(typeof(Panel)));
		panel.RejestrJednostka (true, tag, transform);
	}

	public void PoczatekAI (Panel skrypt)
	{
		panel = skrypt;
		siatka = (Siatka)panel.GetComponent(typeof(Siatka));
		dzwiek = GetComponentsInChildren <AudioSource> ();
		int i = 0, a = dzwiek.Length;
		while (i < a)
		{
			dzwiek[i].volume *= 0.5f;
			i++;
		}
		if ( !budynek )
		{
			fizyka = GetComponent <Rigidbody> ();
			fizyka.sleepThreshold = Mathf.Infinity;
			fizyka.maxAngularVelocity = 0f;
			anime = GetComponentInChildren <Animation> ();
			// KomendaAtak waits predkoscAtak twice per hit, so one cycle spans the clip: a 1.2 s
			// Attack clip gives 0.6 s before the hit and 0.6 s after.
			predkoscAtak = anime["Attack"].length * 0.5f;
		}
		else
		{
			// Buildings get no Rigidbody or Animation here, so predkoscRuch serves as their attack
			// wait.
			predkoscAtak = predkoscRuch;
		}
		cel = transform.position;
		// Each call to PoczatekAI scales zasieg again by panel.skala.
		zasieg *= panel.skala;
		Dane script = (Dane)GetComponent(typeof(Dane));
		if (script.pasek && !budynek) {StartCoroutine (Regeneracja (script));}
	}
	
	public void Smierc()
	{
		if ( panel && !panel.koniec ) 
		{
			panel.misja.StartCoroutine("Smierc", anime);

			if ( tag == "Wlasne" && ((Gracz)panel.GetComponent(typeof(Gracz))).bohater != transform)
			{
				// For own units other than the hero, Zywnosc is called with 2 and the negated z of
				// the price entry found through the object's name.
				panel.Zywnosc(2, (int)-panel.jednostkiCena[panel.IdJednostka( transform.name )].z);
			}
		}
	}

	public void FixedUpdate()
	{
		// Buildings leave fizyka unassigned, so they must return before it is used.
		if ( budynek || blokadaAnimacja ) {return;}

		if ( ruch || (wrog && !atak) )
		{			
			if ( !ruch ) {cel = wrog.position;}
			// predkoscRuch is a distance per physics step, not per second.
			fizyka.position = Vector3.MoveTowards(fizyka.position, cel, predkoscRuch);
		}
		Vector3 poz = cel;
		if ( ruch || wrog ) 
		{
			if ( !ruch ) {poz = wrog.position;}
			panel.Obrot (transform, poz);
		}

		// Keeps the body inside the map bounds; going through Vector2 also sets z to 0.
		fizyka.position = new Vector2(Mathf.Clamp(fizyka.position.x, 0, panel.misja.rozmiarMapy.x), Mathf.Clamp(fizyka.position.y, 0, panel.misja.rozmiarMapy.y));
		fizyka.velocity = Vector2.zero;
		Animacje ();
	}

	public void AtakUstawienia (Transform obiekt)
	{
		wrog = obiekt;
		// Reach counts both units' margins: zasieg 2 with margins 0.5 and 0.3 gives 2.8.
		lokalnaZasieg = zasieg + ( (Dane)GetComponent(typeof(Dane)) ).margines + ( (Dane)wrog.GetComponent(typeof(Dane)) ).margines;
	}
	
	public IEnumerator KomendaAtak()
	{
		petla = true;
		while ( wrog && !ruch )
		{
			// Out of reach or while blokadaAnimacja is set, the loop polls every 0.1 s.
			if ( !blokadaAnimacja && !(Vector2.Distance(transform.position , wrog.position) >= lokalnaZasieg) )
			{
				atak = true;
				if ( !budynek )
				{
					fizyka.isKinematic = true;
					anime.Play ("Attack");
				}
				yield return new WaitForSeconds(predkoscAtak);
				if ( pasywaAtak ) 
				{
					SendMessage ("PasywaAtak" , obrazenia);
				}
				// The target may be gone, or a move may have been ordered, during the wind-up
				// wait.
				if ( wrog && !ruch )
				{
					if ( !pocisk )
					{
						panel.Atak (wrog, obrazenia, pancerzIgnor);
						Audio (0);
					}
					else
					{
						// For a projectile, the text after '#' in the projectile's name names a
						// coroutine started on misja with this AI.
						panel.misja.StartCoroutine(pocisk.name.Split("#"[0])[1] , this);
					}
					yield return new WaitForSeconds(predkoscAtak);
				}
				atak = false;
				if ( !budynek )
				{
					fizyka.isKinematic = false;
					// Mass goes back to 1 because OnCollisionEnter may have lowered it.
					fizyka.mass = 1f;
				}
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
		petla = false;
	}
	
	public void Audio (int i) {if (i < dzwiek.Length){dzwiek[i].Play();}}

	public void OnCollisionEnter(Collision other) 
	{
		if ( budynek || !atak ) {return;}
		AI jednostka = (AI)other.transform.GetComponent( typeof(AI) );
		
		// An attacking unit hit by a same-tag unit that is not attacking becomes dynamic with low
		// mass, so it is easily pushed.
		if ( jednostka && !jednostka.atak && other.transform.tag == tag) {fizyka.isKinematic = false; fizyka.mass = 0.1f;}
	}
	
	public IEnumerator WznowienieRuch(Vector2 cel)
	{
		ruch = false;
		// Waits at least one physics step, then until wrog is cleared, before moving again.
		do {yield return new WaitForFixedUpdate();} while ( wrog );
		
		KomendaRuch(cel);
	}
	
	public void KomendaRuch (Vector2 punkt)
	{
		Vector3 pozScena = transform.position;

		Vector2 poczatek = new Vector2(Mathf.Round(pozScena.x) , Mathf.Round(pozScena.y));
		Vector2 celPole = new Vector2(Mathf.Round(punkt.x) , Mathf.Round(punkt.y)), przesuniecie;
		
		przesuniecie = siatka.TrasaCel(poczatek, celPole);
		// The TrasaCel offset shifts both the target cell and the exact point; nothing is done if
		// the unit already stands there.
		celPole -= przesuniecie; punkt -= przesuniecie;
		if (pozScena == (Vector3)punkt) {return;}

		LayerMask maska = ( (Gracz)siatka.GetComponent(typeof(Gracz)) ).maskaPrzeszkody;
		float najmniej = 1000;
		Vector2[] najkrotszaTrasa = null;

		// Route variants 0, 4, 8 and 12 are tried; length counts from the current position to each
		// waypoint in turn, and routes of 1000 or more are never chosen.
		for( int wariant = 0 ; wariant < 4 ; wariant++ ) 
		{
			Vector2[] trasaWariant = siatka.Trasa (poczatek, celPole, wariant * 4);
			if ( trasaWariant == null ) {continue;}

			int ostatni = trasaWariant.Length - 1, x;
			float odlegle = Vector2.Distance(trasaWariant[0] , pozScena) ;
			for (x = 0 ; x < ostatni ; x++){ odlegle += Vector2.Distance(trasaWariant[x] , trasaWariant[x + 1]) ;}
			if ( x != ostatni || odlegle >= najmniej ) {continue;}
			
			najmniej = odlegle;
			najkrotszaTrasa = trasaWariant;
		}
		if ( najkrotszaTrasa == null ) {return;}
		// The last cell centre is replaced by the exact ordered point.
		najkrotszaTrasa[najkrotszaTrasa.Length - 1] = punkt;
		RozpoczecieRuch (najkrotszaTrasa);
	}
	
	public void RozpoczecieRuch (Vector2[] najkrotszaTrasa)
	{
		if (najkrotszaTrasa == null) {return;}

		if ( ruch ) 
		{ 
			// A new order while moving restarts both coroutines instead of stacking them.
			StopCoroutine("Ruch"); 
			StopCoroutine("Poruszanie");
		}
		else {ruch = true;}
		wrog = null;
		trasa = najkrotszaTrasa;
		StartCoroutine("Ruch");
	}
	
	public IEnumerator Ruch ()
	{
		int id = 0, ilosc = trasa.Length;
		yield return new WaitForFixedUpdate();
		StartCoroutine ("Poruszanie");
		
		while ( true ) 
		{
			cel = trasa[id];
			// A waypoint counts as reached within 0.05 units.
			while ( Vector2.Distance((Vector2)cel, (Vector2)transform.position) > 0.05f && ruch ) {yield return new WaitForFixedUpdate();}
			
			id++;
			if ( id >= ilosc || !ruch ) {break;}
		}
		ruch = false;
		trasa = null;
	}
	
	public IEnumerator Poruszanie ()
	{
		Vector3 staraPozycja = transform.position;
		LayerMask maska = ((Gracz)panel.GetComponent(typeof(Gracz))).maskaJednostka;
		while ( ruch )
		{
			yield return new WaitForSeconds(0.75f);
			// Less than 0.25 units moved in 0.75 s with no target counts as a stall: with nothing
			// of maskaJednostka within 1 unit along transform.right, the route is replanned to its
			// end, otherwise movement stops.
			if ( ruch && !wrog && !(Vector2.Distance(staraPozycja, transform.position) >= 0.25f) )
			{
				if ( !Physics.Raycast (transform.position, transform.right, 1, maska) ) 
				{
					KomendaRuch (trasa[trasa.Length - 1]);
				}
				else
				{
					ruch = false;
				}
				break;
			}
			staraPozycja = transform.position;
		}
	}
	
	public IEnumerator Regeneracja(Dane dane)
	{
		while (true)
		{
			dane.zdrowie += regeneracja;
			if (dane.zdrowie > dane.maksymalneZdrowie) {dane.zdrowie = dane.maksymalneZdrowie;}
			dane.PasekOdswiez ();
			yield return new WaitForSeconds (5f);
		}
	}
	
	public void Animacje ()
	{
		// While Death plays, no other animation may replace it.
		if ( anime["Death"].enabled ) {return;}
		
		if ( ruch || (wrog && !atak) )
		{
			if ( !anime["Walk"].enabled ) {anime.Play ("Walk");}
		}
		else if ( atak && !anime["Attack"].enabled ) {anime.Play ("Attack");}
		else if ( !atak && !anime["Stand"].enabled ) {anime.Play ("Stand");}
	}
}

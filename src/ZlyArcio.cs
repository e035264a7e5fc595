/*
 * A hero's spell kit: Poczatek binds it to a Gracz and its Panel and sets cooldowns, mana and mana
 * costs, and Czar starts spell 0, 1 or 2. Spell 0 waits for a clicked point, walks there and
 * strikes nearby enemies; spell 1 waits for a clicked ally, takes its health and adds a timed
 * damage bonus; spell 2 drains nearby enemies each second to heal. Update sends left clicks to
 * whichever target choice is pending. A spell that completes starts BohaterCzasCzar on panel.misja
 * with its index, and PasywaAtak heals by a share of damage dealt.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ZlyArcio : MonoBehaviour
{
		public GameObject blyskObiekt;
		public GameObject wysysanieObiekt;
		public GameObject wzmocnienieObiekt;
		/// <summary>
		/// True while spell 0 waits for its target point; set only through Blysk, so the change
		/// lands at the end of a frame.
		/// </summary>
		private bool blysk;
		private Gracz gracz;
		private Panel panel;
		private GameObject wysysanie;
		/// <summary>
		/// Holds two things: -1 means spell 1 is waiting for an ally click, otherwise it is the
		/// bonus added to AI.obrazenia that ZakonczWzmocnienie later takes back.
		/// </summary>
		private float wzmocnienieWartosc;
		
		public virtual void Poczatek (Gracz skrypt)
		{
				gracz = skrypt;
				panel = (Panel)gracz.GetComponent (typeof(Panel));
				gracz.bohaterCzas = new int[]{15,40,180};
				gracz.bohaterMana = new float[]{320f,0f};
				gracz.bohaterWymaganiaMana = new int[]{60,50,120};
				GetComponent<AI> ().pasywaAtak = true;
		}
		
		public virtual void Czar (int i)
		{
			//ponieważ przycisk rzucenia zaklęcia jest wciskany ponownie gdy ustalamy punkt zaklęcia można spowodować ponowne rzucenie tego samego. 
			gracz.anulowano = true;
				if (i == 0) {
						StartCoroutine (Blysk (true));
						panel.Komunikat ("Choose place");
				}
				if (i == 1) {
						wzmocnienieWartosc = -1;
						panel.Komunikat ("Choose ally unit");
				}
				if (i == 2)
						StartCoroutine (Wysysanie ());
		}
		
		public virtual void Update ()
		{
				// Needing fewer than two touches keeps multi-finger gestures from picking a
				// target.
				if (Input.GetMouseButtonDown (0) && Input.touchCount < 2) {
						if (blysk)
								StartCoroutine (WykonanieBlysk (gracz.WskazanieObiekt (Input.mousePosition, gracz.maskaTeren).point));
						else if (wzmocnienieWartosc < 0)
								Wzmocnienie (gracz.CzarWskazywaniePunkt (gracz.maskaJednostka).transform);
				}
		}
		
		public virtual IEnumerator Blysk (bool wynik)
		{
				// The delay keeps the click that cast the spell from being read as its target in
				// the same frame's Update.
				yield return new WaitForEndOfFrame ();
				blysk = wynik;
				panel.blokada = wynik;
		}
		
		public virtual void OnDestroy ()
		{
				if (blysk)
						panel.blokada = false;
				if (wysysanie)
						Destroy(wysysanie);
		}
		
		public virtual IEnumerator WykonanieBlysk (Vector2 punkt)
		{
				StartCoroutine (Blysk (false));
				gracz.anulowano = false;
				int zasieg = 5;
				AI ai = GetComponent<AI> ();
				// The move command is sent again after every 50 fixed steps until the unit is
				// within 5 units; reaching range before step 50 leaves i below 50 and ends the
				// loop. A set anulowano ends the spell without casting.
				if (Vector2.Distance (transform.position, punkt) > zasieg)
						while (true) {
								ai.KomendaRuch (punkt);
								int i = 0;
								for (; i < 50; i++) {
										if (Vector2.Distance (transform.position, punkt) < zasieg)
												break;
										if (gracz.anulowano)
												yield break;
										yield return new WaitForFixedUpdate ();
								}
								if (i < 50) {
										ai.ruch = false;
										break;
								}
						}
				// With spell level 2 this is 120 + 72 = 192 damage to each non-building enemy
				// within 2 units of the point.
				int wartosc = 120 + gracz.bohaterZaklecie [0] * 36;
				GetComponent<Rigidbody> ().position = punkt;
				GameObject efekt = Instantiate (blyskObiekt, punkt, Quaternion.Euler (180, 0, 0));
				foreach (Transform wrog in panel.wrogieJednostki) {
						if (!wrog.GetComponent<Dane> ().budynek && Vector2.Distance (wrog.position, punkt) < 2) {
								panel.Atak (wrog, wartosc, true);
						}
				}
				Destroy(efekt,1.5f);
				panel.misja.StartCoroutine ("BohaterCzasCzar", 0);
		}
		
		public virtual IEnumerator Efekt (Transform obiekt, Transform rodzic)
		{
				// Keeps the effect on the hero until the effect object is destroyed.
				while (obiekt) {
						if (rodzic)
								obiekt.position = rodzic.position;
						yield return new WaitForFixedUpdate ();
				}
		}
		
		public virtual IEnumerator Wysysanie ()
		{
				wysysanie = Instantiate (wysysanieObiekt);
				StartCoroutine (Efekt (wysysanie.transform, transform));
				Dane dane = (Dane)GetComponent (typeof(Dane));
				int wartosc = 65 + gracz.bohaterZaklecie [2] * 18;
				for (int i = 0; i < 5; i++) {
						yield return new WaitForSeconds (1);
						int trafione = 0;
						Collider[] hits = Physics.OverlapSphere (transform.position, 6, gracz.maskaJednostka);
						foreach (Collider w in hits) {
								if (w.transform.tag == "Wrogie") {
										panel.Atak (w.transform, wartosc, true);
										trafione++;
								}
						}
						// Heals half the damage dealt, capped at missing health: 83 damage on 3
						// enemies gives 124.5, cut to 100 if 100 health is missing. The negative
						// amount heals.
						float suma = wartosc * trafione * 0.5f;
						if (suma > dane.maksymalneZdrowie - dane.zdrowie)
								suma = dane.maksymalneZdrowie - dane.zdrowie;
						((Dane)GetComponent (typeof(Dane))).Zaatakowano (-suma, true);
				}
				wysysanie.GetComponent<ParticleSystem> ().Stop ();
				Destroy (wysysanie, 3);
				panel.misja.StartCoroutine ("BohaterCzasCzar", 2);
		}
		
		public virtual void Wzmocnienie (Transform obiekt)
		{
				if (!obiekt)
						return;
				Dane dane = (Dane)obiekt.GetComponent (typeof(Dane));
				// Clearing the -1 ends target choice, even when the target is refused.
				wzmocnienieWartosc = 0;
				if (dane.tag == "Wrogie")
						panel.Komunikat ("Can't cast on enemy unit.");
				else if (dane.transform == transform)
						panel.Komunikat ("Can't cast on himself");
				else {
						GameObject particle = Instantiate (wzmocnienieObiekt);
						particle.transform.parent = transform;
						particle.transform.localPosition = Vector2.zero;
						int czas = 10 + gracz.bohaterZaklecie [1] * 3;
						float zdrowie = dane.zdrowie;
						// The ally gives up its current health and 12% of it becomes the bonus:
						// 200 health gives +24 damage for 10 + 3×level seconds.
						dane.Zaatakowano (zdrowie, true);
                                                wzmocnienieWartosc = zdrowie * 0.12f;
                                                GetComponent<AI> ().obrazenia = GetComponent<AI> ().obrazenia + wzmocnienieWartosc;
						StartCoroutine (ZatrzymanieWzmocnienia (particle.GetComponent<ParticleSystem> (), czas));
						Invoke ("ZakonczWzmocnienie", czas);
						// The particles stop at czas, and the object lasts 2 more seconds.
						Destroy(particle,czas + 2);
						panel.misja.StartCoroutine ("BohaterCzasCzar", 1);
				}
		}
		
		public virtual IEnumerator ZatrzymanieWzmocnienia (ParticleSystem particle, float czas)
		{
				yield return new WaitForSeconds (czas);
				if (particle)
						particle.Stop ();
		}
		
		public virtual void ZakonczWzmocnienie ()
		{
                        GetComponent<AI> ().obrazenia = GetComponent<AI> ().obrazenia - wzmocnienieWartosc;
		}
		
		public virtual void PasywaAtak (float obrazenia)
		{
				// A negative level means the passive is not learned.
				if (gracz.bohaterZaklecie [3] < 0)
						return;
				// At level 2 the rate is 0.35, so 100 damage heals 35, capped at missing health.
				float wspolczynnik = 0.25f + gracz.bohaterZaklecie [3] * 0.05f;
				Dane dane = GetComponent<Dane> ();
				//zaleczenie 25% o każdy zadany punkt obrażeń
				obrazenia = obrazenia * wspolczynnik;
				if (dane.zdrowie + obrazenia > dane.maksymalneZdrowie)
						obrazenia = dane.maksymalneZdrowie - dane.zdrowie;
				dane.Zaatakowano (-obrazenia, true);
		}

}

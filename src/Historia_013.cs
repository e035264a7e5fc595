/*
 * Runs one scripted mission, with Przygotowanie setting the list of names the player may use and
 * Rozruch starting the story coroutine picked by the mission's story id. H_0 plays an opening
 * scene in which a fallen unit is revived by playing its death animation backwards and then
 * leaves, after which it hands control back and starts three loops: enemy spawns, a twenty-minute
 * countdown to victory and a watch on the town hall for defeat. H_1 is a short closing scene that
 * ends in m.Wygrana. The postac list is shared, with slot 0 holding the hero and slot 1 the
 * revived unit.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Historia/013")]
public class Historia_013 : MonoBehaviour{
	/// <summary>
	/// Index 0 is the unit revived in H_0 and index 1 the enemy spawned by TworzenieOddzial, each
	/// paired with the material at the same index.
	/// </summary>
	public GameObject[] jednostkaNiestandardowa;
	public Material[] jednostkaMaterial;
	public GameObject efektOgnia;
	private Misja m;
	//postacie
	private System.Collections.Generic.List<Transform> postac = new System.Collections.Generic.List<Transform>();
	private Transform[] startowe;
	
	/// <summary>
	/// Five-minute intervals still left on the victory countdown that Wygrana consumes.
	/// </summary>
	int wygrana = 4;
	
	public virtual void Przygotowanie(){
		m = (Misja)GetComponent(typeof(Misja));
		((Gracz)m.panel.GetComponent(typeof(Gracz))).dostepnosc = new string[]{"Zloto", "Strzelec", "Ozywianie", "Czarodziejka", "Atak1", "Obrona1", "Atak2", "Obrona2", "Atak3", "Obrona3", "Twierdza", "WiezaStrzala", "Kanonier"};
	}
	
	public virtual void Rozruch(){
		// The coroutine is started by name, so historiaId 0 runs H_0 and 1 runs H_1.
		StartCoroutine("H_" + m.historiaId);
	}
	
	/// <summary>
	/// Fills slot 0 of postac with the player's hero, starting hero creation when none exists and
	/// otherwise moving the existing hero to pozycja.
	/// </summary>
	public virtual void BohaterZywot(Vector2 pozycja){
		if(!((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater){
			StartCoroutine(((Gracz)m.panel.GetComponent(typeof(Gracz))).TworzenieBohater(pozycja));
			postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;
		} else {
			if(!postac[0]) postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;
			postac[0].position = pozycja;
		}
	}
	
	public virtual IEnumerator H_0(){
		m.kamera.position = new Vector3(-18.5f, -4, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		m.panel.transform.position = new Vector2(15.5f, 5);
		postac.Add(m.gracz.bohater);
		postac[0].position = new Vector2(14, 9.5f);
		postac[0].rotation = Quaternion.Euler(0, 0, -45);
		postac.Add(m.JednostkaNiestandardowa(jednostkaNiestandardowa[0], jednostkaMaterial[0], m.wlasne, new Vector2(-20, 0)));
		postac[1].GetComponent<AI>().enabled = false;
		Animation anime = postac[1].GetComponent<AI>().anime;
		anime.Play("Death");
		// Jumping to the end of Death makes the unit start the scene lying dead.
		anime["Death"].time = anime["Death"].length;
		// m.Tekst returns a duration, so each yield holds the scene until that line of dialogue
		// has been shown.
		yield return new WaitForSeconds(m.Tekst(m.unknown, "It's time to wake up.", null));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "It's you again. Who are you?", null));
		yield return new WaitForSeconds(m.Tekst(m.unknown, "Let's call me 'Good Ghost' but it doesn't matter now. Thanks to my powers you're still alive.", null));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "How is it possible?", null));
		yield return new WaitForSeconds(m.Tekst(m.unknown,"Because I'm very powerful 'ghost' but not enough to help you defeat " + m.zlyWampir + ". However there is one 'person' that could help you with him. You can find him in the Abandoned Mountains. You need to hurry up if you want to save your people.", null));
		yield return new WaitForSeconds(m.Tekst(m.unknown, "RISE AGAIN!", null));
		m.kamera.position = new Vector3(15.5f, 5.5f, -3.79f);
		postac[1].position = new Vector2(13, 9);
		// With speed -1 and time at the end, Death plays in reverse and the unit stands up, which
		// the wait on the full clip length below covers.
		anime["Death"].speed = -1;
		anime["Death"].time = anime["Death"].length;
		anime.Play("Death");
		// Not yielded, so this line is shown while the revival animation is still playing.
		m.Tekst(m.jasia, "So we're prepared for attack. Good, thanks to that we will be able to transport...", postac[0]);
		yield return new WaitForSeconds(anime["Death"].length);
		postac[1].GetComponent<AI>().enabled = true;
		m.panel.Obrot(postac[0], postac[1].position);
		yield return new WaitForSeconds(m.Tekst(m.jasia, m.arcio + "! You're alive! But you were... It doesn't matter...", postac[0]));
		// Sends the unit to (13,9) + (-10,10) = (3,19), away from the hero.
		postac[1].GetComponent<AI>().KomendaRuch(new Vector2(13, 9) + new Vector2(-1, 1) * 10);
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Sorry I don't have time for this. I must find someone.", postac[1]));
		m.panel.Obrot(postac[0], postac[1].position);
		m.Tekst(m.jasia, "What just...", postac[0]);
		yield return new WaitForSeconds(1);
		postac[1].GetComponent<AI>().ruch = false;
		m.panel.Obrot(postac[0], postac[1].position);
		m.panel.Obrot(postac[1], postac[0].position);
		yield return new WaitForSeconds(m.Tekst(m.arcio, "And " + m.jasia + "...", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.jasia, "Yes?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Buy me some time.", postac[1]));
		postac[1].GetComponent<AI>().KomendaRuch(new Vector2(13, 9) + new Vector2(-1, 1) * 10);
		Destroy(postac[1].gameObject);
		m.Tekst(string.Empty, string.Empty, null);
		m.KoniecHistoria();
		StartCoroutine(TworzenieOddzial());
		// The first direct call starts the countdown at 4, showing "20 minutes remaining".
		Wygrana();
		StartCoroutine(Przegrana());
	}
	
	public virtual IEnumerator H_1(){
		BohaterZywot(new Vector2(6, 14.5f));
		postac[0].rotation = Quaternion.Euler(0, 0, -45);
		m.kamera.position = new Vector3(8.5f, 10.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		yield return new WaitForSeconds(m.Tekst(m.jasia, "We have to retreat!", postac[0]));
		m.Wygrana();
	}
	
	/// <summary>
	/// Spawns one strengthened enemy at a time at x = 99, follows it each frame until it is gone,
	/// then waits 50 seconds before the next, for as long as no story scene is running.
	/// </summary>
	public virtual IEnumerator TworzenieOddzial(){
		m.panel.dojscieGlobalna = false;
		while(!m.panel.historia){
			Vector2 pozycja = new Vector2(10, 11.5f);
			AI ai = m.JednostkaNiestandardowa(jednostkaNiestandardowa[1], jednostkaMaterial[1], m.wrogie, new Vector2(99, 11.5f)).GetComponent<AI>();
			//statystyki
			Dane dane = ai.GetComponent<Dane>();
			ai.anime["Attack"].speed *= 1.5f;
			ai.predkoscAtak *= 0.75f;
			bool wrog = false;
			int ilosc = 0;
			while(ai){
				// Below 400 health the unit is removed and a fire effect is left in its place;
				// Unity destroys at the end of the frame, so its position can still be read on the
				// next line.
				if(dane.zdrowie < 400){
					Destroy(dane.gameObject);
					GameObject particle = Instantiate(efektOgnia, dane.transform.position, efektOgnia.transform.rotation);
					yield return new WaitForSeconds(2);
					particle.GetComponent<ParticleSystem>().Stop();
					Destroy(particle, 4);
					break;
				}
				// After the first ten frames an idle unit is stepped one unit toward x = 18: at x
				// = 99 it is sent to 98, at x = 10 to 11.
				if(!ai.wrog && ilosc > 10){
					int wartosc;
					if(ai.transform.position.x < 18) wartosc = -1; else wartosc = 1; 
					pozycja = new Vector2(ai.transform.position.x - wartosc, pozycja.y);
					ai.KomendaRuch(pozycja);
				}
				ilosc++;
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(50);
		}
	}
	
	public virtual IEnumerator Przegrana(){
		Transform ratusz = ((Ratusz)FindObjectOfType(typeof(Ratusz))).transform;
		while(ratusz) yield return new WaitForSeconds(1);
		m.Przegrana();
	}
	
	/// <summary>
	/// Each call reschedules itself 300 seconds later and counts down 4, 3, 2, 1; when the count
	/// reaches 0 the Kopalnia resource is set to 1, and the call after that starts the story
	/// instead.
	/// </summary>
	public virtual void Wygrana(){
		if(wygrana == 0)
			m.PoczatekHistoria();
		else {
			Invoke("Wygrana", 300);
			StartCoroutine(m.Komunikat(wygrana*5 + " minutes remaining"));
			wygrana --;
			if(wygrana == 0) ((Surowiec)GameObject.Find("Kopalnia").GetComponent(typeof(Surowiec))).surowiec = 1;
		}
	}
	//eof
}

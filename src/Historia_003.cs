/*
 * Scripts the story stages and reinforcement waves of one mission, as a Historia subclass.
 * Przygotowanie must run first: it caches the Misja component and the pre-placed units from
 * TworzeniePostacie, and sets the options the player's panel offers. Rozruch then starts the
 * coroutine named "H_" plus historiaId, so H_0, H_1 and H_2 are the stages. The postac list and
 * the startowe array are shared by these stages, BohaterZywot and TworzenieOddzial, which
 * overwrites startowe[0] with each new bandit leader. H_0 starts TworzenieOddzial as an endless
 * loop, and H_2 stops it by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
 [AddComponentMenu ("Historia/003")]

public class Historia_003 : Historia {

	private Misja m = null;				//kontener informacji o aktualnej misji, w da sie odwolywac do wszystkich potrzebnych elementow mapy

	/// <summary>
	/// Index 0 holds the hero, 1 the captain and 2 a footman once H_0 has added them. BohaterZywot
	/// and H_2 write into existing slots rather than adding, so those entries must already exist.
	/// </summary>
	private List<Transform> postac = new List<Transform>();
	/// <summary>
	/// Indices 0, 3 to 8, 9 and 24 are read, so TworzeniePostacie must return at least 25 entries.
	/// </summary>
	private Transform[] startowe;
	/// <summary>
	/// Speaker name passed to m.Tekst for every line of the bandit leader.
	/// </summary>
	private string herszt = "Sir Vidgahol";
	
	public override void Przygotowanie(){
		m = GetComponent(typeof(Misja)) as Misja;
		startowe = m.TworzeniePostacie();
		(m.panel.GetComponent(typeof(Gracz)) as Gracz).dostepnosc = new string[]{"Zloto","Piechur","Strzelec","Ozywianie","Czarodziejka","Atak1"};
	}
	
	public override void Rozruch(){
		// The name is built from historiaId, e.g. historiaId 2 starts H_2.
		StartCoroutine("H_"+m.historiaId);
	}
	
	/// <summary>
	/// Without a bohater, TworzenieBohater is started and slot 0 takes whatever bohater holds once
	/// that coroutine reaches its first yield. Otherwise slot 0 is refilled if its object is gone
	/// and moved to pozycja.
	/// </summary>
	public override void BohaterZywot(Vector2 pozycja){
		if(!(m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater){
			StartCoroutine((m.panel.GetComponent(typeof(Gracz)) as Gracz).TworzenieBohater(pozycja));
			postac[0] = (m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater;
		}
		else{
			if(!postac[0]) postac[0] = (m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater;
			postac[0].position = pozycja;
		}
	}
	
	public override IEnumerator H_0(){
		//ustawienie kamery nad scene
		m.kamera.position = new Vector3(14.5f,50.5f,-3.79f);
		m.kamera.rotation = Quaternion.Euler(-30,-35,55);
		//przesuniecie gracza na beczke
		m.panel.transform.position = new Vector2(11,50);
		//wykonanie animacji
		postac.Add(m.gracz.bohater);
		postac[0].rotation = Quaternion.Euler(0,0,-45);
		postac[0].position = new Vector2(12,53);
		//przesuniecie kapitana i pieszego w miejsce predkcji przejscia mostem
		Vector2 punkt = new Vector2(13,48);
		// The captain becomes postac[1] and the footman postac[2]. Their targets (12,51) and
		// (14,52) keep the same (2,1) offset as their spawn points.
		postac.Add(m.Nowa(m.kapitan,m.wlasne,new Vector2(13,48)));
		postac.Add(m.Nowa(m.piechur, m.wlasne, punkt + new Vector2(2,1)));
		punkt = new Vector2(12,51);
		AI ai = postac[1].GetComponent<AI>();
		ai.KomendaRuch(punkt);
		postac[2].GetComponent<AI>().KomendaRuch(punkt+new Vector2(2,1));
		// Only the captain's movement is waited on. The camera trails him by a fixed offset each
		// physics step until ruch is false.
		while(ai.ruch){
			m.kamera.position=postac[1].position + new Vector3(3,-0.5f,-3.79f);
			yield return new WaitForFixedUpdate();
		}
		//ustawienie w strone siebie
		m.panel.Obrot(postac[0],postac[1].position);
		m.panel.Obrot(postac[1],postac[0].position);
		m.panel.Obrot(postac[2],postac[0].position);
		// m.Tekst returns a number used as the wait, so each line holds the scene for that many
		// seconds before the next one.
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan,"Your Highness, it is like you thought. Enemy army blocked our avenues of escape. To cross the river we would have to defeat them.",postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio,"Can we make it?",postac[0]));
		m.kamera.position = new Vector3(34.5f,15.5f,-3.79f);
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan,"With our prevailing strength... it's impossible... Without siege weapon we need a lot of men to destroy this fortifications...",postac[1]));
		m.kamera.position = new Vector3(8.92f,50,-3.79f);
		m.kamera.rotation = Quaternion.Euler(-38,26,-40);
		yield return new WaitForSeconds(m.Tekst(m.arcio, "We're running out of men... We need to find another way.",postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "This will add 3 additional days to our travel. We don't have enough provision for that.",postac[1]));
		//herszt wkracza
		m.panel.Obrot(postac[0],startowe[0].position);
		m.panel.Obrot(startowe[0],postac[0].position);
		yield return new WaitForSeconds(m.Tekst(herszt,"Can I tell something?",startowe[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio,"What now?",postac[0]));
		yield return new WaitForSeconds(m.Tekst(herszt,"I can help you. My people will create a way for you.",startowe[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio,"You want to tell me that bandits will fighting for the crown without any payment.",postac[0]));
		yield return new WaitForSeconds(m.Tekst(herszt,"A little bit of persuasion and they will do everything what I want.",startowe[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio,"It isn't knightly behavior.",postac[0]));
		yield return new WaitForSeconds(m.Tekst(herszt,"For now I don't have much choice.",startowe[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio,"So what exactly do you want to do?",postac[0]));
		yield return new WaitForSeconds(m.Tekst(herszt,"I will leave you for a few hours and after that I will come back with my soldiers.",startowe[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio,"Do you think that I'm so stupid?",postac[0]));
		//pojawia sie zolnierz prosi o pomoc
		postac[2] = m.Nowa(m.piechur,m.wlasne,new Vector2(3,62));
		ai = postac[2].GetComponent<AI>();
		ai.KomendaRuch(new Vector2(13,55));
		yield return new WaitForSeconds(m.Tekst(herszt,"I'm giving you my word.",startowe[0]));
		// The leader's line above plays while the footman walks, and then the scene waits for him
		// to arrive.
		while(ai.ruch)
			yield return new WaitForFixedUpdate();
		m.panel.Obrot(postac[0],postac[1].position);
		m.panel.Obrot(postac[2],postac[0].position);
		yield return new WaitForSeconds(m.Tekst(m.footman,"My Prince we are being surrounded!",postac[2]));
		yield return new WaitForSeconds(m.Tekst(m.arcio,"How they find us so fast?",postac[0]));
		m.panel.Obrot(postac[0],startowe[0].position);
		yield return new WaitForSeconds(m.Tekst(herszt,"Maybe they didn't. They can just massing in. Let me help.",startowe[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio,"What's the difference. Free him.",postac[0]));
		//ruch przejscie sie w kolo
		var mnoznik = 1;
		for(int i = 3; i < 9;i = i+1){
			startowe[i].GetComponent<AI>().KomendaRuch(startowe[i].position+(Vector3)(new Vector2(0.5f,0.5f)*mnoznik));
			mnoznik *= -1;
		}
		//odpowiedz herszta
		yield return new WaitForSeconds(m.Tekst(herszt,"Thank you! You won't regret it.",startowe[0]));
		//zwrocenie sie zolnierzy w strone bohatera
		for(int i=3;i<9;i++)
			m.panel.Obrot(startowe[i],postac[0].position);
		yield return new WaitForSeconds(m.Tekst(m.arcio,"Yea...",postac[0]));
		// The leader walks off toward (2.5,62.5), and the fixed two-second wait gives him time
		// before the hero's shout.
		startowe[0].GetComponent<AI>().KomendaRuch(new Vector2(2.5f,62.5f));
		yield return new WaitForSeconds(2);
		yield return new WaitForSeconds(m.Tekst(m.arcio,"We will fight to death! FOR LOXANDRIA!",postac[0]));
		//wrogie jednostki pojawiajace sie w zasięgu wzroku
		string[] rodzaj = new string[]{m.piechur,m.strzelec};
		//tworzenie piechura i strzelca
		for(int i = 0;i<2;i++)
			for(int q=0;q<4;q++){
				// i picks both the row and the unit kind, and q picks the column. For example, i=1
				// and q=3 spawns an archer at (32,33) and sends it to (9,56).
				punkt = new Vector2(1*q , -1*i);
				AI wrog = m.Nowa(rodzaj[i] , m.wrogie,new Vector2(29,34)+punkt).GetComponent<AI>();
				wrog.KomendaRuch(new Vector2(6,57)+punkt);
			}
		//poczatek historyjki z nadjezdzajacym oddzialem
		StartCoroutine("TworzenieOddzial");
		//likwidacja herszta
		Destroy(startowe[0].gameObject);
		//zakoczenie historyjki
		m.KoniecHistoria();
	}

	/// <summary>
	/// The leader's line is shown without waiting on its duration. The camera then follows him for
	/// 180 fixed steps before startowe[9] is passed to m.Wrogowie.
	/// </summary>
	public override IEnumerator H_1(){
		m.Tekst(herszt,"Faster! Faster! We have to kill some bastards!",startowe[0]);
		m.kamera.rotation = Quaternion.Euler(-38,26,-40);
		int i=0;
		while(i < 180){
			yield return new WaitForFixedUpdate();
			m.kamera.position = startowe[0].position-new Vector3(0.6f,5.5f,3.79f);
			i++;
		}
		StartCoroutine(m.Wrogowie(new Transform[]{startowe[9]}));
		m.KoniecHistoria();
	}
	
	/// <summary>
	/// Each pass of the endless loop optionally builds a timed enemy troop, then spawns a 3x4
	/// bandit column. Eight seconds later it hands the troop to SI.
	/// </summary>
	public override IEnumerator TworzenieOddzial(){
		Transform[] oddzial = null;
		int ilosc = 4;
		string[] rodzaj = new string[]{m.piechur , m.strzelec};
		Vector2 pozycja = new Vector2(58,2);
		Vector2 cel = new Vector2(42,6);
		
		bool historyjka = true;
		
		yield return new WaitForSeconds(1);
		while(true){
			// Bandit reinforcements are spawned each pass; the timed enemy troop only while
			// startowe[24] still exists. If it is gone, oddzial stays null and no troop is sent.
			oddzial = null;
			if(startowe[24]){
				oddzial = new Transform[8];
				// rzedy = 8 / 4 = 2 rows of four.
				int rzedy = oddzial.Length/ilosc;
				for(int i=0;i < rzedy;i++)
					for(int q=0;q<ilosc;q++){
						// The wait comes before each spawn: 20 s per unit in row 0 and 30 s in row
						// 1, so a full troop takes 4×20 + 4×30 = 200 s.
						yield return new WaitForSeconds(20+10*i);
						int id = i*ilosc+q;
						// Row 0 spawns footmen and row 1 archers, all at (58,2). Their targets
						// form a 1.25-spaced grid from (42,6).
						oddzial[id] = m.Nowa(rodzaj[i] , m.wrogie , pozycja);
						oddzial[id].GetComponent<AI>().KomendaRuch(cel+new Vector2(1.25f*i, 1.25f*q));
					}
			}
			
			for(int i = 0;i < 3;i++)
				for(int k = 0;k < 4;k++){
					Vector2 punkt = new Vector2(1.25f*k , -1.25f*i);
					
					// The first cell of the grid is the leader, kept in startowe[0] for H_1 and
					// H_2. The historyjka flag makes PoczatekHistoria run only on the first pass.
					if(i == 0 && k == 0){
						startowe[0] = m.Nowa("BandytaHerszt" , m.sojusznicze , new Vector2(11 , 56.5f)+punkt);
						if(historyjka){
							m.PoczatekHistoria();
							historyjka = false;
						}
						startowe[0].GetComponent<AI>().KomendaRuch(new Vector2(53.5f,4.5f)+punkt);
					}
					else
						m.Nowa("Bandyta" , m.sojusznicze , new Vector2(11 , 56.5f)+punkt).GetComponent<AI>().KomendaRuch(new Vector2(53.5f,4.5f)+punkt);
				}

			yield return new WaitForSeconds(8);
			// The complete troop goes as a list to ZarzadzanieOddzial, started on the SI component
			// rather than on this one.
			if(oddzial != null) (GetComponent(typeof(SI)) as SI).StartCoroutine("ZarzadzanieOddzial",oddzial.ToList());
		}
	}
	
	/// <summary>
	/// Closing scene. It reuses the hero, leader and captain if they still exist, and otherwise
	/// spawns them.
	/// </summary>
	public override IEnumerator H_2(){
		m.kamera.position = new Vector3(12.5f,14.5f,-3.79f);
		m.kamera.rotation = Quaternion.Euler(-30,-35,55);
		// Stops further waves, including any troop whose timed spawns are still pending.
		StopCoroutine("TworzenieOddzial");
		
		BohaterZywot(new Vector2(10,17));
		postac[0].rotation = Quaternion.Euler(0,0,-145);
		postac[0].GetComponentInChildren<Animation>().Play("Stand");
		
		if(!startowe[0]) startowe[0] = m.Nowa("BandytaHerszt" , m.sojusznicze , new Vector2(8.5f,15.5f));
		else startowe[0].position=new Vector2(8.5f,15.5f);
		startowe[0].GetComponent<AI>().KomendaRuch(new Vector2(8.5f,15.5f));
		startowe[0].rotation = Quaternion.Euler(0,0,35);
		
		yield return new WaitForSeconds(m.Tekst(m.arcio,"I never believed that you will come back. You proved to me that you aren't common bandit so I'm giving you your deserved freedom.",postac[0]));
		yield return new WaitForSeconds(m.Tekst(herszt,"Thank you my Prince!",startowe[0]));
		m.Tekst(string.Empty, string.Empty, null);
		startowe[0].GetComponent<AI>().KomendaRuch(new Vector2(5.5f,12.5f));
		yield return new WaitForSeconds(2);
		
		// The leader is hidden rather than destroyed. The captain then enters from the same point
		// (5.5,12.5) toward which the leader walked.
		startowe[0].gameObject.SetActive(false);
		if(!postac[1]) postac[1] = m.Nowa(m.kapitan,m.wlasne,new Vector2(5.5f,12.5f));
		else postac[1].position=new Vector2(5.5f,12.5f);
		postac[1].GetComponent<AI>().KomendaRuch(new Vector2(8.5f,15.5f));
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan,"My Lord, we're surrounded by enemy forces. We can't run away.",postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio,"So we won't run away. Near to this area is small valley. There we will have some chance to survive.",postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan,"Are we heading out immediately?",postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio,"No, firstly we have to collect a lot of wood. We will need it to make fortifications.",postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan,"I understand.",postac[1]));
		
		// Called only after the captain's last line has run its full duration.
		m.Wygrana();
	}
}

/*
 * Scripts a two-part story mission for a Unity scene and relies on a sibling Misja component for
 * spawning, dialogue, deaths and mission flow. Przygotowanie must run first: it caches that
 * component and sets which unit types the player may use. Rozruch then starts the coroutine named
 * "H_" plus the mission's story id. H_0 plays the opening scene, then starts a looping enemy
 * spawner and a victory check. When no enemy units remain, that check calls PoczatekHistoria. H_1
 * plays the closing scene and ends in Wygrana. The postac list carries the units of each scene
 * between these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Puts the component under Historia/015 in Unity's Add Component menu.
/// </summary>
[AddComponentMenu("Historia/015")]

public class Historia_015 : MonoBehaviour 
{
//------------------------------------------------------------------------------
	//VARIABLES
	
	private Misja m;
	
	//Helpers
	private List<Transform> postac = new List<Transform>();
	
	
//------------------------------------------------------------------------------
	//METHODS
	
	//SET
	public virtual void Przygotowanie()
	{
		// Every other method reads m, so calling anything before this throws a null reference.
		m = (Misja)GetComponent(typeof(Misja));
			
		//Player files
		((Gracz)m.panel.GetComponent(typeof(Gracz))).dostepnosc = new string[]{"Zloto","Ghul","Bies","Ozywianie"};
	}
	
	
	//START
	public virtual void Rozruch()
	{
		//Historia
		StartCoroutine("H_"+m.historiaId);

	}

	//BOHATER ZYCIE
	public virtual void BohaterZywot(Vector2 pozycja)
	{
		// A Unity object converts to false when it is null or destroyed, so a hero is spawned only
		// when none exists.
		if (!((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater)
		{
			StartCoroutine( ((Gracz)m.panel.GetComponent(typeof(Gracz))).TworzenieBohater(pozycja) );
			postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;		
		}
		else 
		{
			//Prevent accidental transport from previous missions (NEW MISSION AFTER DEATH BUG)
			if (!postac[0]) 
				postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;

			// Casting to Vector3 gives z = 0.
			postac[0].position = (Vector3)pozycja;
		}	
	}

	//STORY - 0 
	public virtual IEnumerator H_0()
	{
		//Camera
		m.kamera.position= new Vector3(75.5f,13.5f,-3.79f);
		m.kamera.rotation=Quaternion.Euler(-40,-26,40);

		m.panel.transform.position = new Vector2(71.5f,15.5f);
		
		//Postac
		postac.Add(m.gracz.bohater);
		// Starts at (74,16.5) + (3,-3) = (77,13.5), so the move ordered below walks the hero three
		// diagonal steps to the meeting point.
		postac[0].position=new Vector2(74,16.5f) + new Vector2(1,-1) * 3;
		
		postac.Add( m.Nowa (m.kapitan, m.wlasne, new Vector2(72,18)) );
		
		//Komunikaty
		m.Tekst(m.captain,"The Prince returned!",postac[1]);
		
		//Instrukcja
		AI ai = postac[0].GetComponent<AI>();
		ai.KomendaRuch(  new Vector2(74,16.5f)  );
		// Polls once per frame until the AI clears its ruch flag.
		while (ai.ruch) {yield return new WaitForEndOfFrame();}
		
		//Rozmowa
		m.panel.Obrot(postac[0],postac[1].position);
		m.panel.Obrot(postac[1],postac[0].position);
		
		// Tekst's return value is used as the wait in seconds, so each line stays up for that long
		// before the next one is shown.
		yield return new WaitForSeconds( m.Tekst(m.arcio,"Welcome my subjects.",postac[0]) );
		yield return new WaitForSeconds( m.Tekst(m.captain,"We were looking for you about three months and we started losing hope that we can find you alive...",postac[1]) );
		yield return new WaitForSeconds( m.Tekst(m.arcio,"You didn't leave this land yet? Where is my troops? Where is "+m.jasia+"?",postac[0]) );
		yield return new WaitForSeconds( m.Tekst(m.captain,"They left... long time ago... They wasn't prepared to stay here very long.",postac[1]) );
		yield return new WaitForSeconds( m.Tekst(m.arcio,"Who sent you here?",postac[0]) );
		yield return new WaitForSeconds( m.Tekst(m.captain,"King. Our mission was to rescue you. Should we go? I don't want to be in this cursed land anymore.",postac[1]) );
		yield return new WaitForSeconds( m.Tekst(m.arcio,"Only then when you will accept me as your new king.",postac[0]) );
		yield return new WaitForSeconds( m.Tekst(m.captain,"What?",postac[1]) );
		yield return new WaitForSeconds( m.Tekst(m.arcio,"I'm gonna overthrow my father.",postac[0]) );
		// Aims the captain at a point one step up and to the left of himself, turning him away
		// from the hero.
		m.panel.Obrot(postac[1],postac[1].position + (Vector3)new Vector2(-1,1));	
		yield return new WaitForSeconds( m.Tekst(m.captain,"Poor fellow, living in wilderness washed his brain...",postac[1]) );
		yield return new WaitForSeconds( m.Tekst(m.arcio,"How dare you?! I'm your king!",postac[0]) );
		
		//Zabicie kapitana
		ai.AtakUstawienia(postac[1]);
		// The attack is started by name on the AI's own component. After two seconds the captain
		// is killed directly, whether or not the attack landed.
		ai.StartCoroutine("KomendaAtak");
		yield return new WaitForSeconds(2);
		
		m.Usmiercenie(postac[1]);
		yield return new WaitForSeconds( m.Tekst(m.arcio,"Who's next?",postac[0]) );
		
		//END
		m.KoniecHistoria();
		// Free play starts here. The spawner and victory check below run as separate coroutines,
		// so this coroutine ends at once.
		m.panel.Komunikat("Destroy everything");
	
		//Invasion
		StartCoroutine( TworzenieOddzial() );
		
		//Warunek
		StartCoroutine( WarunekZwyciestwo() );
		
	}

	//STORY - 1 
	public virtual IEnumerator H_1()
	{
		//Hero
		BohaterZywot(new Vector2(14,74));
		
		//Camera
		m.kamera.position= new Vector3(16.5f,70.5f,-3.79f);
		m.kamera.rotation=Quaternion.Euler(-40,-26,40);
		
		//Zbiorka
		foreach (Transform jednostka in m.panel.wlasneJednostki) 
			if (jednostka != postac[0]) jednostka.gameObject.SetActive(false);
		
		//Postac
		Vector2 punkt = new Vector2(15,75);
		
		// Slot 1 is overwritten by index and the second footman is appended as slot 2. The four
		// ghuls added below land in slots 3 to 6.
		postac[1] = m.Nowa(m.piechur,m.wrogie,punkt);
		postac.Add( m.Nowa(m.piechur,m.wrogie,punkt+Vector2.right) );
		
		
		//Rozmowa
		m.panel.Obrot(postac[1],postac[0].position);
		m.panel.Obrot(postac[2],postac[0].position);
		
		// The hero faces the midpoint between the footmen at punkt and punkt+right.
		m.panel.Obrot(postac[0],punkt+Vector2.right/2);
		
		//Orkowie
		for (int i=0; i<4; i++)
		{
		// Ghuls are placed at (14+i, 76) for i = 0 to 3, a row behind the footmen.
		postac.Add( m.Nowa(m.ghul,m.wlasne,punkt + new Vector2(-1+i,1)) );
		postac[i+3].rotation=Quaternion.Euler(0,0,270);
		}
		
		yield return new WaitForSeconds( m.Tekst(m.footman,"Please! We will do everything you want, just spare our lives.",postac[1]) );
		yield return new WaitForSeconds( m.Tekst(m.arcio,"Good decision but I already doesn't trust you. Kill them!",postac[0]) );
		
		for (int i=0; i<4; i++) 
		{
		AI ai = postac[i+3].GetComponent<AI>();
		// Integer division pairs the ghuls: i = 0 and 1 attack slot 1, i = 2 and 3 attack slot 2.
		ai.AtakUstawienia( postac[1+i/2] );
		ai.StartCoroutine("KomendaAtak");
		}
		yield return new WaitForSeconds(1);
		// Both footmen die after one second, whatever the attacks did.
		for (int i=1; i<3; i++)
		m.Usmiercenie(postac[i]);
			
		yield return new WaitForSeconds( m.Tekst(m.arcio,"Now it's time to show the world who deserve to wear the crown!",postac[0]) );
		yield return new WaitForSeconds( m.Tekst(m.zlyDemon,"Don't be reckless. Even with this powerful army and your strength, you can't conquer "+m.krolestwo+". You need a plan. My plan.",null) );
		yield return new WaitForSeconds( m.Tekst(m.arcio,"I don't need anyone advices to get back my kingdom.",postac[0]) );
		yield return new WaitForSeconds( m.Tekst(m.zlyDemon,"Trust me. I just want to help you. Didn't I help you from the beginning?",null) );
		yield return new WaitForSeconds( m.Tekst(m.arcio,"Yes... So? What is our next move?",postac[0]) );
		yield return new WaitForSeconds( m.Tekst(m.zlyDemon,m.garam+". You have to find him. He is necessary in my plan.",null) );
		
		//Wygrana
		m.Wygrana();
	}

//------------------------------------------------------------------------------
	//AI
	public virtual IEnumerator WarunekZwyciestwo()
	{
		// Rechecked once per second.
		while (m.panel.wrogieJednostki.Count>0) 
		yield return new WaitForSeconds(1);
		
		m.PoczatekHistoria();
	}
	
	
	//INVASION
	public virtual IEnumerator TworzenieOddzial()
	{
	// Sets how many units of each kind the wave holds: 3 footmen, 2 archers, 1 gunner. These
	// counts must not exceed the lengths of the rodzaj rows.
	int[] warunek = {3,2,1};
	int czas = 210;
	string[][] rodzaj = { new string[]{m.piechur,m.piechur,m.piechur}, new string[]{m.strzelec,m.strzelec}, new string[]{m.kanonier} };
	
	Vector2 pozycja = new Vector2(24.5f,68.5f);

	while (true)
	{
	// The first wave comes only after 210 seconds, and later waves follow every 210 seconds
	// without end.
	yield return new WaitForSeconds(czas);
		
	// 3 + 2 + 1 = 6 units in each wave.
	int ilosc = warunek[0]+warunek[1]+warunek[2];

	Transform[] oddzial = new Transform[ilosc];

	int id=0;
	// id advances in the inner loop header, so it runs 0 to 5 across all three kinds.
	for (int i=0; i<3; i++) for (int q=0; q<warunek[i]; id++,q++)
	{
		// q shifts along (1,1) and kind i shifts along (-1,1). For example, i = 1, q = 1 gives
		// (0,2), which places the second archer at (24.5,70.5).
		Vector2 kierunek = new Vector2(1,1)*q + new Vector2(-1,1)*i;
		oddzial[id]= m.Nowa(rodzaj[i][q],m.wrogie,pozycja+kierunek);
	}
	
	//Command
	((SI)GetComponent(typeof(SI))).StartCoroutine("ZarzadzanieOddzial", oddzial.ToList());
	}
	}
}

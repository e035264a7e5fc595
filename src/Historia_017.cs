/*
 * Scripts one mission as a sequence of scenes. Przygotowanie looks up the Misja component into m
 * and restricts what the player may use, so it must run before the other methods. Rozruch starts
 * the scene coroutine named after the mission's historiaId. H_0 stages an ambush, then hands
 * control to the player by starting enemy production at each barracks and the win check.
 * WarunekZwyciestwo calls PoczatekHistoria once its conditions hold, and H_1 plays the closing
 * dialogue and calls Wygrana.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
[AddComponentMenu("Historia/017")]
public class Historia_017 : MonoBehaviour {
	public GameObject jednostkaNiestandardowa;
	public Material jednostkaMaterial;
	int czas=210;
	Misja m;
	/// <summary>
	/// Scene actors. Index 0 is the hero; indices 1–3 are the necromancers during H_0, and index 1
	/// is then replaced by the special allied unit that H_1 talks to.
	/// </summary>
	List<Transform> postac = new List<Transform>();
			
	public virtual void Przygotowanie(){		
		m =(Misja)GetComponent(typeof(Misja));

 		((Gracz)m.panel.GetComponent(typeof(Gracz))).dostepnosc=new string[]{
 			"Zloto",
 			"Ghul",
 			"Bies",
 			"Ozywianie",
 			"WozMiesa",
 			"Nekromanta",
 			"Atak1",
 			"Obrona1"
 			};
	}		

	public virtual void Rozruch ()
	{
		// For example, historiaId 0 starts H_0 and 1 starts H_1.
		StartCoroutine("H_"+m.historiaId);
	}

	public virtual void BohaterZywot (Vector2 pozycja)
	{
		// Recreates the hero at the position if it is gone; otherwise it refreshes a lost
		// reference and moves the existing hero.
		if (!((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater) {
			StartCoroutine(((Gracz)m.panel.GetComponent(typeof(Gracz))).TworzenieBohater(pozycja));
			postac[0]=((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;  
		} else {
			if (!postac[0])	postac[0]=((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;
			postac[0].position=pozycja;
		}
	}

	public virtual IEnumerator H_0 ()
	{
		m.kamera.position = new Vector3(15.5f,64.5f,-3.79f);
		m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		m.panel.transform.position=new Vector2(19,60.5f);
		postac.Add(m.gracz.bohater);
		postac[0].position=new Vector2(13,68.5f);
		postac[0].rotation = Quaternion.Euler(0, 0, -45);
		yield return new WaitForSeconds(m.Tekst(m.arcio,"Finally! We're here. We should prepare for another easy victory.", postac[0]));
		// Diagonal offsets place the three necromancers around (16,65.5); for example, i=0 gives
		// (15,64.5). Each attacker spawns 20 right and 20 down from its necromancer and walks to
		// it. Corpses tagged as own and named ghul sit beside them.
		Vector2[] kierunek = new Vector2[]{-Vector2.one,Vector2.zero,Vector2.one};
		Vector3 punkt;
		for(int i=0;i<3;i++){
			punkt=(Vector3)(new Vector2(16,65.5f)+kierunek[i]);
			postac.Add(m.Nowa(m.nekromanta,m.wlasne,punkt));
			postac[i+1].rotation=Quaternion.Euler(0,0,-45);
			// Disabled so the necromancers stay idle until Start is called on each after the
			// dialogue.
			postac[i+1].GetComponent<Nekromanta>().enabled=false;
			var obiekt=m.Nowa(m.piechur,m.wrogie,(punkt+(Vector3)new Vector2(20,-20)));
			obiekt.GetComponent<AI>().KomendaRuch(punkt);
			GameObject trup=Instantiate<GameObject>(m.panel.zwloki,(Vector3)(new Vector2(18,63.5f)+kierunek[i]),Quaternion.Euler(0,0,Random.value*360));
			trup.tag=m.wlasne;
			trup.name=m.ghul;
		}

		// The returned duration is not awaited, so the camera pan runs while this line shows.
		m.Tekst(m.necromancer,"We're under attack!",postac[1]);
		punkt=new Vector3(19.5f,60.5f,-3.79f);
		m.kamera.position=punkt+(Vector3)new Vector2(20,-20);
		// The camera starts about 28.3 units away and moves 0.09 per physics step, which takes
		// roughly 314 steps.
		while(Vector2.Distance(m.kamera.position,punkt)>0.05f){
			m.kamera.position=Vector3.MoveTowards(m.kamera.position,punkt,0.09f);
			yield return new WaitForFixedUpdate();
		}
		m.Tekst(m.arcio,"Don't worry. They will be killed by their own scouts.",postac[0]);
		yield return new WaitForSeconds(2);
		for (int i=1;i<4;i++) postac[i].GetComponent<Nekromanta>().Start();
		// Kept out of the allied unit list and without a collider.
		postac[1]=m.JednostkaNiestandardowa(jednostkaNiestandardowa,jednostkaMaterial,m.sojusznicze,new Vector2(29,5.5f));
		postac[1].rotation=Quaternion.Euler(0,0,45);
		m.panel.sojuszniczeJednostki.Remove(postac[1]);
		postac[1].GetComponent<BoxCollider>().enabled=false;
		m.KoniecHistoria();
		m.panel.Komunikat("Rescue "+m.garam);
		Przypisywanie();
		StartCoroutine(WarunekZwyciestwo());
	}

	public virtual IEnumerator H_1 ()
	{
		BohaterZywot(new Vector2(31,7));
		m.kamera.position = new Vector3(31.5f,2.5f,-3.79f);
		m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		// Hides every other unit so only the two speakers remain.
		foreach (Transform jednostka in m.panel.wlasneJednostki) 
			if (jednostka!=postac[0]) jednostka.gameObject.SetActive(false);
		foreach (Transform jednostka in m.panel.wrogieJednostki) jednostka.gameObject.SetActive(false);
		m.panel.Obrot(postac[1],postac[0].position);
		m.panel.Obrot(postac[0],postac[1].position);
		yield return new WaitForSeconds(m.Tekst(m.garam,"I'm glad that you had made a really good decision. Now I can truly call you ally.",postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio,"Stop talking. I'm only here because I heard that you are only one that can help me unite my army.",postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.garam,"I understand. Soon, all undeads' power, will be on your command. Thanks to them you will easily get the crown.",postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio,"You won't even try to resist?",postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.garam,"Why would I? I'm sure that you will be good leader.",postac[1]));
		m.Wygrana();
	}

	public virtual void Przypisywanie ()
	{
		// There is one direction pair per barracks named Koszary, for up to six. q also staggers
		// the initial watch: the first barracks gets 0 checks and the second gets 40.
		Vector2[] kierunekWroga = new Vector2[]{Vector2.up,-Vector2.right,new Vector2(-1,1),-Vector2.one,new Vector2(-1,1),new Vector2(-1,1)};
		Vector2[] kierunekSojusznika = new Vector2[]{Vector2.right,Vector2.up,new Vector2(-1,1),-Vector2.one,new Vector2(-1,1),new Vector2(-1,1)};
		var q=0;
		
		foreach(Transform jednostka in m.panel.wrogieJednostki)
			if(jednostka.name=="Koszary"){
				StartCoroutine(Produkcja(40*q,jednostka,-kierunekWroga[q],kierunekSojusznika[q]));
				q++;
			}
	}

	public virtual IEnumerator Produkcja (int czas, Transform obiekt, Vector2 kierunek, Vector2 bok)
	{
		// kierunek arrives negated, so squads spawn 3 units from the barracks along the enemy
		// direction; Vector2.up gives 3 units above.
		var pozycja=obiekt.position-(Vector3)(kierunek*3);
			for(int i=0;i<czas;i++){
				// Any result other than -Vector2.one sends one early squad; after that, squads
				// come every 150 seconds.
				var dane=m.panel.SprawdzanieObszar(obiekt.position,8,true);
				if(dane!=-Vector2.one){
					TworzenieOddzial(pozycja, kierunek, bok);
					break;	
				} else
				yield return new WaitForSeconds(1);	
			}				
		do{				
			yield return new WaitForSeconds(150);
			// Production stops when the barracks is destroyed or a scene is playing.
			if(!obiekt||m.panel.historia){
				break;					
			} else
			TworzenieOddzial(pozycja, kierunek, bok);
		} while (true);	
	}

	public virtual IEnumerator WarunekZwyciestwo ()
	{
		var maska=((Gracz)m.panel.GetComponent(typeof(Gracz))).maskaJednostka;
		var tablica=new Transform[6];
		// Snapshots the first six enemy units when the check begins; Test reports true once all of
		// them are destroyed.
		for(int i=0;i<6;i++)tablica[i]=m.panel.wrogieJednostki[i];
		while(true){
			if(Test(tablica))break;
			yield return new WaitForSeconds(1);
		}		
		while(true){
			// Then waits until a unit on the player's mask crosses the segment from (35,3) to
			// (27,12).
			if(Physics.Linecast(new Vector2(35,3),new Vector2(27,12),maska))break;
			yield return new WaitForSeconds(0.1f);
		}		
		m.PoczatekHistoria();	
	}

	public virtual bool Test (Transform[] tablica)
	{		
		foreach(var t in tablica)
			if(t)return false;
		return true;
	}

	public virtual void TworzenieOddzial (Vector2 pozycja, Vector2 kierunek, Vector2 bok)
	{
		// Each squad has two piechur spaced along bok at pozycja and one strzelec offset by
		// kierunek. The three units are passed as a list to SI's squad coroutine.
		int[] ilosc = new int[]{2,1};
		string[] nazwa = new string[]{m.piechur,m.strzelec};	
		var liczba = ilosc[0]+ilosc[1];
		var obiekt=new Transform[liczba];	
		var id=0;
		for(int i=0;i<2;i++){
			for(int j=0;j<ilosc[i];j++){
				var wektor=bok*j+kierunek*i;
				obiekt[id]=m.Nowa(nazwa[i],m.wrogie,pozycja+wektor);
				id++;
			}
		}
		GetComponent<SI>().StartCoroutine("ZarzadzanieOddzial",obiekt.ToList());			
	}

	public Historia_017 ()
	{
		postac = new List<Transform>();
	}

}

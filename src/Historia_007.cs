/*
 * Runs one scripted mission. Przygotowanie fetches Misja, builds the starting characters and sets
 * which names the player may use, then Rozruch starts H_0 or H_1 by historiaId. H_0 plays the
 * opening dialogue and starts three spawners that run in parallel: civilian groups leaving the
 * city and two endless enemy wave loops. Each civilian group after the first gets a
 * SprawdzanieChlopi watcher, and all watchers add to the shared licznik until it reaches cel. H_1
 * plays the closing scene and calls Wygrana.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Historia/007")]
[System.Serializable]
public class Historia_007 : EventyHistoria
{
	/// <summary>
	/// Index 0 is the enemy unit that speaks in the cutscene and joins the western waves; index 1
	/// is the civilian unit. Each prefab pairs with the material at the same index.
	/// </summary>
	public GameObject[] jednostkaNiestandardowa;
	public Material[] jednostkaMaterial;
	/// <summary>
	/// With cel at 10, the tenth civilian death counted by any watcher calls Przegrana.
	/// </summary>
	int cel = 10, licznik;
	Misja m;
	/// <summary>
	/// H_0 fills these in order: 0 the hero, 1 the captain, 2 the enemy custom unit. The slots are
	/// later indexed directly, so they rely on H_0 having added them.
	/// </summary>
	List<Transform> postac = new List<Transform>();
	Transform[] startowe;
	public override void Przygotowanie()
	{
		m = GetComponent<Misja>();
		startowe = m.TworzeniePostacie();
		m.panel.GetComponent<Gracz>().dostepnosc = new string[]{"Zloto", "Piechur", "Strzelec", "Ozywianie", "Czarodziejka", "Atak1", "Obrona1",
		"Atak2", "Obrona2", "Atak3", "Obrona3", "Kanonier", "Twierdza", "WiezaStrzala"};
	}
	
	public override void Rozruch()
	{
		// Starting the coroutine by name lets historiaId pick the H_ method at run time.
		StartCoroutine("H_" + m.historiaId);
	}
	
	public override void BohaterZywot(Vector2 pozycja)
	{
		if(!m.panel.GetComponent<Gracz>().bohater)
		{
			StartCoroutine(m.panel.GetComponent<Gracz>().TworzenieBohater(pozycja));
			postac[0] = m.panel.GetComponent<Gracz>().bohater;
		}
		else
		{
			// Unity's boolean test is false for a destroyed object, so a destroyed hero in slot 0
			// is replaced before it is moved.
			if(!postac[0]) postac[0] = m.panel.GetComponent<Gracz>().bohater;
			postac[0].position = pozycja;
		}
	}
	
	public override IEnumerator H_0()
	{
		Transform piechur = null;
		
		m.kamera.position = new Vector3(64.5f,16.5f,-3.79f);
		m.kamera.rotation = Quaternion.Euler(-40,-26,40);
		m.panel.transform.position = new Vector2(62.5f,16.5f);
		
		postac.Add(m.gracz.bohater);
		postac[0].position = new Vector2(62,19.5f);
		postac.Add(m.Nowa(m.kapitan, m.wlasne, new Vector2(64,19.5f)));
		postac.Add(m.JednostkaNiestandardowa(jednostkaNiestandardowa[0], jednostkaMaterial[0], m.wrogie, new Vector2(18,14)));
		
		m.panel.Obrot(postac[1], postac[0].position);
		m.panel.Obrot(postac[0], postac[1].position);
		
		// Tekst returns a duration, and waiting on it holds each line until the one before has
		// played.
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "City is lost... but sir, how did you know that?", postac[1]));
		
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Let's call it intuition.", postac[0]));
		
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "Enemy have the edge. We must prepare properly if we want to win next battle.", postac[1]));
		
		// The first own unit named Piechur speaks the footman's lines; with none, piechur stays
		// null.
		foreach(Transform jednostka in m.panel.wlasneJednostki)
		{
			if(jednostka.name == "Piechur")
			{
				piechur = jednostka;
				break;
			}
		}

		yield return new WaitForSeconds(4f);
		StartCoroutine(TworzenieChlopi());
		
		StartCoroutine(TworzenieOddzial());
		StartCoroutine(TworzenieOddzial2());
		
		m.kamera.position = new Vector3(27.5f,26.5f,-3.79f);
		
		m.Tekst(m.footman, "Your Highness, people started to running away from the city.", piechur);
		
		yield return new WaitForSeconds(2);
		
		m.Tekst(m.arcio, "That's good. They will be safer outside.", postac[0]);
		
		yield return new WaitForSeconds(14f/3);
		
		m.panel.WyszukiwanieWrogowie();
		
		m.Tekst(m.footman, "It's a trap!", piechur);
		
		yield return new WaitForSeconds(14f/5);
		
		m.Tekst(m.garam, "You're so weak.", postac[2]);
		
		yield return new WaitForSeconds(3f);
		
		m.Tekst(m.arcio, "We have to help them!", postac[0]);
		
		yield return new WaitForSeconds(17f/5);
		
		m.KoniecHistoria();
		
		m.panel.Komunikat("Don't let them kill more than " + cel + " civilians.");
	}
	
	public override IEnumerator H_1()
	{
		BohaterZywot(new Vector2(24,29.5f));
		
		m.kamera.position = new Vector3(26,33,-3.79f);
		m.kamera.rotation = Quaternion.Euler(43,-22,153);
		
		// Enemy units are hidden, not destroyed.
		foreach(Transform jednostka in m.panel.wrogieJednostki)
		{
			jednostka.gameObject.SetActive(false);
		}
		
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Now we can get back the city!", postac[0]));
		
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I will catch and kill this monster...", postac[0]));
		
		m.Wygrana();
	}
	
	public override IEnumerator TworzenieOddzial()
	{
		int[] warunek = new int[]{2,1};
		int czas = 122, p = 0;
		
		while(true)
		{
			// With int bounds the upper one is excluded, so losowa is 0 or 1 and picks an eastern
			// entry point with its row directions.
			int losowa = Random.Range(0,2);
			string[][] rodzaj = new string[][]{new string[]{m.ghul,m.ghul,m.ghul,m.ghul}, new string[]{m.bies,m.bies,m.bies,m.bies}};
			Vector2[] pozycja = new Vector2[]{new Vector2(108,26), new Vector2(108,5)};
			Vector2[] right = new Vector2[]{new Vector2(-0.5f,0.5f), new Vector2(-0.5f,-0.5f)};
			Vector2[] up = new Vector2[]{new Vector2(0.5f,0.5f), new Vector2(0.5f,-0.5f)};
			yield return new WaitForSeconds(czas);
			// Row i holds warunek[i] units of rodzaj[i]. Example: at entry 0 the first wave puts
			// ghuls at (108,26) and (107.5,26.5) and one bies at (108.5,26.5).
			Transform[] oddzial = new Transform[warunek[0] + warunek[1]];
			int id = 0;
			for(int i=0; i<2; i++)
			{
				for(int q=0; q<warunek[i]; id++, q++)
				{
					Vector2 kierunek = right[losowa]*q + up[losowa]*i;
					oddzial[id] = m.Nowa(rodzaj[i][q], m.wrogie, pozycja[losowa] + kierunek);
				}
			}
			GetComponent<SI>().StartCoroutine("ZarzadzanieOddzial", oddzial.ToList());
			m.panel.Komunikat("Our base is under attack");
			
			// Ghuls go from 2 to 3 at p 3 and 4 at p 6; bies go to 2 at p 8, so counts stay within
			// the four entries of each rodzaj row.
			if(p == 3 || p == 6) warunek[0]++;
			if(p == 8) warunek[1]++;
			p++;
		}
	}
	
	public override IEnumerator TworzenieOddzial2()
	{
		int[] warunek = new int[]{3,0};
		int czas = 60;
		int punkty = 0, p = 0;
		
		while(true)
		{
			yield return new WaitForSeconds(czas);
			string[][] rodzaj = new string[][]{new string[]{m.ghul,m.ghul,m.ghul,m.ghul}, new string[]{m.bies,m.bies,m.bies,m.bies}};
			Vector2 pozycja = new Vector2(2,25);
			Vector2 right = new Vector2(0,-1);
			Vector2 up = new Vector2(-1,0);
			
			Transform[] oddzial = new Transform[warunek[0] + warunek[1]];
			int id = 0;
			for(int i=0; i<2; i++)
			{
				for(int q=0; q<warunek[i]; q++)
				{
					Vector2 kierunek = right*q + up*i;
					// On odd waves the second ghul slot becomes the custom unit and replaces
					// postac[2]. After more than two such swaps, if the last one still lives, a
					// plain ghul is used and punkty resets.
					if(i == 0 && q == 1 && p%2 == 1)
					{
						if(postac[2] && punkty > 2)
						{
							oddzial[id] = m.Nowa(rodzaj[i][q], m.wrogie, pozycja + kierunek);
							punkty = 0;
						}
						else
						{
							oddzial[id] = m.JednostkaNiestandardowa(jednostkaNiestandardowa[0], jednostkaMaterial[0], m.wrogie, pozycja + kierunek);
							postac[2] = oddzial[id];
							punkty++;
						}
					}
					else oddzial[id] = m.Nowa(rodzaj[i][q], m.wrogie, pozycja + kierunek);
					
					// Adding the row offset to the gathering point keeps the formation's shape at
					// the target.
					oddzial[id].GetComponent<AI>().KomendaRuch(new Vector2(20,18) + kierunek);
					id++;
				}
			}
			// Ghuls reach 4 at p 6; bies go 1, 2, 3 at p 4, 7 and 9.
			if(p == 6) warunek[0]++;
			if(p == 4 || p == 7 || p == 9) warunek[1]++;
			p++;
		}
	}

	public override IEnumerator TworzenieChlopi()
	{
		int czas = 30;
		for(int p=0; p<21; p++)
		{
			Vector2 pozycja = new Vector2(25,31);
			Vector2[] kierunek = new Vector2[]{new Vector2(0,-0.5f), new Vector2(0.5f,+0.5f), new Vector2(-0.5f,+0.5f)};
			Transform[] oddzial = new Transform[3];
			// This local array shadows the cel field, so the death limit is not read in this
			// method.
			Vector2[] cel = new Vector2[3];
			for(int i=0; i<3; i++)
			{
				oddzial[i] = m.JednostkaNiestandardowa(jednostkaNiestandardowa[1], jednostkaMaterial[1], m.sojusznicze, pozycja + kierunek[i]);
				cel[i] = new Vector2(5,0.5f) + kierunek[i];
				oddzial[i].GetComponent<AI>().KomendaRuch(cel[i]);
			}
			// The first group gets an extra 30 s and no watcher, so its deaths are not counted.
			// The loop takes 60 + 20 × 30 = 660 s before PoczatekHistoria.
			if(p == 0)
			{
				StartCoroutine(SledzenieKamera(oddzial[0]));
				yield return new WaitForSeconds(30);
			}
			else StartCoroutine(SprawdzanieChlopi(oddzial, cel));
			yield return new WaitForSeconds(czas);
		}
		m.PoczatekHistoria();
	}

	public override IEnumerator SprawdzanieChlopi(Transform[] oddzial, Vector2[] punkt)
	{
		bool[] rozliczone = new bool[3];
		int ilosc = 0;
		// Each of the three civilians is resolved once, either killed or arrived. The flags in
		// rozliczone keep a dead slot from being counted again every physics step.
		while(ilosc < 3)
		{
			for(int i=0; i<3; i++)
			{
				if(!oddzial[i])
				{
					if(!rozliczone[i])
					{
						ilosc++;
						licznik++;
						rozliczone[i] = true;
						if(licznik >= cel) m.Przegrana();
						m.panel.Komunikat("Killed civilians: " + licznik);
					}
				}
				else
				{
					// Arrival within 0.5 units removes the civilian. The flag is set first, so the
					// later null check does not count it as killed, nor a later step of the same
					// frame, before the removal, as arrived again.
					if(!rozliczone[i] && Vector2.Distance(oddzial[i].position, punkt[i]) < 0.5f )
					{
						ilosc++;
						rozliczone[i] = true;
						Destroy(oddzial[i].gameObject);				
					}
				}
			}
			yield return new WaitForFixedUpdate();
		}
	}
	
	public override IEnumerator SledzenieKamera(Transform obiekt)
	{
		// The camera follows at a fixed offset each physics step until the object is destroyed or
		// historia is false.
		while(obiekt && m.panel.historia)
		{
			m.kamera.position = obiekt.position + new Vector3(2.5f,-4.5f,-3.79f);
			
			yield return new WaitForFixedUpdate();
		}
	}
}

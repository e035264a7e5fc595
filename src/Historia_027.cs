/*
 * Scripts the story of one mission. Przygotowanie caches the Misja and sets the player's build
 * list, and Rozruch then starts the coroutine named "H_" plus the mission's story id. H_0 stages
 * an opening dialogue with a custom enemy, ends the story, and starts two loops: Ubcio keeps that
 * enemy healing, and TworzenieOddzial sends ever larger enemy squads. Once that enemy is gone,
 * Ubcio calls PoczatekHistoria. H_1 stages the closing dialogue with an allied unit and calls
 * Wygrana. Both scenes keep the hero at index 0 of postac, and Przygotowanie must run before the
 * others because they all read m.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Historia/027")]
[Serializable]
public class Historia_027 : MonoBehaviour{
	public GameObject jednostkaNiestandardowa;
	public Material jednostkaMaterial;
	public GameObject lisz;
	public Material liszMaterial;
	public GameObject leczenie;
	private Misja m;
	private List<Transform> postac;
	/// <summary>
	/// The list is created here so that H_0 can add to it and H_1 can write to it without a null
	/// check.
	/// </summary>
	public Historia_027(){
		this.postac = new List<Transform>();
	}
	public virtual void Przygotowanie(){
		this.m = this.GetComponent(typeof(Misja)) as Misja;
		(this.m.panel.GetComponent(typeof(Gracz)) as Gracz).dostepnosc = new string[] {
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
			"Zmij"};
	}
	public virtual void Rozruch(){
		StartCoroutine("H_" + this.m.historiaId);
	}
	/// <summary>
	/// Slot 0 of postac must already exist, since it is assigned by index, which is why H_1 first
	/// adds a null entry.
	/// </summary>
	public virtual void BohaterZywot(Vector2 pozycja){
		if(!(this.m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater){
			StartCoroutine((this.m.panel.GetComponent(typeof(Gracz)) as Gracz).TworzenieBohater(pozycja));
			this.postac[0] = (this.m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater;
		}else{
			if(!this.postac[0]){
				this.postac[0] = (this.m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater;
			}
			this.postac[0].position = pozycja;
		}
	}
	public virtual IEnumerator H_0(){
		this.m.kamera.position = new Vector3(6.5f, 4.5f, -3.79f);
		this.m.kamera.rotation = Quaternion.Euler(-40f, -26f, 40f);
		this.m.panel.transform.position = new Vector2(5f, 4f);
		// The list must be empty here so that the hero lands at index 0, where every later use
		// expects him.
		this.postac.Add(this.m.gracz.bohater);
		this.postac[0].position = new Vector2(6f, 7.5f);
		var obiekt = this.m.JednostkaNiestandardowa(this.jednostkaNiestandardowa, this.jednostkaMaterial, this.m.wrogie, new Vector2(3f, 7.5f));
		this.m.panel.Obrot(this.postac[0], obiekt.position);
		this.m.panel.Obrot(obiekt, this.postac[0].position);
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "I waited for this moment from very long time.", this.postac[0]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.uber, "Me too. Now you will pay for everything.", obiekt));
		this.m.KoniecHistoria();
		// Both loops start only after KoniecHistoria has run.
		StartCoroutine(this.Ubcio(obiekt.GetComponent<Dane>()));
		StartCoroutine(this.TworzenieOddzial());
	}
	public virtual IEnumerator H_1(){
		this.postac.Add(null);
		// The hero may have died and been revived, so the live one is placed, or a new one where the
		// opening stood him.
		this.BohaterZywot(this.m.gracz.bohater ? (Vector2)this.m.gracz.bohater.position : new Vector2(6f, 7.5f));
		this.m.kamera.position = this.postac[0].position + new Vector3(0.5f, -3f, -3.79f);
		this.m.kamera.rotation = Quaternion.Euler(-40f, -26f, 40f);
		foreach(var jednostka in this.m.panel.wrogieJednostki){
			jednostka.gameObject.SetActive(false);
		}
		var obiekt = this.m.JednostkaNiestandardowa(this.lisz, this.liszMaterial, this.m.sojusznicze, (Vector2)this.postac[0].position + new Vector2(-2f, 2f));
		this.m.panel.Obrot(this.postac[0], obiekt.position);
		this.m.panel.Obrot(obiekt, this.postac[0].position);
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "Finally!", this.postac[0]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.zlyDemon, "We can start ritual.", obiekt));
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "What kind of ritual?! You haven\'t told me anything about this.", this.postac[0]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.zlyDemon, "We doesn\'t have time for explanation. Enemy can strike back in any moment.", obiekt));
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "No! I wanna know what are you doing behind my back.", this.postac[0]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.zlyDemon, "Without my powers you won\'t be able to defent this city and I need this ritual to recover them.", obiekt));
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "Okay but after that I\'m taking back control over my army.", this.postac[0]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.zlyDemon, "Of course...", obiekt));
		this.m.Wygrana();
	}
	public virtual IEnumerator TworzenieOddzial(){
		// warunek holds the units per row (front, middle, back), aktualnie counts the waves since
		// each row last grew, and wymagania holds the waves a row needs before it grows.
		var warunek = new int[] {1, 2, 1};
		var aktualnie = new int[3];
		var wymagania = new int[] {1, 2, 4};
		yield return new WaitForSeconds(180f);
		for(var p = 0; ; p++){
			// The loop ends at the next wave once a story scene is running.
			if(this.m.panel.historia){ break; }
			var rodzaj = new string[][] {
				new string[] {this.m.piechur, this.m.rycerz, this.m.rycerz, this.m.rycerz},
				new string[] {this.m.strzelec, this.m.czarodziejka, this.m.czarodziejka, this.m.strzelec},
				new string[] {this.m.czarodziejka, this.m.strzelec, this.m.strzelec, this.m.czarodziejka}};
            var pozycja = new Vector2(2f, 6.5f);
			var oddzial = new Transform[warunek[0] + warunek[1] + warunek[2]];
			var id = 0;
			for(var i = 0; i < 3; i++){
				for(var q = 0; q < warunek[i]; id++, q++){
					// q stacks units upward inside a row and i shifts rows left. For example, i=1
					// and q=1 give (-1,1), so the unit spawns at (1,7.5) and is sent to (52,7.5).
					var kierunek = Vector2.up * q - Vector2.right * i;
					oddzial[id] = this.m.Nowa(rodzaj[i][q], this.m.wrogie, pozycja + kierunek);
					oddzial[id].GetComponent<AI>().KomendaRuch(new Vector2(53f, 6.5f) + kierunek);
				}
			}
			// Wave p credits row p%3. Row 0 grows each time it is credited, row 1 on every second
			// credit and row 2 on every fourth. Growth stops at the four types listed per row, and
			// a full row is no longer counted because the && short-circuits.
			id = p % 3;
			if(warunek[id] < rodzaj[id].Length && (aktualnie[id] += 1) >= wymagania[id]){
				aktualnie[id] = 0;
				warunek[id] += 1;
			}
			yield return new WaitForSeconds(35f);
		}
	}
	public virtual IEnumerator Ubcio(Dane dane){
		var prog = 1350;
		dane.pancerz = 40;
		dane.GetComponent<AI>().obrazenia += 15;
		while(dane){
			// Each heal lowers the threshold by 30: the first fires below 1350, the next below
			// 1320, and so on. The heal calls Zaatakowano with -400 and spawns the leczenie
			// effect, which is destroyed after 1.2 s.
			if(dane.zdrowie < prog){
				dane.Zaatakowano(-400f, true);
				prog -= 30;
				Destroy(Instantiate(this.leczenie, dane.transform.position, Quaternion.Euler(-90f, 0f, 0f)), 1.2f);
			}
			yield return new WaitForSeconds(0.1f);
		}
		this.m.PoczatekHistoria();
	}
}

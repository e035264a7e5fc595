/*
 * Runs one scripted mission. Przygotowanie caches the Misja component and sets which build options
 * the player may use. Rozruch then starts the scene coroutine chosen by the mission's historiaId.
 * H_0 plays an intro dialogue and then starts three allied spawners, growing enemy waves and a
 * watcher that returns control to the story once no enemies remain. H_1 plays a closing dialogue
 * and declares victory; both scenes share the postac list, where slot 0 is the hero and slot 1 a
 * speaking unit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
[AddComponentMenu("Historia/024")]
public class Historia_024 : MonoBehaviour
{
	/// <summary>
	/// Prefab and material for the custom allied unit that speaks as garam and is also spawned by
	/// BudowlaSojusznikBohater.
	/// </summary>
	public GameObject jednostkaNiestandardowa;
	
	public Material jednostkaMaterial;
	
	/// <summary>
	/// Prefab and material for the unit that speaks as zlyDemon in both scenes.
	/// </summary>
	public GameObject lisz;
	
	public Material liszMaterial;
	
	private Misja m;
	
	private List<Transform> postac;
	
	public Historia_024()
	{
		this.postac = new List<Transform>();
	}

	public virtual void Przygotowanie()
	{
		// Every other method dereferences m, so this must run before Rozruch.
		this.m = (Misja)this.GetComponent(typeof(Misja));
		((Gracz)this.m.panel.GetComponent(typeof(Gracz))).dostepnosc = new string[] { "Zloto", "Ghul", "Bies", "Ozywianie", "WozMiesa", "Nekromanta", "Atak1", "Obrona1", "Atak2", "Obrona2", "Atak3", "Obrona3", "SaleUmarlych", "Plugastwo", "WiezaDuchow", "Zmij" };
	}

	public virtual void Rozruch()
	{
	    // The built name must match a coroutine method, and only H_0 and H_1 are defined here.
	    StartCoroutine("H_" + this.m.historiaId);
	}

	public virtual void BohaterZywot(Vector2 pozycja)
	{
		// Unity's overloaded bool check also treats a destroyed hero as missing; this method
		// writes postac[0], so the list must already hold that slot.
		if (!((Gracz)this.m.panel.GetComponent(typeof(Gracz))).bohater)
		{
			this.StartCoroutine(((Gracz)this.m.panel.GetComponent(typeof(Gracz))).TworzenieBohater(pozycja));
			this.postac[0] = ((Gracz)this.m.panel.GetComponent(typeof(Gracz))).bohater;
		}
		else
		{
			// Slot 0 can still point at a destroyed hero after a respawn, so it is refreshed from
			// Gracz before being moved.
			if (!this.postac[0])
			{
				this.postac[0] = ((Gracz)this.m.panel.GetComponent(typeof(Gracz))).bohater;
			}
			this.postac[0].position = (Vector3)pozycja;
		}
	}

	public virtual IEnumerator H_0()
	{
		this.m.kamera.position = new Vector3(75.5f, 9.5f, -3.79f);
		this.m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		this.m.panel.transform.position = new Vector2(92, 19);
		// Fill order fixes the slots: the hero goes to slot 0 and the custom unit to slot 1, and
		// H_1 later overwrites slot 1 in place.
		this.postac.Add(this.m.gracz.bohater);
		this.postac[0].position = new Vector2(72, 12.5f);
		this.postac.Add(this.m.JednostkaNiestandardowa(this.jednostkaNiestandardowa, this.jednostkaMaterial, this.m.sojusznicze, new Vector2(75, 12.5f)));
		Transform obiekt = this.m.JednostkaNiestandardowa(this.lisz, this.liszMaterial, this.m.sojusznicze, new Vector2(73.5f, 14));
		this.m.panel.Obrot(this.postac[0], obiekt.position);
		this.m.panel.Obrot(this.postac[1], obiekt.position);
		this.m.panel.Obrot(obiekt, this.postac[1].position);
		yield return new WaitForSeconds(this.m.Tekst(this.m.garam, "I see that everything went well. You're alive... again...", this.postac[1]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.zlyDemon, "Stop wasting our time. Is our army ready for attack?", obiekt));
		yield return new WaitForSeconds(this.m.Tekst(this.m.garam, "Yes. I...", this.postac[1]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.zlyDemon, "That's good.", obiekt));
		this.m.panel.Obrot(obiekt, this.postac[0].position);
		yield return new WaitForSeconds(this.m.Tekst(this.m.zlyDemon, "Now it's your time, go and conquer your city!", obiekt));
		this.m.panel.Obrot(this.postac[1], this.postac[0].position);
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "I will.", this.postac[0]));
		// Slot 1 keeps a destroyed reference until H_1 replaces it.
		GameObject.Destroy(obiekt.gameObject);
		GameObject.Destroy(this.postac[1].gameObject);
		this.m.KoniecHistoria();
		// Each spawner takes one of the allied buildings as its anchor and stops once that
		// building is gone; all reinforcements head to (6, 12).
		this.StartCoroutine(this.BudowlaSojusznik(this.m.bies, this.m.panel.sojuszniczeJednostki[1], new Vector2(91, 11), new Vector2(6, 12)));
		this.StartCoroutine(this.BudowlaSojusznik(this.m.plugastwo, this.m.panel.sojuszniczeJednostki[3], new Vector2(78, 10), new Vector2(6, 12)));
		this.StartCoroutine(this.BudowlaSojusznikBohater(this.m.panel.sojuszniczeJednostki[0], new Vector2(84, 7.5f), new Vector2(6, 12)));
		this.StartCoroutine(this.TworzenieOddzial());
		this.StartCoroutine(this.Wygrana());
	}

	public virtual IEnumerator H_1()
	{

		this.BohaterZywot(new Vector2(8, 20.5f));
		this.m.kamera.position = new Vector3(11.5f, 17.5f, -3.79f);
		this.m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		// Every unit except the hero is hidden so that only the scene's speakers stay visible.
		foreach (Transform jednostka in this.m.panel.wlasneJednostki)
		{
			if (jednostka != this.postac[0])
			{
				jednostka.gameObject.SetActive(false);
			}
		}
		foreach (Transform jednostka in this.m.panel.sojuszniczeJednostki)
		{
			jednostka.gameObject.SetActive(false);
		}
		this.postac[1] = this.m.JednostkaNiestandardowa(this.jednostkaNiestandardowa, this.jednostkaMaterial, this.m.sojusznicze, new Vector2(9.5f, 22));
		Transform obiekt = this.m.JednostkaNiestandardowa(this.lisz, this.liszMaterial, this.m.sojusznicze, new Vector2(11, 20.5f));
		this.m.panel.Obrot(this.postac[0], this.postac[1].position);
		this.m.panel.Obrot(this.postac[1], this.postac[0].position);
		this.m.panel.Obrot(obiekt, this.postac[1].position);
		yield return new WaitForSeconds(this.m.Tekst(this.m.garam, "Another easy...", this.postac[1]));
		this.m.panel.Obrot(this.postac[0], obiekt.position);
		this.m.panel.Obrot(this.postac[1], obiekt.position);
		this.m.panel.Obrot(obiekt, this.postac[0].position);
		yield return new WaitForSeconds(this.m.Tekst(this.m.zlyDemon, "Why it took you so long? At this rate, it will take all eternity!", obiekt));
		this.m.panel.Obrot(obiekt, this.postac[1].position);
		yield return new WaitForSeconds(this.m.Tekst(this.m.zlyDemon, "And you! Your so weak!", obiekt));
		this.m.panel.Obrot(obiekt, this.postac[0].position);
		yield return new WaitForSeconds(this.m.Tekst(this.m.zlyDemon, "I think that we should kill him now. He is useless and he can betray you in any time.", obiekt));
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "But you're the one, who told me that I should...", this.postac[0]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.zlyDemon, "I know but times changes. Should I make execution?", obiekt));
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "No! I need him!", this.postac[0]));
		this.m.Wygrana();
	}

	public virtual IEnumerator BudowlaSojusznik(string nazwa, Transform budynek, Vector2 pozycja, Vector2 cel)
	{
		// Three slots cap this building at three living units; a slot whose unit was destroyed
		// counts as free through Unity's null check.
		Transform[] tablica = new Transform[3];
		while (budynek)
		{
			yield return new WaitForSeconds(85f);
			int i;
			while (true)
			{
				i = 0;
				for (; i < tablica.Length; i++)
					if (!tablica[i])
					{
						break;
					}
				// The building is re-checked after each one-second wait, so a full spawner still
				// stops when its building falls.
				if (!budynek) yield break;
				if (i == tablica.Length)
				{
					yield return new WaitForSeconds(1f);
				}
				else
				{
					break;
				}
			}
			tablica[i] = this.m.Nowa(nazwa, this.m.sojusznicze, pozycja);
			tablica[i].GetComponent<AI>().KomendaRuch(cel);
		}
	}

	public virtual IEnumerator BudowlaSojusznikBohater(Transform budynek, Vector2 pozycja, Vector2 cel)
	{
		Transform obiekt = null;
		// With this extra wait, the first spawn comes after 170 s. After that there is a check
		// every 85 s, and a new unit appears only when the previous one is gone.
		yield return new WaitForSeconds(85f);
		while (budynek)
		{
			yield return new WaitForSeconds(85f);
			if (obiekt) continue;
			if (!budynek)
				break;
			obiekt = this.m.JednostkaNiestandardowa(this.jednostkaNiestandardowa, this.jednostkaMaterial, this.m.sojusznicze, pozycja);
			obiekt.GetComponent<AI>().KomendaRuch(cel);
		}
	}
	public virtual IEnumerator Wygrana()
	{
		while (this.m.panel.wrogieJednostki.Count > 0) yield return new WaitForSeconds(1f);
		this.m.PoczatekHistoria();
	}

	public virtual IEnumerator TworzenieOddzial()
	{
		// warunek is the per-type squad size (same order as rodzaj), aktualnie counts how often
		// each type was picked, and wymagania is the count needed to grow.
		int[] warunek = new int[]{1, 0, 0};
		int[] aktualnie = new int[3];
		int[] wymagania = new int[]{2, 3, 10};
		for (int p = 0; ; p++)
		{
			yield return new WaitForSeconds(20f);
			// The loop ends at the first wait after panel.historia becomes true.
			if (this.m.panel.historia) break;
			string[] rodzaj = new string[] {this.m.piechur, this.m.strzelec, this.m.kanonier};
			Vector2 pozycja = new Vector2(5, 11.5f);
			Transform[] oddzial = new Transform[warunek[0] + warunek[1] + warunek[2]];
			int id = 0;
			for (int i= 0; i < 3; i++)
				for (int q = 0; q < warunek[i]; id++, q++)
				{
					// Each type gets its own column shifted left by i, and each unit goes one row
					// down per q. For example, the second archer (i=1, q=1) spawns at (4, 10.5)
					// and moves to (75, 10.5).
					Vector2 kierunek = -Vector2.up * q - Vector2.right * i;
					oddzial[id] = this.m.Nowa(rodzaj[i], this.m.wrogie, pozycja + kierunek);
					oddzial[id].GetComponent<AI>().KomendaRuch(new Vector2(76, 11.5f) + kierunek);
				}
			((SI)this.GetComponent(typeof(SI))).StartCoroutine("ZarzadzanieOddzial", oddzial.ToList());
			// Types take turns by wave index. Infantry is picked at p=0 and p=3, so it grows to 2
			// at p=3, and the wave at p=4 has two. The caps 4, 2.5 and 1 stop growth at 5, 3 and 2
			// units.
			id = p % 3;
			if (!(warunek[id] <= 4 - id * 1.5f))
			{
				continue;
			}
			if ((aktualnie[id] = aktualnie[id] + 1) >= wymagania[id])
			{
				aktualnie[id] = 0;
				// Infantry keeps a threshold of 2. Archers first grow at p=7, after which their
				// threshold becomes 8; cannons first grow at p=29, after which theirs becomes 20.
				wymagania[id] = wymagania[id] + id * 5;
				warunek[id] = warunek[id] + 1;
			}
		}
	}
}

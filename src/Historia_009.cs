/*
 * Runs one scripted mission: Przygotowanie caches the Misja component and sets the option list on
 * the Gracz component, and Rozruch then starts the coroutine named "H_" plus the mission's story
 * id. H_0 plays an opening cutscene of timed dialogue and kills five of the player's units. It
 * then switches to gameplay by starting four coroutines: periodic random kills, recurring enemy
 * waves, a win watcher and a town-hall loss check. H_1 is a later cutscene that ends by calling
 * m.Wygrana. The coroutines share the postac list, whose fixed indices they rely on. The wave and
 * kill loops stop once m.panel.historia becomes true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Historia/009")]
[System.Serializable]
public class Historia_009 : MonoBehaviour
{
	// Fields
	public GameObject[] jednostkaNiestandardowa;
	/// <summary>
	/// Paired by index with jednostkaNiestandardowa: entry 0 is the unit voiced by arcio, entry 1
	/// the one voiced by garam, and entry 2 the enemy spawned at the end of H_0.
	/// </summary>
	public Material[] jednostkaMaterial;
	/// <summary>
	/// Prefab spawned at each kill in Usmiercanie and destroyed 4 seconds later.
	/// </summary>
	public GameObject efekt;
	private int cel = 10;
	private int licznik = 0;
	private Misja m;
	/// <summary>
	/// Scene characters by fixed index: 0 hero, 1 captain, 2 and 3 custom units, 4 the enemy
	/// watched by Wygrana.
	/// </summary>
	private List<Transform> postac = new List<Transform>();
	private Transform[] startowe;

	// Methods
	public virtual void Przygotowanie()
	{
		// Every other method reads m, so Przygotowanie must run before Rozruch.
		this.m = ((Misja)base.GetComponent(typeof(Misja)));
		((Gracz)this.m.panel.GetComponent(typeof(Gracz))).dostepnosc = new string[] { "Zloto", "Piechur", "Strzelec", "Ozywianie", "Czarodziejka", "Atak1", "Obrona1", "Atak2", "Obrona2", "Atak3", "Obrona3", "Kanonier", "Twierdza", "WiezaStrzala", "Rycerz" };
	}

	public virtual void Rozruch()
	{
		// The coroutine is started by name, so historiaId 0 runs H_0 and 1 runs H_1.
		base.StartCoroutine("H_" + this.m.historiaId);
	}

	public virtual IEnumerator H_0()
	{
		this.m.kamera.position = new Vector3(37.5f, 56.5f, -3.79f);
		this.m.kamera.rotation = Quaternion.Euler(-40f, -26f, 40f);
		this.m.panel.transform.position = new Vector2(33.5f, 57.5f);
		this.postac.Add(this.m.gracz.bohater);
		this.postac[0].position = new Vector2(35f, 59f);
		this.postac.Add(this.m.Nowa(this.m.kapitan, this.m.wlasne, new Vector2(35.5f, 60.5f)));
		this.postac.Add(this.m.JednostkaNiestandardowa(this.jednostkaNiestandardowa[0], this.jednostkaMaterial[0], this.m.wlasne, new Vector2(37f, 60.5f)));
		this.m.panel.Obrot(this.postac[1], this.postac[2].position);
		this.m.panel.Obrot(this.postac[0], this.postac[2].position);
		this.m.panel.Obrot(this.postac[2], this.postac[0].position);
		// Tekst returns a float that is used as the wait, so each line stays on screen for the
		// time Tekst reports before the next one starts.
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "How did you find me?", this.postac[2]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.jasia, "Are you sure that you want to talk about it right now? Your soldiers are wainting for you.", this.postac[0]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "Don't worry about them. So?", this.postac[2]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.jasia, "So... after I found out that your're coming to Lavendar I decided to sock you for... you know why.", this.postac[0]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "Are you angry that I didn't come to our meeting? I wanted to but...", this.postac[2]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.jasia, "Yea, I know but you could just try to apprize me about your plans!", this.postac[0]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "Sorry I interrupted you. You can continue your story...", this.postac[2]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.jasia, "What? *Irritation* After I ended talking with your oldest brother I headed out to meet you but I only found " + this.m.uber + ". He told me...", this.postac[0]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "Wait a second. Did you spoke with " + this.m.najstarszyBrat + "?", this.postac[2]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.jasia, "Yes... but it looks like he lost his mind...", this.postac[0]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "I must meet with him as well...", this.postac[2]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.unknown, "It... it... is coming...", null));
		// Plays Death and then disables the AI component, so Unity stops calling its update
		// methods on this unit.
		this.postac[2].GetComponent<AI>().anime.Play("Death");
		this.postac[2].GetComponent<AI>().enabled = false;
		yield return new WaitForSeconds(this.m.Tekst(this.m.lizusKapitan, "Your Highness!", this.postac[1]));
		this.m.kamera.position = new Vector3(11.5f, 84.5f, -3.79f);
		this.postac.Add(this.m.JednostkaNiestandardowa(this.jednostkaNiestandardowa[1], this.jednostkaMaterial[1], this.m.wlasne, new Vector2(8f, 87f)));
		yield return new WaitForSeconds(this.m.Tekst(this.m.garam, "Stupid people. You walk straight into my trap. It's time to active our small present.", this.postac[3]));
		this.m.kamera.position = new Vector3(37.5f, 56.5f, -3.79f);
		this.m.panel.Obrot(this.postac[0], this.postac[1].position);
		this.m.panel.Obrot(this.postac[1], this.postac[0].position);
		yield return new WaitForSeconds(this.m.Tekst(this.m.lizusKapitan, "Undead has return!", this.postac[1]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.jasia, "Take him to safe place. I will handle them.", this.postac[0]));
		// Destroys entries 1 to 3 but leaves them in the list, so the enemy added next lands at
		// index 4, where Wygrana expects it.
		for (int i = 1; i < 4; i++)
		{
			UnityEngine.Object.Destroy(this.postac[i].gameObject);
		}
		this.m.kamera.position = new Vector3(5.5f, 89.5f, -3.79f);
		this.postac.Add(this.m.JednostkaNiestandardowa(this.jednostkaNiestandardowa[2], this.jednostkaMaterial[2], this.m.wrogie, new Vector2(3f, 93f)));
		// Turns the enemy to z = 315 degrees and loops its Attack clip, so it keeps attacking for
		// the rest of the cutscene.
		Animation anime = this.postac[4].GetComponentInChildren<Animation>();
		Vector3 obrot = this.postac[4].eulerAngles;
		obrot.z = 315f;
		this.postac[4].eulerAngles = obrot;
		anime["Attack"].wrapMode = WrapMode.Loop;
		anime.Play("Attack");
		yield return new WaitForSeconds(this.m.Tekst(this.m.unknown, "... DEATH!", this.postac[4]));
		this.m.kamera.position = new Vector3(37.5f, 56.5f, -3.79f);
		string[] nazwa = new string[] { this.m.piechur, this.m.piechur, this.m.rycerz, this.m.strzelec, this.m.rycerz };
		Transform obiekt = null;
		// For each name, numer starts at 1: the first match only lowers it to 0, and the second
		// match is chosen. For example, with two units named piechur, the second one dies. When no
		// second match exists, obiekt keeps the previous iteration's value. A null value reaches
		// the random pick in Usmiercanie.
		for (int i = 0; i < 5; i++)
		{
			int numer = 1;
			foreach (Transform jednostka in this.m.panel.wlasneJednostki)
			{
				if (jednostka.name == nazwa[i])
				{
					if (numer <= 0)
					{
						obiekt = jednostka;
						break;
					}
					numer--;
				}
			}
			base.StartCoroutine(this.Usmiercanie(obiekt));
		}
		// The duration returned by Tekst is not waited on here; a fixed 3 seconds is used instead.
		this.m.Tekst(this.m.jasia, "What's going on?", this.postac[0]);
		yield return new WaitForSeconds(3f);
		// Ends story mode before the gameplay coroutines start, since their loops run only while
		// m.panel.historia is false.
		this.m.KoniecHistoria();
		base.StartCoroutine(this.Dzialanie());
		base.StartCoroutine(this.TworzenieOddzial());
		base.StartCoroutine(this.Wygrana());
		base.StartCoroutine(this.RatuszTest());
	}

	public virtual IEnumerator H_1()
	{
		// Makes sure postac[0] holds the hero and moves it to the spawn point before the other
		// units are hidden.
		this.BohaterZywot(new Vector2(5f, 92f));
		this.m.kamera.position = new Vector3(6.5f, 88.5f, -3.79f);
		this.m.kamera.rotation = Quaternion.Euler(-40f, -26f, 40f);
		foreach (Transform jednostka in this.m.panel.wlasneJednostki)
		{
			if (jednostka != this.postac[0])
			{
				jednostka.gameObject.SetActive(false);
			}
		}
		// Assigns into existing slots, so postac must already have at least three entries.
		this.postac[1] = this.m.JednostkaNiestandardowa(this.jednostkaNiestandardowa[1], this.jednostkaMaterial[1], this.m.wrogie, new Vector2(1.5f, 90.5f));
		this.m.panel.Obrot(this.postac[0], this.postac[1].position);
		this.m.panel.Obrot(this.postac[1], this.postac[0].position);
		yield return new WaitForSeconds(this.m.Tekst(this.m.garam, "Hmmm... Something went wrong. Who are you?", this.postac[1]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.jasia, "I'm...", this.postac[0]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.garam, "No, please, don't trouble yourself. I won't remember you anyway. So where is your leader?", this.postac[1]));
		this.postac[2] = this.m.JednostkaNiestandardowa(this.jednostkaNiestandardowa[0], this.jednostkaMaterial[0], this.m.wlasne, new Vector2(7f, 88f));
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "There you are! You won't run away again!", this.postac[2]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.garam, "Thank you for your company but for now I have to run away.", this.postac[1]));
		this.postac[1].GetComponent<AI>().KomendaRuch(new Vector2(0f, 96f));
		// Polls on each fixed update until the AI clears ruch, meaning the move command has
		// finished.
		while (this.postac[1].GetComponent<AI>().ruch)
		{
			yield return new WaitForFixedUpdate();
		}
		UnityEngine.Object.Destroy(this.postac[1].gameObject);
		this.m.Tekst(string.Empty, string.Empty, null);
		this.postac[2].GetComponent<AI>().KomendaRuch(new Vector2(4f, 91f));
		while (this.postac[2].GetComponent<AI>().ruch)
		{
			yield return new WaitForFixedUpdate();
		}
		this.m.panel.Obrot(this.postac[0], this.postac[2].position);
		this.m.panel.Obrot(this.postac[2], this.postac[0].position);
		yield return new WaitForSeconds(this.m.Tekst(this.m.jasia, "Are you okay?", this.postac[0]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, "Why you didn't stop him?!", this.postac[2]));
		yield return new WaitForSeconds(this.m.Tekst(this.m.arcio, " ... It doesn't matter now ... We should hurry up if we want to catch him. Follow me!", this.postac[2]));
		// Calls the Misja method, not this class's Wygrana coroutine.
		this.m.Wygrana();
	}

	public virtual void BohaterZywot(Vector2 pozycja)
	{
		// Unity treats both a missing and a destroyed object as false here.
		if (!((Gracz)this.m.panel.GetComponent(typeof(Gracz))).bohater)
		{
			base.StartCoroutine(((Gracz)this.m.panel.GetComponent(typeof(Gracz))).TworzenieBohater(pozycja));
			// Read straight after StartCoroutine, so it gets whatever bohater holds once
			// TworzenieBohater reaches its first yield.
			this.postac[0] = ((Gracz)this.m.panel.GetComponent(typeof(Gracz))).bohater;
		}
		else
		{
			if (!this.postac[0])
			{
				this.postac[0] = ((Gracz)this.m.panel.GetComponent(typeof(Gracz))).bohater;
			}
			this.postac[0].position = pozycja;
		}
	}

	/// <summary>
	/// Keeps the camera at a fixed offset from obiekt on every fixed update. It stops once obiekt
	/// is destroyed or story mode ends.
	/// </summary>
	public virtual IEnumerator SledzenieKamera(Transform obiekt)
	{
		while (obiekt && this.m.panel.historia)
		{
			this.m.kamera.position = obiekt.position + new Vector3(2.5f, -4.5f, -3.79f);
			yield return new WaitForFixedUpdate();
		}
	}

	public virtual IEnumerator TworzenieOddzial()
	{
		// Units per type in each wave: 3 ghouls, 3 bies, 1 meat wagon, so 7 in all. Each row of
		// rodzaj holds 4 names, but only the first warunek[i] are used.
		int[] warunek = new int[] { 3, 3, 1 };
		int ilosc = warunek[0] + warunek[1] + warunek[2];
		int czas = 40;
		int p = 0;
		while (!this.m.panel.historia)
		{
			string[][] rodzaj = new string[][]
			{
				new string[] { this.m.ghul, this.m.ghul, this.m.ghul, this.m.ghul },
				new string[] { this.m.bies, this.m.bies, this.m.bies, this.m.bies },
				new string[] { this.m.wozMiesa, this.m.wozMiesa, this.m.wozMiesa, this.m.wozMiesa }
			};
			Vector2 pozycja = new Vector2(7f, 89f);
			Transform[] oddzial = new Transform[ilosc];
			int id = 0;
			for (int i = 0; i < 3; i++)
			{
				for (int q = 0; q < warunek[i];)
				{
					// Offsets form a small grid. For example, i = 1 and q = 2 give (2,2) + (-1,1)
					// = (1,3), so the unit spawns at (8,92) and is sent to (82,12).
					Vector2 kierunek = new Vector2(1f, 1f) * q + new Vector2(-1f, 1f) * i;
					oddzial[id] = this.m.Nowa(rodzaj[i][q], this.m.wrogie, pozycja + kierunek);
					oddzial[id].GetComponent<AI>().KomendaRuch(new Vector2(81f, 9f) + kierunek);
					id++;
					q++;
				}
			}
			yield return new WaitForSeconds(czas);
			// The gap between waves grows from 40 to 65 and then 90 seconds. It then grows by 30
			// per wave (120, 150, 180) and stays at 180 from the sixth wave on.
			if (p <= 1)
			{
				czas += 25;
			}
			else
			{
				if (p <= 4)
				{
					czas += 30;
				}
			}
			p++;
		}
	}

	public virtual IEnumerator RatuszTest()
	{
		// Polls once a second until the Ratusz object is destroyed. The mission is then lost only
		// if story mode is not active.
		GameObject obiekt = ((Ratusz)UnityEngine.Object.FindObjectOfType(typeof(Ratusz))).gameObject;
		while (obiekt)
		{
			yield return new WaitForSeconds(1f);
		}
		if (!this.m.panel.historia)
		{
			this.m.Przegrana();
		}
	}

	public virtual IEnumerator Wygrana()
	{
		Dane dane = this.postac[4].GetComponent<Dane>();
		while (dane)
		{
			// The enemy at postac[4] stays immortal while more than one enemy unit exists. Once it
			// is destroyed, the loop ends and story mode begins.
			if (this.m.panel.wrogieJednostki.Count <= 1)
			{
				dane.niesmiertelnosc = false;
			}
			else
			{
				dane.niesmiertelnosc = true;
			}
			yield return new WaitForSeconds(0.2f);
		}
		this.m.PoczatekHistoria();
	}

	public virtual IEnumerator Dzialanie()
	{
		while (!this.m.panel.historia)
		{
			yield return new WaitForSeconds(50f);
			// Checks again after the 50-second wait, because story mode may have started during
			// it.
			if (!this.m.panel.historia) base.StartCoroutine(this.Usmiercanie(null));
		}
	}

	public virtual IEnumerator Usmiercanie(Transform obiekt)
	{
		if (!obiekt)
		{
			int warunek = 0;
			// Draws random own units until one is not the hero, not a building and not immortal.
			// After 1000 draws it gives up without killing anything.
			while (true)
			{
				int losowa = UnityEngine.Random.Range(0, this.m.panel.wlasneJednostki.Count);
				obiekt = this.m.panel.wlasneJednostki[losowa];
				warunek++;
				if (warunek > 1000)
				{
					yield break;
				}
				if (!(obiekt == this.m.gracz.bohater) && !(Budynek)obiekt.GetComponent(typeof(Budynek)) && !((Dane)obiekt.GetComponent(typeof(Dane))).niesmiertelnosc)
				{
					break;
				}
			}
		}
		// The position is copied first, so the skeleton can spawn there after the unit is gone.
		Vector3 pozycja = obiekt.position;
		// The effect is rotated 180 degrees about x and removed after 4 seconds.
		UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(this.efekt, pozycja, Quaternion.Euler(180f, 0f, 0f)), 4f);
		this.m.Usmiercenie(obiekt);
		yield return new WaitForSeconds(2.5f);
		// A skeleton of the enemy side spawns at the dead unit's spot 2.5 seconds after the kill.
		this.m.Nowa(this.m.szkielet, this.m.wrogie, pozycja);
	}
}

/// <summary>
/// Runs two scripted story scenes for one mission, chosen by mission id, plus a timer that keeps
/// sending enemy squads. Przygotowanie must run first, because it caches the Misja component that
/// every other method reads, and it sets the list of things the player may use. Rozruch then starts
/// H_0 or H_1. The postac list is shared by all of them: index 0 holds the hero and indices 1 and 2
/// hold whoever is talking to him. H_0 ends by starting TworzenieOddzial, which runs until every
/// Krypta and Rzeznia building is gone and then calls PoczatekHistoria.
/// </summary>
[System.Serializable]
[UnityEngine.AddComponentMenu("Historia/011")]
public class Historia_011 : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Prefabs for the custom story characters. H_0 spawns indices 0 and 1 as allies, and H_1
	/// spawns index 2 as an enemy, so the array needs at least three entries.
	/// </summary>
	public UnityEngine.GameObject[] jednostkaNiestandardowa;

	/// <summary>
	/// Materials paired by index with jednostkaNiestandardowa and passed along with each prefab.
	/// </summary>
	public UnityEngine.Material[] jednostkaMaterial;

	public UnityEngine.GameObject efektOgnia;

	private int cel;

	private int licznik;

	private Misja m;

	/// <summary>
	/// Story cast. The hero is always at index 0. Indices 1 and 2 are overwritten as characters are
	/// destroyed or replaced during a scene.
	/// </summary>
	private System.Collections.Generic.List<UnityEngine.Transform> postac;

	private UnityEngine.Transform[] startowe;

	public Historia_011()
	{
		cel = 10;
		postac = new System.Collections.Generic.List<UnityEngine.Transform>();
	}

	/// <summary>
	/// Must be called before Rozruch or any scene coroutine, since m is null until this assignment.
	/// </summary>
	public virtual void Przygotowanie()
	{
		m = (Misja)this.GetComponent(typeof(Misja));
		((Gracz)m.panel.GetComponent(typeof(Gracz))).dostepnosc = new System.String[]
		{
			"Zloto",
			"Piechur",
			"Strzelec",
			"Ozywianie",
			"Czarodziejka",
			"Atak1",
			"Obrona1",
			"Atak2",
			"Obrona2",
			"Atak3",
			"Obrona3",
			"Kanonier",
			"Twierdza",
			"WiezaStrzala",
			"Rycerz"
		};
	}

	/// <summary>
	/// Starts the coroutine by name, so historiaId 0 runs H_0 and 1 runs H_1. Any other id names a
	/// method this class does not have.
	/// </summary>
	public virtual void Rozruch()
	{
		StartCoroutine("H_" + m.historiaId);
	}

	/// <summary>
	/// Puts the hero at pozycja, creating him if he does not exist yet. postac must already hold an
	/// element, because assigning postac[0] on an empty List throws.
	/// </summary>
	public virtual void BohaterZywot(UnityEngine.Vector2 pozycja)
	{
		if (!m.gracz.bohater)
		{
			// Unity runs the started coroutine up to its first yield before returning, so the next
			// line stores whatever bohater is by then.
			StartCoroutine(m.gracz.TworzenieBohater(pozycja));
			postac[0] = m.gracz.bohater;
		}
		else
		{
			// Refreshes the stored reference if the earlier hero object was destroyed, since a
			// destroyed Unity object tests false.
			if (!postac[0])
			{
				postac[0] = m.gracz.bohater;
			}
			postac[0].position = pozycja;
		}
	}

	/// <summary>
	/// Each WaitForSeconds uses the value returned by m.Tekst as a delay, so the next step only
	/// starts after the current line of dialogue.
	/// </summary>
	public virtual System.Collections.IEnumerator H_0()
	{
		m.kamera.position = new UnityEngine.Vector3(74.5f, 5.5f, -3.79f);
		m.kamera.rotation = UnityEngine.Quaternion.Euler(-40, -26, 40);
		m.panel.transform.position = new UnityEngine.Vector2(36.5f, 27.5f);
		// Adds the hero as element 0. The two custom allies added below become elements 1 and 2.
		postac.Add(m.gracz.bohater);
		UnityEngine.Vector2 punkt = new UnityEngine.Vector2(76, 4);
		UnityEngine.Vector2[] roznica = new UnityEngine.Vector2[]
		{
			new UnityEngine.Vector2(2, 0),
			new UnityEngine.Vector2(-2, -1)
		};
		postac[0].position = punkt;
		for (int i = 0; i < 2; i++)
		{
			postac.Add(m.JednostkaNiestandardowa(jednostkaNiestandardowa[i], jednostkaMaterial[i], m.sojusznicze, punkt + roznica[i]));
		}
		punkt = new UnityEngine.Vector2(71, 9);
		AI ai = postac[0].GetComponent<AI>();
		ai.KomendaRuch(punkt);
		postac[1].GetComponent<AI>().KomendaRuch(punkt + roznica[0]);
		postac[2].GetComponent<AI>().KomendaRuch(punkt + roznica[1]);
		// Polls once per physics step until the hero's AI clears its ruch flag. Only the hero's
		// arrival is awaited, not the allies'.
		while (ai.ruch)
		{
			yield return new UnityEngine.WaitForFixedUpdate();
		}
		yield return new UnityEngine.WaitForSeconds(0.5f);
		m.panel.Obrot(postac[0], postac[2].position);
		m.panel.Obrot(postac[1], postac[0].position);
		m.panel.Obrot(postac[2], postac[0].position);
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "Path ends here...", postac[0]));
		m.panel.Obrot(postac[0], postac[1].position);
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.jasia, "I told you that he fooling you from the beginning. We traveling through this wilderness a couple of days and we didn\'t find any live creature. We should kill this monster and return back to home before it will be to late.", postac[1]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "I can\'t do that before I revenge my people.", postac[0]));
		punkt = new UnityEngine.Vector2(36, 29);
		roznica = new UnityEngine.Vector2[]
		{
			new UnityEngine.Vector2(0, 0),
			new UnityEngine.Vector2(1, 0),
			new UnityEngine.Vector2(0.5f, 0.25f),
			new UnityEngine.Vector2(-0.35f, -0.8f),
			new UnityEngine.Vector2(-0.8f, 0.6f)
		};
		for (int i = 0; i < 5; i++)
		{
			// Each corpse gets a random rotation between 0 and 360 degrees, and it is tagged and
			// named as an enemy ghul.
			UnityEngine.GameObject trup = UnityEngine.Object.Instantiate(m.panel.zwloki, punkt + roznica[i], UnityEngine.Quaternion.Euler(0, 0, UnityEngine.Random.value * 360));
			trup.tag = m.wrogie;
			trup.name = m.ghul;
		}
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.jasia, "Because of your stupid decision only more men will die! Do what you want, I\'m taking back my soldiers, they won\'t risk their lives anymore. Goodbye \'Your Majesty\'.", postac[1]));
		punkt = new UnityEngine.Vector2(76, 4);
		// At this point roznica is the five-entry corpse array, whose first entry is (0,0), so she
		// walks to exactly (76,4).
		postac[1].GetComponent<AI>().KomendaRuch(punkt + roznica[0]);
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, m.jasia + "! Wait!", postac[0]));
		UnityEngine.Object.Destroy(postac[1].gameObject);
		m.panel.Obrot(postac[0], postac[2].position);
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "You fooled me?!", postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.garam, "I would never do that! I hate him as much like you do. He probably waited for that kind of occasion to attack.", postac[2]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "I won\'t trust you anymore. I should do like she said.", postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.garam, "Don\'t be stupid!", postac[2]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.unknown, "Spare him...", null));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "Who was that?", postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.garam, "You should find gold mine... they\'re coming...", postac[2]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "Imprison him... and find good place to camp.", postac[0]));
		UnityEngine.Object.Destroy(postac[2].gameObject);
		m.kamera.position = new UnityEngine.Vector3(41.5f, 27.5f, -3.79f);
		postac[0].position = new UnityEngine.Vector2(39, 30);
		postac[0].rotation = UnityEngine.Quaternion.Euler(0, 0, 90);
		// Reuses slot 1, which held the ally destroyed above, for the newly created captain.
		postac[1] = m.Nowa(m.kapitan, m.wlasne, new UnityEngine.Vector2(38, 31));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.lizusKapitan, "We have made everything as you commanded.", postac[1]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "Everything it\'s okay but why there is so many dead bodies here?", postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.lizusKapitan, "Undead!", postac[1]));
		System.Collections.Generic.List<UnityEngine.Transform> oddzial = new System.Collections.Generic.List<UnityEngine.Transform>();
		punkt = new UnityEngine.Vector2(34, 27);
		roznica = new UnityEngine.Vector2[]
		{
			new UnityEngine.Vector2(0, 0),
			new UnityEngine.Vector2(-1, 1),
			new UnityEngine.Vector2(-2, 2),
			new UnityEngine.Vector2(-0.5f, -0.5f),
			new UnityEngine.Vector2(-1.5f, -1.5f)
		};
		for (int i = 0; i < 5; i++)
		{
			oddzial.Add(m.Nowa(m.nekromanta, m.wrogie, punkt + roznica[i]));
		}
		( (SI)(this.GetComponent(typeof(SI))) ).StartCoroutine("ZarzadzanieOddzial", oddzial);
		m.KoniecHistoria();
		// The squad timer keeps running after KoniecHistoria, and it ends the mission flow itself
		// once the buildings are gone.
		StartCoroutine(TworzenieOddzial());
		m.panel.Komunikat("Destroy all enemy\'s buildings.");
	}

	public virtual System.Collections.IEnumerator H_1()
	{
		BohaterZywot(new UnityEngine.Vector2(40.7f, 63.6f));
		m.kamera.position = new UnityEngine.Vector3(44.5f, 61.5f, -3.79f);
		m.kamera.rotation = UnityEngine.Quaternion.Euler(-40, -26, 40);
		// Hides every unit except the hero, so only the scripted characters stay visible during
		// the scene.
		foreach (UnityEngine.Transform jednostka in m.panel.wrogieJednostki)
		{
			jednostka.gameObject.SetActive(false);
		}
		foreach (UnityEngine.Transform jednostka in m.panel.wlasneJednostki)
		{
			if (jednostka != postac[0])
			{
				jednostka.gameObject.SetActive(false);
			}
		}
		postac[1] = m.Nowa(m.kapitan, m.wlasne, new UnityEngine.Vector2(43, 65.5f));
		m.panel.Obrot(postac[1], postac[0].position);
		m.panel.Obrot(postac[0], postac[1].position);
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, m.zlyWampir + "! Is that everything what you\'ve got?", postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.lizusKapitan, "What do we do now, Your Highness.", postac[1]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "Now we will find " + m.zlyWampir + " and we will drag him out from his lodge! After that...", postac[0]));
		// The captain is killed and replaced at (44, 65.5) by the enemy custom unit, with a fire
		// effect marking the spot.
		m.Usmiercenie(postac[1]);
		UnityEngine.Object.Instantiate(efektOgnia).transform.position = new UnityEngine.Vector2(44, 65.5f);
		postac[1] = m.JednostkaNiestandardowa(jednostkaNiestandardowa[2], jednostkaMaterial[2], m.wrogie, new UnityEngine.Vector2(44, 65.5f));
		m.panel.Obrot(postac[1], postac[0].position);
		m.panel.Obrot(postac[0], postac[1].position);
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.zlyWampir, "Stupid people.", postac[1]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, m.lizusKapitan + "! No!", postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.zlyWampir, "Your arrogance is just funny. You think that you can control this world. He will never belong to you. You\'re to weak for it.", postac[1]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "You will regret that!", postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.zlyWampir, "And this is the best example to this what I were talking about. What can you do?", postac[1]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.unknown, "Run! You need your army to defeat him. Don\'t let him provoke you.", null));
		// Sends the hero 4 units back on both x and y. From (40.7, 63.6) he is told to go to
		// (36.7, 59.6).
		postac[0].GetComponent<AI>().KomendaRuch((postac[0].position - (UnityEngine.Vector3)(UnityEngine.Vector2.one * 4)));
		yield return new UnityEngine.WaitForSeconds(0.5f);
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.zlyWampir, "Pathetic.", postac[1]));
		m.Wygrana();
	}

	/// <summary>
	/// Keeps the camera at a fixed offset from obiekt once per physics step. It stops when obiekt
	/// is destroyed or panel.historia turns false.
	/// </summary>
	public virtual System.Collections.IEnumerator SledzenieKamera(UnityEngine.Transform obiekt)
	{
		while (obiekt && m.panel.historia)
		{
			m.kamera.position = obiekt.position + new UnityEngine.Vector3(2.5f, -4.5f, -3.79f);
			yield return new UnityEngine.WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Finds up to nine enemy buildings and sends waves of units from them. The first wave comes
	/// after 454 seconds and later waves every 207 seconds, for as long as any of those buildings
	/// stands.
	/// </summary>
	public virtual System.Collections.IEnumerator TworzenieOddzial()
	{
		bool zakoncz = false;
		string[] tablica = new string[9];
		UnityEngine.Transform[] budynki = new UnityEngine.Transform[9];
		int i = 0;
		foreach (UnityEngine.Transform jednostka in m.panel.wrogieJednostki)
		{
			System.String nazwa = System.String.Empty;
			// A Krypta spawns bies units and a Rzeznia spawns plugastwo units. Buildings with any
			// other name are skipped.
			if (jednostka.name == "Krypta")
			{
				nazwa = m.bies;
			}
			else
			{
				if (jednostka.name == "Rzeznia")
				{
					nazwa = m.plugastwo;
				}
			}
			if (nazwa == System.String.Empty)
			{
				continue;
			}
			budynki[i] = jednostka;
			tablica[i] = nazwa;
			i++;
		}
		int warunek = 454;
		UnityEngine.Vector2[] kierunek = new UnityEngine.Vector2[]
		{
			new UnityEngine.Vector2(1, -1),
			new UnityEngine.Vector2(1, 1),
			new UnityEngine.Vector2(-1, -1)
		};
		UnityEngine.Vector2[] pozycja = new UnityEngine.Vector2[]
		{
			new UnityEngine.Vector2(11.5f, 68.5f),
			new UnityEngine.Vector2(14.5f, 13.5f),
			new UnityEngine.Vector2(63.5f, 71.5f)
		};
		while (true)
		{
			// Waits one second at a time so that the loss of the last building is noticed within a
			// second, not only at the end of the full interval.
			for (i = 0; i < warunek; i++)
			{
				int q = 0;
				for (; q < 9; q++)
				{
					// A null entry or a destroyed building tests false, so q reaches 9 only when
					// no stored building remains.
					if (budynki[q])
					{
						break;
					}
				}
				if (q == 9)
				{
					zakoncz = true;
					break;
				}
				yield return new UnityEngine.WaitForSeconds(1);
			}
			warunek = 207;
			if (zakoncz)
			{
				break;
			}
			System.Collections.Generic.List<UnityEngine.Transform> oddzial = new System.Collections.Generic.List<UnityEngine.Transform>();
			int l = 0;
			for (i = 0; i < 9; i++)
			{
				// The nine slots form three groups of three. q chooses the direction the units
				// spawn in and their target point, and p adds a small spread within the group. For
				// example, i=4 gives q=1 and p=1: the unit spawns at the building plus (2,2) and
				// is sent to (14.5,13.5)+(1,1) = (15.5,14.5).
				int q = i / 3;
				int p = i % 3;
				if (budynki[i])
				{
					oddzial.Add(m.Nowa(tablica[i], m.wrogie, budynki[i].position + (UnityEngine.Vector3)(kierunek[q] * 2)));
					oddzial[l].GetComponent<AI>().KomendaRuch(pozycja[q] + kierunek[p]);
					l++;
				}
				// After the third slot of each group, a copy of that group's units goes to SI. The
				// list is copied because it is cleared and reused for the next group right after.
				if (p == 2)
				{
					( (SI)(this.GetComponent(typeof(SI))) ).StartCoroutine("ZarzadzanieOddzial", new System.Collections.Generic.List<UnityEngine.Transform>(oddzial));
					oddzial.Clear();
					l = 0;
				}
			}
		}
		m.PoczatekHistoria();
	}
}

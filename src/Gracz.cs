/*
 * Runs the player's side of an RTS scene from the object it sits on, which it moves as the view.
 * Update routes editor mouse input, one-finger drags and taps, or two-finger box selection into
 * selection, move orders, build placement and the production window. Which path a press takes
 * depends on the shared flags on panel: pauza, produkcja, budowanie and miniMapaSkala. The hero is
 * spawned with level-scaled stats, and coroutines regenerate it and refresh its HUD bars. Poczatek
 * must run first, because it fetches panel and rozwoj, builds the build menu and spawns the hero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class Gracz : MonoBehaviour
{
	public LayerMask maskaBudynek;
	public LayerMask maskaJednostka;
	public LayerMask maskaJednostkaBudynek;
	public LayerMask maskaIgnorJednostka;
	public LayerMask maskaIgnorJednostkaBudynek;
	public LayerMask maskaPrzeszkody;
	public LayerMask maskaTeren;
	public LayerMask maskaIgnorTeren;
	public LayerMask maskaUI;
	public RectTransform zaznaczanieObrazek;
	/// <summary>
	/// The first child is the template for the nine build-menu slots; Poczatek clones it and then
	/// destroys it.
	/// </summary>
	public Transform budowaObiekt;
	public GameObject budowaPolaObiekt;
	public Transform glownaObiekt;
	/// <summary>
	/// Child 0 is the inactive template for the footprint markers. Children from index 1 on are
	/// clones whose tint BudowaPrzemieszczanie sets and StartBudowa checks.
	/// </summary>
	public Transform budynekWymagania;
	/// <summary>
	/// Child 0 is the slot template and child 1 holds the repair-cost panel. Children from index 2
	/// on are generated slots, which OknoProdukcjaWylaczanie destroys.
	/// </summary>
	public Transform produkcjaObiekt;
	public GameObject pauzaObiekt;
	/// <summary>
	/// Child 0 is the template for the selection markers that ZaznaczanieObraz clones.
	/// </summary>
	public Transform oznaczenieObraz;
	 /// <summary>
	 /// Set to true whenever a move order includes the hero.
	 /// </summary>
	 [HideInInspector]  public bool anulowano;
	 [HideInInspector]  public Transform bohater;
	 [HideInInspector]  public int[] bohaterCzas = new int[3];
	 /// <summary>
	 /// Cooldown labels for the first three spells. While a label is enabled, ZaznaczanieStart does
	 /// not cast that spell.
	 /// </summary>
	 [HideInInspector]  public Text[] bohaterCzasCzar = new Text[3];
	 /// <summary>
	 /// [0] is current mana and [1] is maximum mana.
	 /// </summary>
	 [HideInInspector]  public float[] bohaterMana = new float[2];
	 [HideInInspector]  public Image[] bohaterPasek = new Image[2];
	 [HideInInspector]  public int bohaterPoziom;
	 /// <summary>
	 /// [0] is health and [1] is mana added per five-second tick by BohaterRegeneracja.
	 /// </summary>
	 [HideInInspector]  public float[] bohaterRegeneracja = new float[2];
	 /// <summary>
	 /// Mana cost of the first three spells. Icons whose cost exceeds current mana are dimmed to
	 /// alpha 0.5, and casting requires alpha 1.
	 /// </summary>
	 [HideInInspector]  public int[] bohaterWymaganiaMana = new int[3];
	 /// <summary>
	 /// Per-slot spell level. A value of -1 hides that spell slot.
	 /// </summary>
	 [HideInInspector]  public int[] bohaterZaklecie;
	 /// <summary>
	 /// Inclusive offset range (x to y) of the footprint, used on both axes.
	 /// </summary>
	 [HideInInspector]  public Vector2 budynekRozmiar;
	 /// <summary>
	 /// Product names the production window may offer; Dostepnosc searches it.
	 /// </summary>
	 [HideInInspector]  public string[] dostepnosc;
	 /// <summary>
	 /// Index into panel's unit tables for the building being placed or the one whose window is
	 /// open.
	 /// </summary>
	 [HideInInspector]  public int idBudynek;
	 /// <summary>
	 /// Upper camera clamp for x and y. The lower bounds are fixed at 5 and 0 in Update.
	 /// </summary>
	 [HideInInspector]  public Vector2 kameraGranica;
	 [HideInInspector]  public Image[] oknoBohaterCzar = new Image[4];
	 [HideInInspector]  public GameObject oknoBohaterCzaryRodzic;
	 [HideInInspector]  public Text[] oknoBohaterStaty;
	 [HideInInspector]  public Transform modelBudynek;
	 [HideInInspector]  public string nazwaBohater;
	 [HideInInspector]  public Panel panel;
	 [HideInInspector]  public Produkcja produkcja;
	 [HideInInspector]  public Rozwoj rozwoj;
	 [HideInInspector]  public int idRasa;
	 /// <summary>
	 /// Parallel to zaznaczanieJednostki: the marker at index i follows the unit at index i, so
	 /// both lists must change together.
	 /// </summary>
	 [HideInInspector]  public List<Transform> zaznaczanieObraz = new List<Transform>();
	 [HideInInspector]  public List<Transform> zaznaczanieJednostki = new List<Transform>();
	/// <summary>
	/// Scale factor 306 / Screen.dpi, so that drag thresholds and pan speed follow physical
	/// distance.
	/// </summary>
	private float dpi;
	private bool edytor;
	/// <summary>
	/// Frame countdown set after drags, taps and pinches. While it is positive, a touch release is
	/// not a tap. It only counts down in frames with no touch.
	/// </summary>
	private int okres;
	/// <summary>
	/// ograniczenie is the number of building slots offered in the build menu; 0 hides the Budowa
	/// button.
	/// </summary>
	public virtual void Poczatek(int ograniczenie)
	{
		panel = (Panel)GetComponent(typeof(Panel));
		rozwoj = (Rozwoj)GetComponent(typeof(Rozwoj));
		bohaterZaklecie = new int[] {
			-1,
			-1,
			-1,
			-1
		};
		int i = 0;
		while (i < 4)
		{
			// Slot 2 becomes visible from level 5: -1 + level/5 gives 0 at level 7 and 1 at level
			// 10.
			if (i == 2)
			{
				bohaterZaklecie[i] += bohaterPoziom / 5;
			}
			else if (bohaterPoziom >= i || (i == 3 && bohaterPoziom > 1))
			{
				bohaterZaklecie[i] = 0;
				for (int k = 2; k < bohaterPoziom; k++)
				{
					if (k != 5)
					{
						bohaterZaklecie[i] += 1;
					}
				}
			}
			i++;
		}
		idRasa = 0;
		// The race name picks every resource folder. idRasa is 1 for Nieumarli and 0 otherwise;
		// OknoProdukcja later appends it to "Zloto".
		string nazwa = panel.misja.nazwaRasa;
		if (nazwa == "Nieumarli")
		{
			idRasa = 1;
		}
		// A non-empty survival hero name overrides the mission's hero.
		if (MenuGlowne.survivalBohater == string.Empty)
		{
			nazwaBohater = panel.misja.nazwaBohater;
		}
		else
		{
			nazwaBohater = MenuGlowne.survivalBohater;
		}
		Transform obiekt = glownaObiekt.Find("Bohater");
		Sprite ikona = (Resources.Load(nazwa + "/BohaterIkona/" + nazwaBohater, typeof(Sprite)) as Sprite);
		rozwoj.ikony[2] = ikona;
		i = 0;
		// The first two children of the Bohater window are the health and mana bars. Its Text
		// components supply the health (index 0) and mana (index 1) labels.
		while (i < 2)
		{
			bohaterPasek[i] = obiekt.GetChild(i).GetComponent<Image>();
			i++;
		}
		oknoBohaterStaty = obiekt.GetComponentsInChildren<Text>();
		obiekt = obiekt.Find("Czary");
		oknoBohaterCzaryRodzic = obiekt.gameObject;
		i = 0;
		// Czary has four spell slots, and only the first three have a cooldown text. Slots with a
		// negative level are hidden; the others load the icon "Czar" + hero + index.
		while (i < 4)
		{
			Transform dziecko = obiekt.GetChild(i);
			if (i < 3)
			{
				bohaterCzasCzar[i] = dziecko.GetChild(0).GetComponent<Text>();
			}
			oknoBohaterCzar[i] = dziecko.GetComponent<Image>();
			if (bohaterZaklecie[i] < 0)
			{
				oknoBohaterCzar[i].gameObject.SetActive(false);
			}
			else
			{
				oknoBohaterCzar[i].sprite = (Resources.Load(nazwa + "/BohaterIkona/Czar" + nazwaBohater + i, typeof(Sprite)) as Sprite);
			}
			i++;
		}
		// Sprite names must contain ';' with the building name after it. A name without ';' makes
		// the Split index throw.
		Sprite[] budynki = Resources.LoadAll(nazwa + "/Budynki", typeof(Sprite)).Cast<Sprite>().ToArray();
		GameObject wzorPola = budowaObiekt.GetChild(0).gameObject;
		// The template is activated so that its clones start active, and it is destroyed after the
		// loop.
		wzorPola.SetActive(true);
		if (ograniczenie == 0)
		{
			glownaObiekt.Find("Budowa").gameObject.SetActive(false);
		}
		// After decrementing, the test ograniczenie >= i fills exactly the first ograniczenie
		// slots; for example, 3 fills slots 0 to 2.
		ograniczenie--;
		int iloscPol = 9;
		i = 0;
		while (i < iloscPol)
		{
			Transform polePanel = TworzeniePolCanvas(wzorPola, budowaObiekt);
			// Lays out a 3x3 grid. i%3-1 gives columns -1..1 at 4.72 apart, and 1-i/3 gives rows
			// 1..-1 at 2.46 apart. For example, i=0 lands at (-4.72, 2.46) and i=4 at the centre.
			polePanel.localPosition = new Vector2((i % 3 - 1) * 4.72f, ((1 - i / 3) * 2.46f));
			if (i < budynki.Length && ograniczenie >= i)
			{
				polePanel.GetChild(0).GetComponent<Image>().sprite = budynki[i];
				polePanel.name = budynki[i].name.Split(";"[0])[1];
				Vector3 cena = panel.jednostkiCena[panel.IdJednostka(polePanel.name)];
				obiekt = polePanel.GetChild(1);
				obiekt.GetChild(0).GetComponentInChildren<Text>().text = cena.x.ToString();
				obiekt.GetChild(1).GetComponentInChildren<Text>().text = cena.y.ToString();
			}
			else
			{
				// Unfilled slots lose their collider and content, so presses pass through them.
				Destroy(polePanel.GetComponent<BoxCollider>());
				Destroy(polePanel.GetChild(0).gameObject);
				Destroy(polePanel.GetChild(1).gameObject);
			}
			i++;
		}
		Destroy(wzorPola);
		// -Vector2.one tells TworzenieBohater to keep the prefab's own position.
		StartCoroutine(TworzenieBohater(-Vector2.one));
		// Character 0 stores the UI setting and character 1 the shadow setting. A missing or short
		// value is reset to "00", which also guarantees the two characters MenuOpcja rewrites.
		string wartoscZapisu = PlayerPrefs.GetString("Ustawienia");
		if (wartoscZapisu.Length < 2)
		{
			wartoscZapisu = "00";
			PlayerPrefs.SetString("Ustawienia", wartoscZapisu);
		}
		// A '1' replays that toggle once at startup, so the stored choice is reapplied.
		if (wartoscZapisu.Substring(0, 1) == "1")
		{
			MenuOpcja(pauzaObiekt.transform.Find("UI"));
		}
		if (wartoscZapisu.Substring(1, 1) == "1")
		{
			MenuOpcja(pauzaObiekt.transform.Find("Cien"));
		}
		if (Application.isEditor)
		{
			edytor = true;
		}
		// For example, Screen.dpi 153 gives dpi 2. When the platform reports 0, the factor falls
		// back to 1.
		if (Screen.dpi != 0)
		{
			dpi = 306 / Screen.dpi;
		}
		else
		{
			dpi = 1;
		}
	}

	/// <summary>
	/// Spawns the hero prefab from the race's Bohater folder, scales it by bohaterPoziom and
	/// registers it with panel.
	/// </summary>
	public virtual IEnumerator TworzenieBohater(Vector2 pozycja)
	{
		bohater = ((GameObject)Instantiate(Resources.Load(panel.misja.nazwaRasa + "/Bohater/" + nazwaBohater, typeof(GameObject)))).transform;
		bohater.name = nazwaBohater;
		if (pozycja != -Vector2.one)
		{
			bohater.position = pozycja;
		}
		Dane dane = (Dane)bohater.GetComponent(typeof(Dane));
		// Health gains 10% per level, damage 8.5% and mana 10% (rounded). At level 3, health 200
		// becomes 260 and mana 100 becomes 130.
		dane.zdrowie += (dane.zdrowie * (bohaterPoziom * 0.1f));
		bohater.GetComponent<AI>().obrazenia += (bohater.GetComponent<AI>().obrazenia * (bohaterPoziom * 0.085f));
		bohater.SendMessage("Poczatek", this);
		bohaterMana[0] += (bohaterMana[0] * (bohaterPoziom * 0.1f));
		bohaterMana[0] = Mathf.Round(bohaterMana[0]);
		// Maximum mana is taken after scaling, so the hero starts with full mana.
		bohaterMana[1] = bohaterMana[0];
		// Regeneration is 1.5% of scaled health and 1% of mana per tick.
		bohaterRegeneracja = new float[] {
			dane.zdrowie * 0.015f,
			bohaterMana[0] * 0.01f
		};
		bohater.localScale = new Vector3(panel.skala, panel.skala, panel.skala);
		dane.PoczatekDane(panel);
		bohater.GetComponent<AI>().PoczatekAI(panel);
		panel.RejestrJednostka(true, bohater.tag, bohater.transform);
		// Waits one frame end and starts the loops only if this object is still active.
		yield return new WaitForEndOfFrame();
		if (gameObject.activeSelf)
		{
			StartCoroutine(BohaterRegeneracja());
			StartCoroutine(BohaterStaty());
		}
	}

	public virtual Transform TworzeniePolCanvas(GameObject powielany, Transform rodzic)
	{
		// Clones under the parent with identity rotation and unit scale; callers set the local
		// position.
		Transform obiekt = Instantiate(powielany).transform;
		obiekt.SetParent(rodzic);
		obiekt.localRotation = Quaternion.identity;
		obiekt.localScale = Vector2.one;
		return obiekt;
	}

	public virtual void Update()
	{
		// Iterates backward so RemoveAt does not skip entries. Destroyed units compare as null and
		// are dropped together with the marker at the same index; live units pull their marker
		// onto them.
		for (int i = zaznaczanieJednostki.Count - 1; i >= 0; i--)
		{
			if (!zaznaczanieJednostki[i])
			{
				zaznaczanieJednostki.RemoveAt(i);
				Destroy(zaznaczanieObraz[i].gameObject);
				zaznaczanieObraz.RemoveAt(i);
			}
			else
			{
				zaznaczanieObraz[i].position = zaznaczanieJednostki[i].position;
			}
		}
		// While blocked, all input, Escape handling and the camera clamp are skipped for the
		// frame.
		if (panel.blokada)
		{
			return;
		}
		if (edytor)
		{
			Myszka();
		}
		else if (Input.touchCount == 1)
		{
			Dotyk();
		}
		else if (Input.touchCount == 2)
		{
			Multi();
		}
		else if (okres > 0)
		{
			okres--;
		}
		// Escape backs out of the innermost state. The build menu closes and restores the panels;
		// otherwise the production window closes, placement is cancelled or the zoomed minimap
		// closes. If none of these applies, pause is toggled.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (panel.produkcja)
			{
				if (panel.budowanie)
				{
					BudowanieObiekt(new bool[] {
						false,
						true
					});
				}
				else
				{
					OknoProdukcjaWylaczanie();
				}
			}
			else
			{
				if (panel.budowanie)
				{
					StopBudowa();
				}
				else if (panel.miniMapaSkala)
				{
					panel.MiniMapa();
				}
				else
				{
					Pauza();
				}
			}
		}
		// Clamps x to [5, kameraGranica.x] and y to [0, kameraGranica.y], and pins z at -6.
		transform.position = new Vector3(Mathf.Clamp(transform.position.x, 5, kameraGranica.x), Mathf.Clamp(transform.position.y, 0, kameraGranica.y), -6);
	}


	/// <summary>
	/// A left press starts selection or a UI action, and a right press issues a move. The placement
	/// model follows the cursor every frame, and the input axes pan the view.
	/// </summary>
	public virtual void Myszka()
	{
		if (Input.GetMouseButtonDown(0))
		{
			ZaznaczanieStart(Input.mousePosition, false);
		}
		if (Input.GetMouseButtonDown(1))
		{
			Komenda(Input.mousePosition);
		}
		BudowaPrzemieszczanie(Input.mousePosition);
		transform.position += new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
	}

	/// <summary>
	/// Only acts during placement (budowanie without produkcja). It returns true in that state even
	/// when the ray misses terrain.
	/// </summary>
	public virtual bool BudowaPrzemieszczanie(Vector2 punkt)
	{
		if (panel.budowanie && !panel.produkcja)
		{
			RaycastHit hit = WskazanieObiekt(punkt, maskaTeren);
			if (hit.transform)
			{
				// Snaps the model to whole world units.
				Vector2 pozycja = new Vector2(Mathf.Round(hit.point.x), Mathf.Round(hit.point.y));
				modelBudynek.position = pozycja;
				// Starts at 1 because child 0 is the template. The j/k nesting matches creation
				// order in PrzygotowanieStartBudowa, so child i maps to the same cell.
				int i = 1;
				budynekWymagania.position = pozycja;
				for (float j = budynekRozmiar.x; j <= budynekRozmiar.y; j += 1)
				{
					for (float k = budynekRozmiar.x; k <= budynekRozmiar.y; k += 1)
					{
						budynekWymagania.GetChild(i).GetComponent<Image>().color = ((Siatka)GetComponent(typeof(Siatka))).TestPoleKolorSiatka((int)(pozycja.x + j), (int)(pozycja.y + k), modelBudynek);
						i++;
					}
				}
			}
			return true;
		}
		return false;
	}

	public virtual void Dotyk()
	{
		Touch dotyk = Input.GetTouch(0);
		if (dotyk.phase == TouchPhase.Moved)
		{
			// Moves under 1.2*dpi pixels are ignored as jitter. A real drag sets okres so that the
			// release right after it is not a tap.
			if (dotyk.deltaPosition.magnitude > dpi * 1.2f)
			{
				okres = 4;
				// Scales the touch delta by the ratio of frame time to touch time. A zero, NaN or
				// infinite ratio, such as when the touch deltaTime is 0, falls back to 0.1.
				float delta = Time.deltaTime / dotyk.deltaTime;
				if (delta == 0 || float.IsNaN(delta) || float.IsInfinity(delta))
				{
					delta = 0.1f;
				}
				Vector2 przesuniecie = dotyk.deltaPosition * delta;
				// The view moves opposite the finger at 0.025*dpi world units per pixel; with dpi
				// 1, a 40-pixel step at ratio 1 pans 1 unit.
				float skala = 0.025f * dpi;
				Vector3 przelicz = new Vector3(-przesuniecie.x * skala, -przesuniecie.y * skala, 0);
				transform.Translate(przelicz);
			}
		}
		else if (dotyk.phase == TouchPhase.Ended)
		{
			// Acts only when no recent drag or tap is pending. A tap that ZaznaczanieStart leaves
			// unconsumed becomes a move order at that point, and okres 10 then debounces it.
			if (!(okres > 0))
			{
				if (ZaznaczanieStart(dotyk.position, true))
				{
					Komenda(dotyk.position);
				}
				BudowaPrzemieszczanie(dotyk.position);
				okres = 10;
			}
		}
	}

	public virtual void Multi()
	{
		// Box selection is unavailable while building or producing.
		if (panel.budowanie || panel.produkcja)
		{
			return;
		}
		Touch[] palec = new Touch[] {
			Input.GetTouch(1),
			Input.GetTouch(0)
		};
		Vector2[] pozycja = new Vector2[2];
		for (int i = 0; i < 2; i++)
		{
			// A finger whose ray misses terrain leaves its corner at the zero vector.
			RaycastHit hit = WskazanieObiekt(palec[i].position, maskaTeren);
			if (!(hit.transform))
			{
				continue;
			}
			pozycja[i] = hit.point;
		}
		Vector2 srodek = (pozycja[1] + pozycja[0]) / 2;
		zaznaczanieObrazek.position = srodek;
		Vector2 rozmiar = pozycja[1] - pozycja[0];
		rozmiar = new Vector2(Mathf.Abs(rozmiar.x), Mathf.Abs(rozmiar.y));
		zaznaczanieObrazek.sizeDelta = rozmiar;
		// Releasing either finger finalizes the selection, and okres 5 keeps the remaining
		// finger's release from acting as a tap.
		if (palec[0].phase == TouchPhase.Ended || palec[1].phase == TouchPhase.Ended)
		{
			ZaznaczanieKoniec(srodek, rozmiar);
			okres = 5;
		}
	}

	public virtual void Pauza()
	{
		// Panels are shown when leaving pause and hidden when entering it. A timeScale of 0 also
		// stalls the WaitForSeconds loops of the hero coroutines.
		glownaObiekt.gameObject.SetActive(panel.pauza);
		if (panel.pauza)
		{
			Time.timeScale = 1;
			panel.pauza = false;
		}
		else
		{
			Time.timeScale = 0;
			panel.pauza = true;
		}
		pauzaObiekt.SetActive(panel.pauza);
	}

	/// <summary>
	/// Sends the named message with the hit to every selected unit.
	/// </summary>
	public virtual void JednostkiKomenda(string nazwa, RaycastHit hit)
	{
		foreach (Transform jednostka in zaznaczanieJednostki)
		{
			jednostka.SendMessage(nazwa, hit);
		}
	}

	/// <summary>
	/// The first selected unit pathfinds to the point, and if it finds no path the whole order is
	/// dropped. Every other unit receives its own copy of that path, and each path's last point is
	/// shifted by that unit's formation offset.
	/// </summary>
	public virtual void Komenda(Vector2 pozycja)
	{
		RaycastHit hit = WskazanieObiekt(pozycja, maskaTeren);
		if (!(hit.transform))
		{
			return;
		}
		Vector2 cel = hit.point;
		int i = 0;
		int rozmiarTrasa = 0;
		Vector2[] formacja = FormacjaPrzygotowanie(zaznaczanieJednostki);
		Vector2[] trasa = null;
		Vector3 prawo = Vector3.zero;
		Vector3 gora = Vector3.zero;
		foreach (Transform jednostka in zaznaczanieJednostki)
		{
			AI sterowanie = jednostka.GetComponent<AI>();
			if ((jednostka == bohater))
			{
				anulowano = true;
			}
			if (rozmiarTrasa == 0)
			{
				sterowanie.KomendaRuch(cel);
				if (sterowanie.trasa == null)
				{
					return;
				}
				rozmiarTrasa = sterowanie.trasa.Length;
				trasa = new Vector2[rozmiarTrasa];
				System.Array.Copy(sterowanie.trasa, trasa, rozmiarTrasa);
				// A temporary object at the second-to-last waypoint, or at the unit when the path
				// has one point, is turned toward the endpoint to get the heading. The formation
				// spacing is 1.25.
				Transform formacjaRotacja = new GameObject().transform;
				if (rozmiarTrasa > 1)
				{
					formacjaRotacja.position = sterowanie.trasa[rozmiarTrasa - 2];
				}
				else
				{
					formacjaRotacja.position = jednostka.position;
				}
				panel.Obrot(formacjaRotacja, sterowanie.trasa[rozmiarTrasa - 1]);
				prawo = -formacjaRotacja.right * 1.25f;
				gora = formacjaRotacja.up * 1.25f;
				Destroy(formacjaRotacja.gameObject);
			}
			else
			{
				Vector2[] poprzedniaTrasa = new Vector2[rozmiarTrasa];
				System.Array.Copy(trasa, poprzedniaTrasa, rozmiarTrasa);
				sterowanie.RozpoczecieRuch(poprzedniaTrasa);
			}
			// For example, formacja (1, -1.5) moves the endpoint by 1*prawo - 1.5*gora.
			sterowanie.trasa[rozmiarTrasa - 1] += (Vector2)(formacja[i].x * prawo + formacja[i].y * gora);
			i++;
		}
	}

	public virtual RaycastHit WskazanieObiekt(Vector2 pozycja, LayerMask maska)
	{
		// Casts from the main camera with no distance limit. On a miss, the returned default hit
		// has a null transform, which every caller tests.
		Ray ray = Camera.main.ScreenPointToRay(pozycja);
		RaycastHit cel = new RaycastHit();
		Physics.Raycast(ray, out cel, Mathf.Infinity, maska);
		return cel;
	}

	/// <summary>
	/// pozycjaFormacja must be 0 to 2. Units are counted per rank, and each rank's lateral start is
	/// set so that up to four units are centred. Empty ranks close up, and rows beyond four push
	/// later ranks back. For example, with counts [2,0,1], rank 0 gets (0,-0.5) and (0,0.5), and
	/// rank 2 gets x = 2-1-0 = 1, y = 0.
	/// </summary>
	public virtual Vector2[] FormacjaPrzygotowanie(List<Transform> listaJednostki)
	{
		int iloscZaznaczone = 0;
		float[] szerokosc = new float[3];
		Vector2[] wynik = new Vector2[listaJednostki.Count];
		foreach (Transform jednostka in listaJednostki)
		{
			szerokosc[jednostka.GetComponent<AI>().pozycjaFormacja] += 1;
		}
		iloscZaznaczone = 0;
		int[] przesuniecie = new int[3];
		int[] offset = new int[3];
		for (int i = 0; i <= 2; i++)
		{
			if (!(szerokosc[i] <= 4))
			{
				// Each extra row of four increments x for every later rank via offset, and the
				// width is then capped at 4.
				while (szerokosc[i] > 4)
				{
					szerokosc[i] -= 4;
					for (int id = (i + 1); id < 3; id++)
					{
						offset[id] -= 1;
					}
				}
				szerokosc[i] = 4;
			}
			if (szerokosc[i] == 0)
			{
				iloscZaznaczone++;
			}
			else if (!(szerokosc[i] <= 1))
			{
				// Start values are 2 → -1.5, 3 → -2 and 4 → -2.5; the +1 per unit then yields
				// offsets symmetric about zero.
				szerokosc[i] = -(1.5f + (szerokosc[i] - 2) * 0.5f);
			}
			else
			{
				szerokosc[i] = -1;
			}
			if (i == 2)
			{
				break;
			}
			// Stores the number of empty ranks so far, so later ranks move forward past them.
			przesuniecie[i + 1] = iloscZaznaczone;
		}
		iloscZaznaczone = 0;
		int[] poziom = new int[] {
			4,
			4,
			4
		};
		foreach (Transform jednostka in listaJednostki)
		{
			int pozycja = jednostka.GetComponent<AI>().pozycjaFormacja;
			szerokosc[pozycja] += 1;
			wynik[iloscZaznaczone] = new Vector2((pozycja - przesuniecie[pozycja] - offset[pozycja]), szerokosc[pozycja]);
			iloscZaznaczone++;
			poziom[pozycja] -= 1;
			// After four units, the lateral position resets and x grows by one for the next row.
			// Six units in rank 0 give four at x=0 and then (1,-1.5) and (1,-0.5).
			if (poziom[pozycja] == 0)
			{
				poziom[pozycja] = 4;
				szerokosc[pozycja] -= 4;
				przesuniecie[pozycja] -= 1;
			}
		}
		return wynik;
	}

	/// <summary>
	/// The press point is the anchor. While the button is held, the opposite corner follows the
	/// cursor and the rectangle is redrawn; release selects.
	/// </summary>
	public virtual IEnumerator Zaznaczanie()
	{
		Vector2 srodek = Vector2.zero, rozmiar = Vector2.zero;
		Vector2[] punkt = new Vector2[2];
		punkt[0] = (Vector2)WskazanieObiekt(Input.mousePosition, maskaTeren).point;
		while (Input.GetMouseButton(0))
		{
			yield return new WaitForEndOfFrame();
			RaycastHit hit = WskazanieObiekt(Input.mousePosition, maskaTeren);
			if (hit.transform)
			{
				punkt[1] = hit.point;
				srodek = (punkt[1] + punkt[0]) / 2;
				zaznaczanieObrazek.position = srodek;
				rozmiar = punkt[1] - punkt[0];
				rozmiar = new Vector2(Mathf.Abs(rozmiar.x), Mathf.Abs(rozmiar.y));
				zaznaczanieObrazek.sizeDelta = rozmiar;
			}
		}
		ZaznaczanieKoniec(srodek, rozmiar);
	}

	public virtual void ZaznaczanieKoniec(Vector2 srodek, Vector2 rozmiar)
	{
		zaznaczanieObrazek.sizeDelta = Vector2.zero;
		// The box is centred at z -4 with half depth 4, so it covers z -8 to 0 on the unit layer.
		Collider[] jednostki = Physics.OverlapBox(new Vector3(srodek.x, srodek.y, -4), new Vector3(rozmiar.x / 2, rozmiar.y / 2, 4), Quaternion.identity, maskaJednostka);
		// An empty box keeps the previous selection. A box holding only non-"Wlasne" units clears
		// it.
		if (jednostki.Length == 0)
		{
			return;
		}
		zaznaczanieJednostki.Clear();
		bool bohaterObecnosc = false;
		for (int i = 0; i < jednostki.Length; i++)
		{
			if (jednostki[i].transform.tag == "Wlasne")
			{
				zaznaczanieJednostki.Add(jednostki[i].transform);
				if (jednostki[i].transform == bohater)
				{
					bohaterObecnosc = true;
				}
			}
		}
		// The spell bar is shown only when the hero is selected.
		oknoBohaterCzaryRodzic.SetActive(bohaterObecnosc);
		ZaznaczanieObraz();
	}

	/// <summary>
	/// Rebuilds one marker per selected unit from the template, which is active only while cloning.
	/// Update then positions the markers.
	/// </summary>
	public virtual void ZaznaczanieObraz()
	{
		foreach (Transform znacznik in zaznaczanieObraz)
		{
			Destroy(znacznik.gameObject);
		}
		int ilosc = zaznaczanieJednostki.Count;
		zaznaczanieObraz.Clear();
		GameObject obrazek = oznaczenieObraz.GetChild(0).gameObject;
		obrazek.SetActive(true);
		Transform obiekt = null;
		for (int i = 0; i < ilosc; i++)
		{
			obiekt = Instantiate(obrazek).transform;
			obiekt.SetParent(oznaczenieObraz);
			obiekt.localScale = Vector3.one;
			zaznaczanieObraz.Add(obiekt);
		}
		obrazek.SetActive(false);
		// With no selection, no clone exists and the method stops here.
		if (!(obiekt))
		{
			return;
		}
		obiekt.gameObject.SetActive(false);
		obiekt.gameObject.SetActive(true);
	}

	public virtual IEnumerator BohaterRegeneracja()
	{
		Dane dane = (Dane)bohater.GetComponent(typeof(Dane));
		// Every five seconds of scaled time, adds regeneration capped at the maxima. It stops once
		// the hero's Dane is destroyed.
		while (dane)
		{
			dane.zdrowie += bohaterRegeneracja[0];
			if (dane.zdrowie > dane.maksymalneZdrowie)
			{
				dane.zdrowie = dane.maksymalneZdrowie;
			}
			bohaterMana[0] += bohaterRegeneracja[1];
			if (bohaterMana[0] > bohaterMana[1])
			{
				bohaterMana[0] = bohaterMana[1];
			}
			yield return new WaitForSeconds(5);
		}
	}

	public virtual IEnumerator BohaterStaty()
	{
		GameObject oknoBohater = glownaObiekt.Find("Bohater").gameObject;
		oknoBohater.SetActive(true);
		Dane dane = (Dane)bohater.GetComponent(typeof(Dane));
		while (dane)
		{
			int i = 0;
			while (i < 3)
			{
				float alfa;
				if (bohaterWymaganiaMana[i] > bohaterMana[0])
				{
					alfa = 0.5f;
				}
				else
				{
					alfa = 1;
				}
				Color kolor = oknoBohaterCzar[i].color;
				kolor.a = alfa;
				oknoBohaterCzar[i].color = kolor;
				i++;
			}
			// The bar colour uses t = 0.6r + 0.2: full health is (0.2, 0.8) red/green and empty is
			// (0.8, 0.2). The width is 465*r, so half health gives 232.5.
			float stosunekDzielnik = dane.zdrowie / dane.maksymalneZdrowie;
			float stosunekWynik = stosunekDzielnik * 0.6f + 0.2f;
			bohaterPasek[0].color = new Color(1 - stosunekWynik, stosunekWynik, 0, 1);
			float szerokosc;
			Vector2 rozmiar = bohaterPasek[0].rectTransform.sizeDelta;
			rozmiar.x = szerokosc = 465 * stosunekDzielnik;
			bohaterPasek[0].rectTransform.sizeDelta = rozmiar;
			oknoBohaterStaty[0].text = Mathf.Round(dane.zdrowie) + "/" + dane.maksymalneZdrowie;
			stosunekDzielnik = bohaterMana[0] / bohaterMana[1];
			stosunekWynik = stosunekDzielnik * 0.6f + 0.2f;
			// The mana bar stays fully blue and fades red and green from 0.2 at full to 0.8 at
			// empty.
			bohaterPasek[1].color = new Color(1 - stosunekWynik, 1 - stosunekWynik, 1, 1);
			szerokosc = 465 * stosunekDzielnik;
			rozmiar = bohaterPasek[1].rectTransform.sizeDelta;
			rozmiar.x = szerokosc;
			bohaterPasek[1].rectTransform.sizeDelta = rozmiar;
			oknoBohaterStaty[1].text = Mathf.Round(bohaterMana[0]) + "/" + bohaterMana[1];
			yield return new WaitForSeconds(0.1f);
		}
		// Runs only after the hero is gone.
		oknoBohater.SetActive(false);
	}

	public virtual RaycastHit CzarWskazywaniePunkt(LayerMask maska)
	{
		RaycastHit cel = WskazanieObiekt(Input.mousePosition, maska);
		return cel;
	}

	/// <summary>
	/// Dispatches on the pressed object's name. Kontynuacja unpauses, Restart loads scene 1, and
	/// Wyjscie loads scene 0. UI and Cien toggle a setting and set config to its index in the saved
	/// string.
	/// </summary>
	public virtual void MenuOpcja(Transform obiekt)
	{
		int config = -1;
		string nazwa = obiekt.transform.name;
		int wartosc = default(int);
		if (nazwa == "Kontynuacja")
		{
			Pauza();
		}
		else if (nazwa == "Restart")
		{
			panel.LadowanieScena(1);
		}
		else if (nazwa == "Wyjscie")
		{
			panel.LadowanieScena(0);
		}
		else if (nazwa == "UI")
		{
			config = 0;
			if (!panel.paskiWidocznosc)
			{
				panel.paskiWidocznosc = true;
				obiekt.GetComponentInChildren<Text>().text = "UI: On";
				wartosc = 0;
			}
			else
			{
				panel.paskiWidocznosc = false;
				obiekt.GetComponentInChildren<Text>().text = "UI: Off";
				wartosc = 1;
			}
			panel.paskiObiekt.gameObject.SetActive(panel.paskiWidocznosc);
			oznaczenieObraz.gameObject.SetActive(panel.paskiWidocznosc);
		}
		else if (nazwa == "Cien")
		{
			config = 1;
			// Shadows are toggled on the scene object named "Directional Light".
			Light swiatlo = GameObject.Find("Directional Light").GetComponent<Light>();
			if (swiatlo.shadows == LightShadows.None)
			{
				swiatlo.shadows = LightShadows.Hard;
				obiekt.GetComponentInChildren<Text>().text = "Shadow: On";
				wartosc = 1;
			}
			else
			{
				swiatlo.shadows = LightShadows.None;
				obiekt.GetComponentInChildren<Text>().text = "Shadow: Off";
				wartosc = 0;
			}
		}
		if (config >= 0)
		{
			string wartoscZapisu = PlayerPrefs.GetString("Ustawienia");
			// Overwrites one character at index config with 1 where the toggle left the scene's
			// starting state (UI off, shadows on), else 0.
			wartoscZapisu = wartoscZapisu.Remove(config, 1);
			wartoscZapisu = wartoscZapisu.Insert(config, string.Empty + wartosc);
			PlayerPrefs.SetString("Ustawienia", wartoscZapisu);
		}
	}

	/// <summary>
	/// Routes a press, testing the UI layer first. Returns true only when the press falls through
	/// to the world: terrain or a building without a window, or a UI object with an unrecognised
	/// name.
	/// </summary>
	public virtual bool ZaznaczanieStart(Vector2 pozycja, bool dotyk)
	{
		RaycastHit hit = WskazanieObiekt(pozycja, maskaUI);
		int wynik;
		if (panel.pauza)
		{
			if (!(hit.transform))
			{
				wynik = 0;
			}
			else
			{
				MenuOpcja(hit.transform);
				wynik = 0;
			}
		}
		else
		{
			int id;
			if (panel.produkcja)
			{
				// With a window open, a miss closes it. Otherwise a hit in a production window
				// goes to rozwoj.Podstawka, and a hit in the build menu starts placement if gold
				// and wood cover the price.
				if (!(hit.transform))
				{
					if (panel.budowanie)
					{
						BudowanieObiekt(new bool[] {
							false,
							true
						});
					}
					else
					{
						OknoProdukcjaWylaczanie();
					}
				}
				else if (!panel.budowanie)
				{
					rozwoj.Podstawka(hit.transform.name);
				}
				else
				{
					id = panel.IdJednostka(hit.transform.name);
					Vector3 cena = panel.jednostkiCena[id];
					if (!(panel.surowce[0] >= cena.x))
					{
						panel.Komunikat("Not enough gold");
					}
					else if (!(panel.surowce[1] >= cena.y))
					{
						panel.Komunikat("Not enough wood");
					}
					else
					{
						PrzygotowanieStartBudowa(id);
						BudowaPrzemieszczanie(pozycja);
					}
				}
				wynik = 0;
			}
			else if (panel.budowanie)
			{
				if (hit.transform)
				{
					// Calls the method named after the hit object on this GameObject. In the
					// editor, a press off the UI confirms placement.
					SendMessage(hit.transform.name);
				}
				else if (edytor)
				{
					StartBudowa();
				}
				wynik = 0;
			}
			else
			{
				string nazwa;
				if (panel.miniMapaSkala)
				{
					if (hit.transform)
					{
						// Resets the rotation so the minimap point is applied untilted, then
						// restores the -30° tilt. The map closes either way.
						transform.rotation = Quaternion.identity;
						panel.MiniMapaKamera(WskazanieObiekt(pozycja, maskaUI).point);
						transform.rotation = Quaternion.Euler(-30, 0, 0);
					}
					panel.MiniMapa();
					wynik = 0;
				}
				else if (!(hit.transform))
				{
					// A press on one of your buildings that has a window opens it. Otherwise the
					// mouse starts a drag selection, and a touch returns 1 so the caller issues a
					// move.
					hit = WskazanieObiekt(pozycja, maskaBudynek);
					if (hit.transform && hit.transform.tag != "Wrogie" && OknoProdukcja(hit.transform))
					{
						panel.produkcja = true;
						wynik = 0;
					}
					else
					{
						if (!dotyk)
						{
							StartCoroutine(Zaznaczanie());
						}
						wynik = 1;
					}
				}
				else
				{
					nazwa = hit.transform.name;
					if (nazwa.Contains("Czar"))
					{
						// The last character is the spell index. Casting needs the cooldown text
						// hidden and the icon fully opaque, i.e. affordable.
						id = int.Parse(nazwa.Substring(nazwa.Length - 1));
						if (!bohaterCzasCzar[id].enabled)
						{
							if (oknoBohaterCzar[id].color.a == 1)
							{
								bohater.SendMessage("Czar", id);
							}
						}
					}
					else if (nazwa == "Mapa")
					{
						panel.MiniMapa();
					}
					else if (nazwa == "Bohater")
					{
						// Centres the view 3.75 units below the hero.
						transform.position = new Vector3(bohater.position.x, bohater.position.y - 3.75f, -6);
					}
					else if (nazwa == "Budowa")
					{
						BudowanieObiekt(new bool[] {
							true,
							false
						});
					}
					else
					{
						return true;
					}
					wynik = 0;
				}
			}
		}
		return (wynik != 0);
	}

	/// <summary>
	/// stan[0] opens or closes the build window and the production and building flags together;
	/// stan[1] shows or hides the main panels.
	/// </summary>
	public virtual void BudowanieObiekt(bool[] stan)
	{
		panel.produkcja = stan[0];
		panel.budowanie = stan[0];
		budowaObiekt.gameObject.SetActive(stan[0]);
		GlownaObiektKrycie(stan[1]);
	}

	/// <summary>
	/// Closes the build menu but leaves budowanie set, so placement continues. The footprint is
	/// Budynek.rozmiar doubled, and a Ratusz widens it by one at each end: (-1,1) gives 5x5 = 25
	/// markers, or 7x7 = 49 with Ratusz.
	/// </summary>
	public virtual void PrzygotowanieStartBudowa(int id)
	{
		panel.produkcja = false;
		budowaObiekt.gameObject.SetActive(false);
		budowaPolaObiekt.SetActive(true);
		modelBudynek = panel.ModelBudynek(id, "Wlasne");
		budynekRozmiar = ((Budynek)panel.jednostki[id].GetComponent(typeof(Budynek))).rozmiar;
		budynekRozmiar *= 2;
		if ((Ratusz)panel.jednostki[id].GetComponent(typeof(Ratusz)))
		{
			budynekRozmiar += new Vector2(-1, 1);
		}
		Transform obiekt = budynekWymagania.GetChild(0);
		obiekt.gameObject.SetActive(true);
		for (float szerokosc = budynekRozmiar.x; szerokosc <= budynekRozmiar.y; szerokosc += 1)
		{
			for (float wysokosc = budynekRozmiar.x; wysokosc <= budynekRozmiar.y; wysokosc += 1)
			{
				Transform wymaganie = Instantiate(obiekt.gameObject).transform;
				wymaganie.SetParent(budynekWymagania);
				wymaganie.localPosition = new Vector2(szerokosc - 0.5f, wysokosc);
			}
		}
		obiekt.gameObject.SetActive(false);
		idBudynek = id;
	}

	public virtual void StartBudowa()
	{
		Image[] znaczniki = budynekWymagania.GetComponentsInChildren<Image>();
		for (int k = 0; k < znaczniki.Length; k++)
		{
			// A marker with full red marks a blocked cell and cancels the build.
			if (znaczniki[k].color.r == 1)
			{
				panel.Komunikat("Can't build here");
				return;
			}
		}
		panel.Surowce(0, (int)-panel.jednostkiCena[idBudynek].x);
		panel.Surowce(1, (int)-panel.jednostkiCena[idBudynek].y);
		// Hands the model to the mission's Budowa coroutine and nulls it, so StopBudowa does not
		// destroy it.
		panel.misja.StartCoroutine("Budowa", modelBudynek);
		modelBudynek = null;
		StopBudowa();
	}

	public virtual void StopBudowa()
	{
		panel.budowanie = false;
		budowaPolaObiekt.SetActive(false);
		if (modelBudynek)
		{
			Destroy(modelBudynek.gameObject);
		}
		// Keeps the template at index 0. Destroy is deferred, so childCount stays stable during
		// the loop.
		for (int i = 1; i < budynekWymagania.childCount; i++)
		{
			Destroy(budynekWymagania.GetChild(i).gameObject);
		}
		GlownaObiektKrycie(true);
	}

	public virtual void GlownaObiektKrycie(bool widocznosc)
	{
		// Child 0 always changes. Child 1 changes only if the mission allows buildings, child 2
		// only while the hero exists, and child 3 only when the minimap is not zoomed.
		for (int i = 0; i < 4; i++)
		{
			if (i < 1 || (i == 1 && panel.misja.ograniczenieBudynek != 0 || (i == 2 && bohater || i == 3 && !panel.miniMapaSkala)))
			{
				glownaObiekt.GetChild(i).gameObject.SetActive(widocznosc);
			}
		}
	}

	public virtual bool OknoProdukcja(Transform obiekt)
	{
		Dane dane = (Dane)obiekt.GetComponent(typeof(Dane));
		float zdrowie = dane.zdrowie / dane.maksymalneZdrowie;
		produkcja = (Produkcja)obiekt.GetComponent(typeof(Produkcja));
		((Rozwoj)GetComponent(typeof(Rozwoj))).aktualny = obiekt;
		// Returns false for an undamaged building with no Produkcja, a blocked Produkcja, or a
		// building not tagged "Wlasne". A damaged building without Produkcja still opens for
		// repair. rozwoj.aktualny is set even when this returns false.
		if (zdrowie == 1 && !produkcja || (produkcja && produkcja.blokada || obiekt.tag != "Wlasne"))
		{
			return false;
		}
		GameObject pole = produkcjaObiekt.GetChild(0).gameObject;
		Transform panelNaprawa = produkcjaObiekt.GetChild(1).GetChild(1);
		idBudynek = this.panel.IdJednostka(obiekt.name);
		if (idBudynek >= this.panel.jednostkiCena.Length)
		{
			return false;
		}
		// Repair costs three times the price scaled by missing health. Price 100 at 60% health
		// gives 300 * 0.4 = 120.
		Vector3 cenaNaprawa = this.panel.jednostkiCena[idBudynek] * 3;
		panelNaprawa.GetChild(0).GetComponentInChildren<Text>().text = string.Empty + Mathf.Round(cenaNaprawa.x * (1 - zdrowie));
		panelNaprawa.GetChild(1).GetComponentInChildren<Text>().text = string.Empty + Mathf.Round(cenaNaprawa.y * (1 - zdrowie));
		int ilosc = produkcja ? produkcja.produkt.Length : 0;
		pole.SetActive(true);
		// Eight slots use the build menu's grid, leaving the ninth cell empty. A slot stays empty
		// past the product list, for an empty name, or for a name missing from dostepnosc.
		for (int i = 0; i < 8; i++)
		{
			Transform polePanel = TworzeniePolCanvas(pole, produkcjaObiekt);
			polePanel.localPosition = new Vector2((i % 3 - 1) * 4.72f, ((1 - i / 3) * 2.46f));
			if (i >= ilosc || produkcja.produkt[i] == string.Empty || !Dostepnosc(produkcja.produkt[i]))
			{
				PustePole(polePanel);
				continue;
			}
			string nazwa = produkcja.produkt[i];
			// Listed names go through rozwoj.PodstawkaPoczatek, and a false result leaves the slot
			// as it is.
			if (HasReceiver(nazwa) && !rozwoj.PodstawkaPoczatek(nazwa, polePanel, i))
			{
				continue;
			}
			// "Zloto" gets the race suffix, so Nieumarli shows "Zloto1".
			if (nazwa == "Zloto")
			{
				nazwa += idRasa;
			}
			int idRozwoj = rozwoj.IdRozwoj(nazwa);
			polePanel.GetChild(0).GetComponent<Image>().sprite = rozwoj.ikony[idRozwoj];
			polePanel.name = nazwa;
			if (produkcja.ilosc[i] > 0)
			{
				((Text)polePanel.GetChild(2).GetComponent(typeof(Text))).text = string.Empty + produkcja.ilosc[i];
			}
			int idJednostka = panel.IdJednostka(nazwa);
			Vector3 cena;
			// Names inside the unit table use its price; anything else uses the research price.
			if (idJednostka < panel.jednostki.Length)
			{
				cena = panel.jednostkiCena[idJednostka];
			}
			else
			{
				cena = rozwoj.ceny[idRozwoj];
			}
			polePanel = polePanel.GetChild(1);
			polePanel.GetChild(0).GetComponentInChildren<Text>().text = cena.x.ToString();
			polePanel.GetChild(1).GetComponentInChildren<Text>().text = cena.y.ToString();
			polePanel.GetChild(2).GetComponentInChildren<Text>().text = cena.z.ToString();
		}
		pole.SetActive(false);
		GlownaObiektKrycie(false);
		produkcjaObiekt.gameObject.SetActive(true);
		if (produkcja)
		{
			produkcja.aktywny = true;
		}
		return true;
	}

	public virtual void PustePole(Transform obiekt)
	{
		// Strips the collider and content so the slot only fills space.
		Destroy(obiekt.GetComponent<BoxCollider>());
		Destroy(obiekt.GetChild(0).gameObject);
		Destroy(obiekt.GetChild(1).gameObject);
	}

	public virtual bool HasReceiver(string nazwa)
	{
		string[] lista = new string[] {
			"Ozywianie",
			"Zloto",
			"Atak1",
			"Atak2",
			"Atak3",
			"Obrona1",
			"Obrona2",
			"Obrona3",
			"WiezaStrzala",
			"Kanonier",
			"Rycerz",
			"Helikopter",
			"WiezaDuchow",
			"Nekromanta",
			"Plugastwo",
			"Zmij"
		};
		for (int i = 0; i < lista.Length; i++)
		{
			if (nazwa == lista[i])
			{
				return true;
			}
		}
		return false;
	}

	public virtual bool Dostepnosc(string nazwa)
	{
		for (int i = 0; i < dostepnosc.Length; i++)
		{
			if (dostepnosc[i] == nazwa)
			{
				return true;
			}
		}
		return false;
	}

	public virtual void OknoProdukcjaWylaczanie()
	{
		GlownaObiektKrycie(true);
		// Removes only the generated slots, keeping the template and the repair panel.
		for (int i = 2; i < produkcjaObiekt.childCount; i++)
		{
			Destroy(produkcjaObiekt.GetChild(i).gameObject);
		}
		produkcjaObiekt.gameObject.SetActive(false);
		if (produkcja)
		{
			produkcja.aktywny = false;
		}
		panel.produkcja = false;
	}
}

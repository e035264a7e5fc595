/*
 * A grid map editor. Rounded mouse positions carry a brush of preview copies of the selected
 * prefab, held under rodzic. Left click clones each preview into the current layer's list
 * (terrain, decorations or units, chosen by rodzajObiekt) wherever Walidacja allows, and right
 * click removes a placed object under the brush. The static lists are filled by the static Wczyt,
 * which rebuilds a map from the text file and sets Siatka.siatkaPola; Zapis writes them back in
 * the same format. Skrot maps keys to layer, item, brush size, rotation and tag changes, and each
 * rebuilds the brush through WybranyObiekt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

[System.Serializable]
public class EdytorMap : MonoBehaviour
{
	public Vector2 rozmiarMapy;
	public string nazwaMapy;
	public GameObject[] teren;
	public GameObject[] zdobienia;
	public GameObject[] jednostki;
	public int obrot;
	public Text etykietaTekst;

	private int rodzajObiekt = 0;
	public int rozmiarPola = 0;
	public int wybranyObiekt = 0;
	private bool drzewo;
	//wybranie myszy
	private Vector2 pozycja;
	private Transform rodzic;
	private string etykieta;

	[System.NonSerialized]
	public static List<Transform> mapa = new List<Transform>();
	[System.NonSerialized]
	public static List<Transform> obiekty = new List<Transform>();
	[System.NonSerialized]
	public static List<Transform> jednostkiGotowe = new List<Transform>();
	/// <summary>
	/// woda repeats water objects from the other lists, so Walidacja can refuse placement on a
	/// water cell in any layer.
	/// </summary>
	[System.NonSerialized]
	public static List<Transform> woda = new List<Transform>();

	public virtual void Start()
	{
		WczytDane();

		float granica = rozmiarMapy.x;
		// Each scene marker is copied twice: once at its own position and once moved to x = map
		// width or y = map height, marking the far borders.
		Vector3 pozycjaKostka = Instantiate(GameObject.Find("Cube")).transform.position;

		pozycjaKostka.x = granica;

		Instantiate(GameObject.Find("Cube")).transform.position = pozycjaKostka;

		granica = rozmiarMapy.y;
		pozycjaKostka = Instantiate(GameObject.Find("Cube (1)")).transform.position;

		pozycjaKostka.y = granica;

		Instantiate(GameObject.Find("Cube (1)")).transform.position = pozycjaKostka;

		// rodzic must exist before WybranyObiekt parents previews to it.
		rodzic = new GameObject().transform;

		etykieta = "Wlasne";

		WybranyObiekt(0, 0, true);
	}

	public virtual void Update()
	{
		// The mouse point is snapped to whole units, and the brush itself is never rotated (each
		// piece carries the angle obrot, set in WybranyObiekt), so every placed object sits on the
		// integer grid at the chosen angle. Walidacja and Usuwanie rely on this when they compare
		// positions exactly.
		pozycja = Camera.main.ScreenToWorldPoint(Input.mousePosition - new Vector3(0, 0, 10));

		pozycja = new Vector2(Mathf.Round(pozycja.x), Mathf.Round(pozycja.y));

		rodzic.position = pozycja;

		if (Input.GetMouseButton(0))
		{
			for (int i = 0; i < rodzic.childCount; ++i)
			{
				Transform temp = rodzic.GetChild(i);

				if (Walidacja(temp.position))
				{
					Transform wyb = Instantiate(temp.gameObject).transform;

					wyb.position = temp.position;
					wyb.rotation = temp.rotation;

					// Only units receive the current tag, which Zapis writes as their side.
					if (rodzajObiekt == 2)
						wyb.tag = etykieta;

					ZwrocGotowa().Add(wyb);

					if (wyb.name.Contains("Woda"))
						woda.Add(wyb);

					// The clone is renamed to the bare prefab name because Zapis writes it and
					// Wczyt loads it as a Resources path.
					wyb.name = ZwrocWybieralna()[wybranyObiekt].name;
				}
			}
		}

		if (Input.GetMouseButton(1))
			Usuwanie();

		transform.position += (Vector3)(new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")));

		// Zooming in stops at orthographicSize 1, but zooming out is always allowed; each scroll
		// step changes the size by half its delta.
		if (Camera.main.orthographicSize > 1 || Input.mouseScrollDelta.y < 0)
			Camera.main.orthographicSize -= Input.mouseScrollDelta.y / 2;

		Skrot();
	}

	public virtual void WczytDane()
	{
		// With no file, the editor starts empty with the inspector's rozmiarMapy.
		if (!File.Exists(nazwaMapy + ".txt"))
			return;

		StreamReader reader = File.OpenText(nazwaMapy + ".txt");

		Vector3 rozmiar = Wczyt(reader.ReadToEnd(), true);

		rozmiarMapy = new Vector2(rozmiar.x, rozmiar.y);

		reader.Close();
	}

	public static Vector3 Wczyt(string tekst, bool edytor)
	{
		string[] tempTekst = tekst.Split("\n" [0]);
		string[] temp = tempTekst[0].Split(";" [0]);

		Vector3 dlMapa = new Vector3(int.Parse(temp[0]), int.Parse(temp[1]), 0);
		// The grid is one larger per axis because tile coordinates run from 0 to the size
		// inclusive, matching Walidacja.
		Transform[,] tempSiatkaPola = new Transform[(int)(dlMapa.x + 1), (int)(dlMapa.y + 1)];

		int licznik = int.Parse(tempTekst[1]) + 2;
		int i = 2;

		for (; i < licznik; ++i)
		{
			temp = tempTekst[i].Split(";" [0]);

			Transform tempTransform = Instantiate((GameObject)Resources.Load("Pola/" + temp[0], typeof(GameObject))).transform;
			Vector2 tempPozycja = new Vector2(int.Parse(temp[1]), int.Parse(temp[2]));

			tempTransform.position = tempPozycja;

			tempSiatkaPola[(int)tempPozycja.x, (int)tempPozycja.y] = tempTransform;

			tempTransform.name = temp[0];

			if (edytor)
				mapa.Add(tempTransform);
		}

		// This is set even when edytor is false, so loading a map for play also fills the tile
		// grid.
		Siatka.siatkaPola = tempSiatkaPola;

		licznik = int.Parse(tempTekst[i]) + 2;

		for (++i; i < licznik + 1; ++i)
		{
			temp = tempTekst[i].Split(";" [0]);

			Transform tempTransform = Instantiate((GameObject)Resources.Load("Otoczenie/" + temp[0], typeof(GameObject))).transform;

			int tempObrot = int.Parse(temp[3]);

			Vector3 tempKat = tempTransform.eulerAngles;
			tempKat.z = tempObrot;
			tempTransform.eulerAngles = tempKat;
			tempTransform.position = new Vector2(int.Parse(temp[1]), int.Parse(temp[2]));
			tempTransform.name = temp[0];

			if (edytor)
			{
				obiekty.Add(tempTransform);

				if (tempTransform.name.Contains("Woda"))
					woda.Add(tempTransform);
			}
		}

		// z carries the index of the unit-count line, 6 in the example above.
		dlMapa.z = licznik + 1;

		if (edytor)
		{
			licznik = int.Parse(tempTekst[i]) + 3;

			for (++i; i < licznik; ++i)
			{
				temp = tempTekst[i].Split(";" [0]);

				Transform tempTransform = Instantiate((GameObject)Resources.Load("Jednostki/" + temp[0], typeof(GameObject))).transform;

				int tempObrot = int.Parse(temp[4]);

				Vector3 tempKat = tempTransform.eulerAngles;
				tempKat.z = tempObrot;
				tempTransform.eulerAngles = tempKat;
				tempTransform.position = new Vector2(int.Parse(temp[2]), int.Parse(temp[3]));
				tempTransform.name = temp[0];
				tempTransform.tag = temp[1];

				jednostkiGotowe.Add(tempTransform);
			}
		}

		Resources.UnloadUnusedAssets();

		return dlMapa;
	}

	public virtual void Zapis()
	{
		string zapis = null;

		zapis = (rozmiarMapy.x) + ";" + (rozmiarMapy.y) + "\n";
		zapis += (mapa.Count) + "\n";

		foreach (Transform wyb in mapa)
		{
			Vector3 pozycj = wyb.position;

			zapis += (wyb.name) + ";" + (pozycj.x) + ";" + (pozycj.y) + "\n";
		}

		zapis += (obiekty.Count + mapa.Count) + "\n";

		foreach (Transform wyb in obiekty)
		{
			Vector3 pozycj = wyb.position;

			// Positions and angles are rounded so Wczyt can read them with int.Parse.
			zapis += (wyb.name) + ";" +
			(Mathf.Round(pozycj.x)) + ";" + (Mathf.Round(pozycj.y)) + ";" +
			(Mathf.Round(wyb.eulerAngles.z)) + "\n";
		}

		zapis += (obiekty.Count + mapa.Count + jednostkiGotowe.Count + 1) + "\n";

		foreach (Transform wyb in jednostkiGotowe)
		{
			Vector3 pozycj = wyb.position;

			zapis += (wyb.name) + ";" + (wyb.tag) + ";" +
			(Mathf.Round(pozycj.x)) + ";" + (Mathf.Round(pozycj.y)) + ";" +
			(Mathf.Round(wyb.eulerAngles.z)) + "\n";
		}

		// Drops the final newline so Wczyt's Split yields no empty trailing line.
		zapis = zapis.Substring(0, zapis.Length - 1);

		if (File.Exists(nazwaMapy + ".txt"))
		{
			File.Delete(nazwaMapy + ".txt");
		}

		StreamWriter plikWyb = File.CreateText(nazwaMapy + ".txt");

		plikWyb.Write(zapis);
		plikWyb.Close();

		Debug.Log(System.DateTime.Now + ": Zapisano!");
	}

	public virtual void WybranyObiekt(int id, int id2, bool zeruj)
	{
		// id and id2 are deltas added to the current item index and the brush radius.
		wybranyObiekt += id;
		rozmiarPola += id2;

		if (zeruj)
			obrot = 0;

		int ilosc = 0;

		// Destroy is deferred to frame end, so the children and their indices stay valid during
		// this loop.
		for (; ilosc < rodzic.childCount; ++ilosc)
			Destroy(rodzic.GetChild(ilosc).gameObject);

		GameObject temp = ZwrocWybieralna() [wybranyObiekt];

		int odstep = 1;
		drzewo = false;

		if (rodzajObiekt == 1 && temp.name.Contains("Drze"))
		{
			drzewo = false;
			odstep = 1;
		}

		int zmiana = 0;

		if (rozmiarPola % 2 == 1)
			zmiana = 1;

		int dlugosc = 0;

		// Previews form a diamond: dlugosc, the half-height, grows by one per column left of
		// centre and then shrinks. Radius 1 gives columns of 1, 3 and 1 cells, and radius 2 gives
		// 1, 3, 5, 3 and 1.
		for (ilosc = -rozmiarPola; ilosc <= rozmiarPola + zmiana; ++ilosc)
		{
			for (int i = -dlugosc; i <= dlugosc; ++i)
			{
				Transform wyb = Instantiate(temp).transform;

				wyb.position = pozycja + new Vector2(ilosc * odstep, i * odstep);
				Vector3 kat = wyb.eulerAngles;
				kat.z = obrot;
				wyb.eulerAngles = kat;
				// Parenting keeps world position, and rodzic already sits at pozycja, so each
				// preview keeps its offset as Update moves rodzic.
				wyb.parent = rodzic;
			}

			if (ilosc < 0)
				++dlugosc;
			else
				--dlugosc;
		}
	}

	public virtual void Obrot(int wartosc)
	{
		// The angle accumulates without wrapping; four +90 steps give 360.
		obrot += wartosc;
	}

	public virtual void Usuwanie()
	{
		// Only the current layer's list is searched.
		List<Transform> temp = ZwrocGotowa();

		for (int i = 0; i < rodzic.childCount; ++i)
		{
			Vector3 toUsun = rodzic.GetChild(i).position;

			foreach (Transform wyb in temp)
			{
				// The exact match relies on grid snapping. The return removes one object per call
				// and leaves the foreach before the modified list is enumerated again.
				if (toUsun == wyb.position)
				{
					temp.Remove(wyb);

					if (wyb.name.Contains("Woda"))
					{
						woda.Remove(wyb);
					}

					Destroy(wyb.gameObject);

					return;
				}
			}
		}
	}

	public virtual bool Walidacja(Vector2 pozycja)
	{
		// Bounds are inclusive, so a size of 10 accepts 0 to 10, which is 11 cells per axis.
		if (pozycja.x < 0 || pozycja.x > rozmiarMapy.x || pozycja.y < 0 || pozycja.y > rozmiarMapy.y)
		{
			return false;
		}

		foreach (Transform wyb in ZwrocGotowa())
		{
			// Without drzewo, only an exact match in the current layer blocks; with it, any object
			// within 3 units blocks.
			if (!drzewo && pozycja == (Vector2)wyb.position || drzewo && Vector2.Distance(pozycja, wyb.position) < 3)
				return false;
		}

		foreach (Transform wyb in woda)
		{
			if (wyb.position == (Vector3)pozycja)
				return false;
		}

		return true;
	}

	public virtual List<Transform> ZwrocGotowa()
	{
		if (rodzajObiekt == 0)
		{
			return mapa;
		}
		else if (rodzajObiekt == 1)
		{
			return obiekty;
		}
		else
		{
			return jednostkiGotowe;
		}

	}

	public virtual GameObject[] ZwrocWybieralna()
	{
		if (rodzajObiekt == 0)
			return teren;
		else if (rodzajObiekt == 1)
			return zdobienia;
		else
			return jednostki;

	}

	public virtual void ZmianaEtykieta()
	{
		string[] tabela = {"Wlasne", "Wrogie", "Sojusznicze"};

		int id = 0;

		for (; id < tabela.Length; ++id)
		{
			if (etykieta == tabela[id])
				break;
		}

		 // Cycles Wlasne, Wrogie, Sojusznicze and back to Wlasne. An unknown tag leaves id at 3,
		 // and Repeat(4, 3) picks Wrogie.
		 id = (int)(Mathf.Repeat(id + 1, tabela.Length));
		etykieta = tabela[id];
		etykietaTekst.text = etykieta;
	}

	public virtual void Skrot()
	{
		if (Input.GetKeyDown(KeyCode.F))
			Zapis();

		if (Input.GetKeyDown(KeyCode.R))
		{
			// Item and rotation are reset because the old index may not exist in the new layer's
			// array.
			rodzajObiekt = (int)(Mathf.Repeat(rodzajObiekt + 1, 3));
			wybranyObiekt = 0;
			obrot = 0;
			WybranyObiekt(0, 0, true);
		}

		if (Input.GetKeyDown(KeyCode.H))
			ZmianaEtykieta();

		if (Input.GetKeyDown(KeyCode.Alpha3))
			WybranyObiekt(0, 1, false);

		if (Input.GetKeyDown(KeyCode.Alpha2))
			WybranyObiekt(0, -1, false);

		// E and Q only step while the index stays inside the current array.
		if (Input.GetKeyDown(KeyCode.E) && wybranyObiekt < ZwrocWybieralna().Length - 1)
			WybranyObiekt(1, 0, true);

		if (Input.GetKeyDown(KeyCode.Q) && wybranyObiekt > 0)
			WybranyObiekt(-1, 0, true);

		if (Input.GetKeyDown(KeyCode.Keypad0))
		{
			obrot = 0;
			WybranyObiekt(0, 0, false);
		}

		// Keypad keys rebuild the brush with zeruj false so the new angle survives.
		if (Input.GetKeyDown(KeyCode.Keypad4))
		{
			Obrot(-90);
			WybranyObiekt(0, 0, false);
		}

		if (Input.GetKeyDown(KeyCode.Keypad5))
		{
			Obrot(90);
			WybranyObiekt(0, 0, false);
		}

		if (Input.GetKeyDown(KeyCode.Keypad7))
		{
			Obrot(-45);
			WybranyObiekt(0, 0, false);
		}

		if (Input.GetKeyDown(KeyCode.Keypad8))
		{
			Obrot(45);
			WybranyObiekt(0, 0, false);
		}
	}
}

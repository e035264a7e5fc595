/*
 * Prices, checks and starts upgrades, research, unit orders and repairs for the player's selected
 * production building, using the Gracz and Panel components on the same GameObject. Podstawka
 * picks a price and a kind code, takes the resources, then passes the order to the building's
 * Produkcja. PodstawkaPoczatek decides whether an order may start: it sets a shared zwrotna flag,
 * then calls the matching "…Poczatek" method by name through SendMessage, and that method can
 * clear the flag. The methods without that suffix apply the finished effect. Start must run first,
 * since it fills gracz and panel.
 */
using UnityEngine;

public class Rozwoj : MonoBehaviour
{
	public int[] czas;
	/// <summary>
	/// Prices are indexed the same way as ikony, through IdRozwoj; x is gold and y is wood.
	/// </summary>
	public Vector2[] ceny;
	public Sprite[] ikony;
	
	[HideInInspector]
	public Gracz gracz;
	[HideInInspector]
	public Panel panel;
	
	[HideInInspector]
	public Transform aktualny;
	[HideInInspector]
	public int aktualnyRozwoj;
	
	/// <summary>
	/// Holds the result of the current start check: PodstawkaPoczatek sets it to true, and the
	/// "…Poczatek" handler it reaches through SendMessage may set it to false before it is
	/// returned.
	/// </summary>
	private bool zwrotna;
	
	public void Atak1() {AtakUlepszenie();}
	public void Atak1Poczatek()
	{
		if (panel.ulepszenie[0] != 0 || IsProducingGlobal(aktualnyRozwoj, new string[] {"Cmentarz", "Kuznia"})) zwrotna = false;
	}
	public void Atak2() {AtakUlepszenie();}
	public void Atak2Poczatek()
	{
		if (panel.ulepszenie[0] != 1 || IsProducingGlobal(aktualnyRozwoj, new string[] {"Cmentarz", "Kuznia"})) zwrotna = false;
	}
	public void Atak3() {AtakUlepszenie();}
	public void Atak3Poczatek()
	{
		// The third level also needs race 0 to own a Twierdza or race 1 to own SaleUmarlych,
		// besides the level being exactly 2 and no Cmentarz or Kuznia already producing this
		// research.
		if ((gracz.idRasa == 0 && !IsThisName("Twierdza")) || (gracz.idRasa == 1 && !IsThisName("SaleUmarlych")) || panel.ulepszenie[0] != 2 || IsProducingGlobal(aktualnyRozwoj, new string[] {"Cmentarz", "Kuznia"})) zwrotna = false;
	}
	public void AtakUlepszenie()
	{
		// The level is raised once, then every owned unit with an AI component except the hero
		// gets +2 damage.
		panel.ulepszenie[0]++;
		foreach (Transform jednostka in panel.wlasneJednostki)
		{
			if (jednostka.GetComponent<AI>())
			{
				if (jednostka != gracz.bohater)
				{
					jednostka.GetComponent<AI>().obrazenia += 2;
				}
			}
		}
	}
	public void Obrona1() {ObronaUlepszenie();}
	public void Obrona1Poczatek()
	{
		if (panel.ulepszenie[1] != 0 || IsProducingGlobal(aktualnyRozwoj, new string[] {"Cmentarz", "Kuznia"})) zwrotna = false;
	}
	public void Obrona2() {ObronaUlepszenie();}
	public void Obrona2Poczatek()
	{
		if (panel.ulepszenie[1] != 1 || IsProducingGlobal(aktualnyRozwoj, new string[] {"Cmentarz", "Kuznia"})) zwrotna = false;
	}
	public void Obrona3() {ObronaUlepszenie();}
	public void Obrona3Poczatek()
	{
		if ((gracz.idRasa == 0 && !IsThisName("Twierdza")) || (gracz.idRasa == 1 && !IsThisName("SaleUmarlych")) || panel.ulepszenie[1] != 2 || IsProducingGlobal(aktualnyRozwoj, new string[] {"Cmentarz", "Kuznia"})) zwrotna = false;
	}
	public void ObronaUlepszenie()
	{
		panel.ulepszenie[1]++;
		foreach (Transform jednostka in panel.wlasneJednostki)
		{
			if (jednostka.GetComponent<AI>())
			{
				if (jednostka != gracz.bohater)
				{
					jednostka.GetComponent<Dane>().pancerz += 6;
				}
			}
		}
	}
	public void HelikopterPoczatek()
	{
		if (!IsThisName("Twierdza")) zwrotna = false;
	}
	public void RycerzPoczatek()
	{
		if (!IsThisName("Twierdza")) zwrotna = false;
	}
	public void KanonierPoczatek()
	{
		if (!IsThisName("Kuznia")) zwrotna = false;
	}
	public void WiezaStrzalaPoczatek()
	{
		if (!IsThisName("Twierdza")) zwrotna = false;
	}
	public void ZmijPoczatek()
	{
		if (!IsThisName("SaleUmarlych")) zwrotna = false;
	}
	public void PlugastwoPoczatek()
	{
		if (!IsThisName("SaleUmarlych")) zwrotna = false;
	}
	public void NekromantaPoczatek()
	{
		if (!IsThisName("Rzeznia")) zwrotna = false;
	}
	public void WiezaDuchowPoczatek()
	{
		if (!IsThisName("SaleUmarlych")) zwrotna = false;
	}
	public void Naprawa()
	{
		Dane dane = aktualny.GetComponent<Dane>();
		dane.zdrowie = dane.maksymalneZdrowie;
		dane.Zaatakowano(0, false);
		dane.PasekOdswiez();
		gracz.OknoProdukcjaWylaczanie();
	}
	public void Ozywianie()
	{
		Vector2 pozycja = (Vector2)aktualny.position - new Vector2(0, 2);
		gracz.StartCoroutine("TworzenieBohater", pozycja);
		// Restarts the hero's mana at a tenth of its maximum, for example 20 when the maximum is
		// 200.
		gracz.bohaterMana[0] = gracz.bohaterMana[1] * 0.1f;
	}
	public void OzywianiePoczatek()
	{
		if (IsProducingGlobal(aktualnyRozwoj, new string[] {"Ratusz", "Twierdza", "SaleUmarlych", "Nekropolia"}) || gracz.bohater != null) zwrotna = false;
	}
	public void Zloto() {aktualny.GetComponent<Ratusz>().poziom++;}
	public void ZlotoPoczatek()
	{
		// Refuses the start once the Ratusz level is 5 or more.
		if (gracz.produkcja.GetComponent<Ratusz>().poziom >= 5) zwrotna = false;
	}
	
	public void Podstawka(string nazwa)
	{
		int id = panel.IdJednostka(nazwa);
		Vector3 cena;
		// Kind code: 0 for a unit from panel.jednostki, 1 for research priced from ceny, 10 for a
		// repair; a modernization adds 2 to it further down.
		if (id < panel.jednostki.Length)
		{
			cena = panel.jednostkiCena[id];
			id = 0;
		}
		else if (nazwa == "Ozywianie" || IdRozwoj(nazwa) != 2)
		{
			cena = ceny[IdRozwoj(nazwa)];
			id = 1;
		}
		else
		{
			// IdRozwoj also returns 2 for a name with no matching icon, so any such name is
			// treated as a repair. Its cost is the building's base price times 3 times the missing
			// share of health, rounded, with no food cost.
			Dane dane = aktualny.GetComponent<Dane>();
			cena = panel.jednostkiCena[gracz.idBudynek] * 3 * (1f - dane.zdrowie / dane.maksymalneZdrowie);
			cena = new Vector3(Mathf.Round(cena.x), Mathf.Round(cena.y), 0);
			id = 10;
		}
		if (cena.x > panel.surowce[0]) panel.Komunikat("Not enough gold");
		else if (cena.y > panel.surowce[1]) panel.Komunikat("Not enough wood");
		else
		{
			if (Modernizacja(nazwa))
			{
				gracz.produkcja.blokada = true;
				
				gracz.OknoProdukcjaWylaczanie();
				// Puts a construction marker named "PoleBudowa" under the building and scales it
				// by panel.skala and by the building's rozmiar.
				Transform znacznik = Instantiate(panel.poleBudowaRasa[gracz.idRasa].transform.GetChild(0).gameObject, gracz.produkcja.transform.position, Quaternion.Euler(-180, 0, 120)).transform;
				znacznik.parent = gracz.produkcja.transform;
				znacznik.name = "PoleBudowa";
				znacznik.localScale *= panel.skala;
				Vector2 rozmiar = gracz.produkcja.GetComponent<Budynek>().rozmiar;
				znacznik.localScale += znacznik.localScale*(-rozmiar.x + rozmiar.y);
				
				id += 2;
			}
			else if (id == 0)
			{
				// Food is capped at 70. For example, with 68 used, a unit costing 3 and surowce[3]
				// at 80, the check is 71 > 70, so the order is refused.
				if (cena.z + panel.surowce[2] > Mathf.Clamp(panel.surowce[3], 0, 70))
				{
					panel.Komunikat("Not enough food");
					return;
				}
				panel.Zywnosc(2, (int)cena.z);
			}
			panel.Surowce(0, (int)(-cena.x));
			panel.Surowce(1, (int)(-cena.y));
			if (id == 10) Naprawa();
			else
			{
				// Every name containing "Zloto" is queued as plain "Zloto".
				if (nazwa.Contains("Zloto")) nazwa = "Zloto";
				gracz.produkcja.PrzygotowanieRozwoj(nazwa, id);
				// Only research runs its start check right after it is queued.
				if (id == 1) PodstawkaPoczatekInicjalizacja(nazwa);
			}
		}
	}
	public void PodstawkaPoczatekInicjalizacja(string nazwa)
	{
		int id = IdProdukcja(nazwa);
		// IdProdukcja returns the product's index plus 2, or 0 when the name is not in produkt. So
		// id-2 gives back the index, and an unknown name leads to child 0 and index -2.
		PodstawkaPoczatek(nazwa, gracz.produkcjaObiekt.GetChild(id), id-2);
	}
	public bool PodstawkaPoczatek(string nazwa, Transform obiekt, int id)
	{
		zwrotna = true;
		aktualnyRozwoj = id;
		// Names in IsException skip the local queue check and always reach their handler.
		if (!IsException(nazwa) && IsProducing(id)) zwrotna = false;
		else SendMessage(nazwa + "Poczatek");
		// When the start is refused, the slot is cleared through PustePole.
		if (!zwrotna) gracz.PustePole(obiekt);
		return zwrotna;
	}
	
	public bool Modernizacja(string nazwa)
	{
		return (nazwa == "Twierdza" || nazwa == "WiezaStrzala" || nazwa == "SaleUmarlych" || nazwa == "WiezaDuchow");
	}
	public bool IsThisName(string nazwa)
	{
		foreach (Transform jednostka in panel.wlasneJednostki)
		{
			if (nazwa == jednostka.name) return true;
		}
		return false;
	}
	public bool IsProducingGlobal(int i, string[] nazwy)
	{
		foreach (Transform jednostka in panel.wlasneJednostki)
		{
			bool rozpoznanie = false;
			foreach (string nazwa in nazwy)
			{
				if (jednostka.name == nazwa)
				{
					rozpoznanie = true;
					break;
				}
			}
			if (rozpoznanie)
			{
				foreach (int x in jednostka.GetComponent<Produkcja>().id)
				{
					if (x == i) return true;
				}
			}
		}
		return false;
	}
	public bool IsException(string nazwa)
	{
		string[] wyjatki = new string[] {"Kanonier", "Rycerz", "Helikopter",
		"Nekromanta", "Plugastwo", "Zmij"};
		foreach (string x in wyjatki)
		{
			if (nazwa == x) return true;
		}
		return false;
	}
	public bool IsProducing(int i)
	{
		foreach (int x in gracz.produkcja.id)
		{
			if (x == i) return true;
		}
		return false;
	}
	public int IdProdukcja(string nazwa)
	{
		int id = 0;
		foreach (string nazwaProdukt in gracz.produkcja.produkt)
		{
			if (nazwaProdukt == nazwa) return id+2;
			id++;
		}
		return 0;
	}
	public int IdRozwoj(string nazwa)
	{
		int id = 0;
		foreach (Sprite zdjecie in ikony)
		{
			if (zdjecie.name == nazwa) return id;
			id++;
		}
		// Index 2 is also the fallback when no icon matches, which Podstawka treats as the repair
		// case.
		return 2;
	}
	
	void Start()
	{
		gracz = GetComponent<Gracz>();
		panel = GetComponent<Panel>();
	}
}

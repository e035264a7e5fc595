using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SI : MonoBehaviour
{
	[HideInInspector]
	public Panel panel;
	
	public void KomendaRuch(List<Transform> oddzial, Vector2 punkt, Vector2[] formacja) //wysyla rozkaz ruchu do jednostek oddzialu
	{
		int licznik = 0;
		int poczatek = 0; //dlugosc trasy pierwszej jednostki
		Vector2[] trasaGracza = null;
		Vector2 wektorX = Vector2.zero;
		Vector2 wektorY = Vector2.zero;
		foreach (Transform jednostka in oddzial)
		{
			AI ai = jednostka.GetComponent<AI>();
			// The first unit plans the route, and every other unit gets a copy of it, so all of
			// them follow the same path.
			if (poczatek == 0) //pierwsza iteracja, dla pierwszej jednostki
			{
				ai.KomendaRuch(punkt); //trasuje poczatkowa trase
				// With no route found, no unit in the squad gets an order.
				if (ai.trasa == null) return;
				poczatek = ai.trasa.Length; //przekazuje dlugosc trasy
				trasaGracza = new Vector2[poczatek]; //tworzy zmienna przechowujaca 1 trase
				Array.Copy(ai.trasa, trasaGracza, poczatek); //kopiuje pierwsza trase
				Transform kierunek = new GameObject().transform; //tworzy nowy obiekt pomocniczy
				// The squad faces along the last leg of the route, or from the first unit to the
				// target when the route has a single point.
				if (poczatek > 1) kierunek.position = ai.trasa[poczatek - 2]; //wektor = ostatnie miejsce na trasie - przedostatnie
				else
				{
					kierunek.position = jednostka.position;
				}
				panel.Obrot(kierunek, ai.trasa[poczatek-1]);
				// Spacing between formation slots is 1.25 units along each axis.
				wektorX = -kierunek.right * 1.25f;
				wektorY = kierunek.up * 1.25f;
				Destroy(kierunek.gameObject); //kasuje 'kierunek' 
			}
			else
			{
				Vector2[] kopiaTrasy = new Vector2[poczatek];
				Array.Copy(trasaGracza, kopiaTrasy, poczatek); //kopiuje trase pierwszej jednostki
				ai.RozpoczecieRuch(kopiaTrasy); //wysyla rozkaz ruchu
			}
			// Moves each unit's end point to its own slot in the formation; formacja needs at
			// least one entry per unit.
			ai.trasa[poczatek-1] += formacja[licznik].x * wektorX + formacja[licznik].y * wektorY; 
			licznik++;
		}
	}
	public Vector2 SzukanieNajblizszy(Vector2 pozycja, bool wrogie)
	{
		List<Transform> oddzial = ZwracanieLista(wrogie);
		float najDistans = 10000f;
		// (-1,-1) means no target was found, and the caller checks for this value.
		Vector2 najWektor = -Vector2.one;
		foreach (Transform jednostka in oddzial)
		{
			float distans = Vector2.Distance(pozycja, jednostka.position); //liczy aktualny dystans
			if (distans < najDistans) //porownuje z poprzednim (w tym przypadku inicjalizowana najwieksza watrosc)
			{
				najDistans = distans;
				najWektor = jednostka.position;
			}
		}
		return najWektor;
	}
	public bool ZadanieJednostka(AI ai)
	{
		if (!ai.ruch && !ai.wrog) return false; //jednostka stoi i nie ma celu
		else return true;
	}
	public bool ZadanieOddzial(List<Transform> oddzial)
	{
		foreach (Transform jednostka in oddzial) 
		{
			// Destroyed units are skipped, so they never hold up the squad.
			if (!jednostka) continue;
			AI ai = jednostka.GetComponent<AI>();
			if (!ai.ruch && !ai.wrog) return false;
		}
		return true;
	}
	public bool ZajetyOddzial(List<Transform> oddzial)
	{
		foreach (Transform jednostka in oddzial) //pojedynczy obiekt w tablicy oddzialow
		{
			if (!jednostka) continue; //pomija zniszczone jednostki
			AI ai = jednostka.GetComponent<AI>(); //pobiera komponent AI
			if (ai.ruch || ai.wrog) return true; //jezeli jedna z jednostek sie rusza lub ma cel
		}
		return false; //wszystkie jednostki stoja
	}
	public IEnumerator ZarzadzanieOddzial(List<Transform> oddzial)
	{
		bool wrogie = false;
		if (oddzial[0].tag == "Wrogie") wrogie = true;
		while (ZajetyOddzial(oddzial)) yield return new WaitForSeconds(0.5f); //czeka az zatrzymaja sie jednostki w kazdym polu tablicy
		int ilosc = oddzial.Count;
		int proba = 0;
		Vector2 cel = Vector2.zero;
		while (true)
		{
			proba++;
			// Gives up after 1000 rounds so the coroutine cannot run forever.
			if (proba == 1000)
			{
				Debug.Log("Problem!");
				yield break;
			}
			// Looks for a target only on the first of the two passes; the second pass sends the
			// squad again to the same point.
			for (int numer = 0; numer < 2; numer++)
			{
				// Drops destroyed units, stepping i back so the next entry is not skipped.
				for (int i = 0; i < ilosc; i++) if (!oddzial[i])
				{
					oddzial.RemoveAt(i);
					ilosc--;
					i--;
				}
				if (ilosc == 0) yield break;
				Vector2 pozycja = oddzial[0].position; //deklaruje wektor dwuelementowy (x, y) i pobiera pierwszy element z tablicy
				Vector2[] formacja = panel.GetComponent<Gracz>().FormacjaPrzygotowanie(oddzial);
				if (numer == 0) cel = SzukanieNajblizszy(pozycja, wrogie); //wektor dwuelementowy
				if (cel == -Vector2.one) yield break;
				KomendaRuch(oddzial, cel, formacja);
				while (ZadanieOddzial(oddzial)) yield return new WaitForSeconds(0.5f); 
				yield return new WaitForSeconds(1);
			}
		}
	}
	/// <summary>
	/// For enemy squads the targets are our own units plus the allied ones. For our own squads the
	/// targets are the enemy units.
	/// </summary>
	public List<Transform> ZwracanieLista(bool wrogie)
	{
		if(!wrogie) return panel.wrogieJednostki;
		else
		{
			List<Transform> oddzial = new List<Transform>();
			oddzial.AddRange(panel.wlasneJednostki);
			oddzial.AddRange(panel.sojuszniczeJednostki);
			return oddzial;
		}
	}
}

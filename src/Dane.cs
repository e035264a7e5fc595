/*
 * Holds a unit's or building's health and armour. It registers the object with the Panel on the
 * main camera, which gives it a minimap entry and, except for the player's hero, a health bar.
 * Zaatakowano applies damage and refreshes the bar. At zero health it runs the AI or Budynek death
 * routine and destroys the object. A hostile unit that survives while the mission alarm is on runs
 * Alarm, and its przerwa flag stops alarms from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Dane : MonoBehaviour
{
	public float zdrowie;
	public float pancerz;
	public int rasa;

	[HideInInspector]
	public bool budynek;
	[HideInInspector]
	public float maksymalneZdrowie;
	[HideInInspector]
	public float margines;
	[HideInInspector]
	public bool niesmiertelnosc;
	[HideInInspector]
	public Panel panel;
	[HideInInspector]
	public bool wrogie;
	[HideInInspector]
	public Image pasek;
	[HideInInspector]
	public float pasekRozmiar;
	[HideInInspector]
	public bool przerwa;
	[HideInInspector]
	public bool zaglada;

	public virtual void Start()
	{
		if (panel)
			return;

		PoczatekDane((Panel)(GameObject.FindGameObjectWithTag("MainCamera").GetComponent(typeof(Panel))));
	}

	public virtual void PoczatekDane(Panel skrypt)
	{
		panel = skrypt;
		// The health bar fraction is measured against the starting zdrowie captured here.
		maksymalneZdrowie = zdrowie;

		BoxCollider bokscolider = GetComponentInChildren<BoxCollider>();

		margines = (bokscolider.size.x / 2 + bokscolider.center.x) * panel.skala;

		if (tag == "Wrogie")
		{
			wrogie = true;
		}

		if (GetComponent(typeof(Budynek)))
		{
			budynek = true;
		}

		// Mean of collider width and height times skala: a 2 by 4 collider at skala 1 gives 3.
		pasekRozmiar = (bokscolider.size.y + bokscolider.size.x) / 2 * panel.skala;

		panel.NowyObiektMiniMapa(pasekRozmiar, tag, budynek, transform);

		// The hero gets no bar, so pasek stays null and PasekOdswiez returns early for it.
		if (transform == ((Gracz)(panel.GetComponent(typeof(Gracz)))).bohater)
			return;

		pasek = panel.NowyPasek(bokscolider, pasekRozmiar, budynek);

		PasekOdswiez();
	}

	public virtual void PasekOdswiez()
	{
		if (!pasek)
			return;

		float ulamek = zdrowie / maksymalneZdrowie;
		// z maps health 1..0 onto 0.8..0.2, so the colour runs from (0.2, 0.8, 0) at full health
		// to (0.8, 0.2, 0) at zero.
		float z = ulamek * 0.6f + 0.2f;
		float x = ulamek * pasekRozmiar;

		Vector2 rozmiar = pasek.rectTransform.sizeDelta;
		rozmiar.x = x;
		pasek.rectTransform.sizeDelta = rozmiar;

		pasek.color = new Color(1 - z, z, 0, 1);
	}

	public virtual void OnDestroy()
	{
		if (!panel.koniec)
			panel.RejestrJednostka(false, tag, transform);
	}

	public virtual void Zaatakowano(float dmg, bool ignor)
	{
		if (zaglada)
			return;

		// pancerz 100 halves the damage (1 - 100/200), and ignor skips armour entirely.
		if (ignor)
			zdrowie -= dmg;
		else
			zdrowie -= dmg * (1 - pancerz / (pancerz + 100));

		if (budynek)
			((Budynek)(GetComponent(typeof(Budynek)))).AktualizacjaPlomienie(panel, zdrowie / maksymalneZdrowie);

		PasekOdswiez();

		if (!zaglada && zdrowie <= 0)
		{
			// This is set before Destroy, which only takes effect at frame end, so later hits in
			// the same frame return at the top.
			zaglada = true;

			if (!budynek)
				GetComponent<AI>().Smierc();
			else
				((Budynek)(GetComponent(typeof(Budynek)))).Zniszczenie();

			Destroy(gameObject);
		}
		else if (wrogie && panel.misja.alarm && !przerwa)
			StartCoroutine(Alarm());
	}

	public virtual IEnumerator Alarm()
	{
		AI aiWlasne = GetComponent<AI>();

		if (!aiWlasne || !aiWlasne.wrog)
			yield break;

		przerwa = true;

		Collider[] obiekty = Physics.OverlapSphere(transform.position, panel.misja.alarmZasieg, ((Gracz)(panel.GetComponent(typeof(Gracz)))).maskaJednostka);

		foreach (Collider col in obiekty)
		{
			AI ai = col.GetComponent<AI>();

			// Only hostile units without a target of their own are sent to this unit's target.
			if (!ai.wrog && col.GetComponent<Dane>().wrogie)
				ai.KomendaRuch(aiWlasne.wrog.position);
		}

		while (aiWlasne && aiWlasne.wrog)
		{
			yield return new WaitForSeconds(1);
		}

		przerwa = false;
	}
}

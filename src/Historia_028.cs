/*
 * Scripts a timed defence mission. Przygotowanie caches the Misja component and sets which options
 * the player may use, then Rozruch starts the coroutine named H_ plus the story id. H_0 stages the
 * hero and an allied lisz, then runs a countdown, a watch that reports defeat once the lisz is
 * gone, and endless enemy waves side by side. H_1 plays an explosion and reports victory after
 * five seconds. postac holds the hero at index 0 and the lisz at index 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Historia/028")]
[System.Serializable]
public class Historia_028 : MonoBehaviour {
	public GameObject lisz;
	public Material liszMaterial;
	public GameObject particleObiekt, particleObiektWybuch;
	private  Misja m;
	private  List<Transform> postac;
	public Historia_028 () {
		postac = new List<Transform>();
	}
	public virtual  void Przygotowanie () {
		m = (Misja)GetComponent(typeof(Misja));
		((Gracz)m.panel.GetComponent(typeof(Gracz))).dostepnosc = new string[] {"Zloto", "Ghul", "Bies", "Ozywianie", "WozMiesa", "Atak1", "Obrona1", "Atak2", "Obrona2", "Atak3", "Obrona3", "SaleUmarlych", "Plugastwo", "WiezaDuchow", "Zmij"};
	}
	public virtual  void Rozruch () {
		StartCoroutine("H_" + m.historiaId);
	}
	public virtual  void BohaterZywot (Vector2 pozycja) {
		if(!((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater)	{
			StartCoroutine(((Gracz)m.panel.GetComponent(typeof(Gracz))).TworzenieBohater(pozycja));
			// Writing index 0 needs postac to be filled already, as H_0 does.
			postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;
		}else {
			// Refills the slot when the stored hero transform was destroyed.
			if(!postac[0]) postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;
			postac[0].position = pozycja;
		}
	}
	public virtual  IEnumerator H_0 () {
		m.kamera.position = new Vector3(12.5f, 75.5f, -3.7900f);
		m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		m.panel.transform.position = new Vector2(10, 4);
		postac.Add(m.gracz.bohater);
		postac[0].position = new Vector2(13, 80.5f);
		postac.Add(m.JednostkaNiestandardowa(lisz, liszMaterial, m.sojusznicze, new Vector2(10, 80.5f)));
		m.panel.Obrot(postac[0], postac[1].position);
		m.panel.Obrot(postac[1], postac[0].position);
		yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "You just have to protect me for awhile. After everything, they won't be your problem anymore.", postac[1]));
		m.KoniecHistoria();
		StartCoroutine(Wygrana());
		StartCoroutine(Przegrana(postac[1]));
		StartCoroutine(TworzenieOddzial());
	}
	public virtual  IEnumerator H_1 () {
		m.kamera.position = new Vector3(12.5f, 75.5f, -3.7900f);
		m.kamera.rotation = Quaternion.Euler(-40, -26, 40);
		Instantiate(particleObiektWybuch, new Vector2(10, 80.5f), Quaternion.Euler(180, 0, 0));
		yield return new WaitForSeconds(5);
		m.Wygrana();
	}
	public virtual  IEnumerator TworzenieOddzial () {
		// Each entry is the unit count of one row, read with rodzaj[i][q], so none may exceed 3.
		int[] warunek = new int[] {3,3,3};
		int czas = 50;
		int p = 0;
		while (true) {
			if(m.panel.historia)break;
			string[][] rodzaj = new string[][] {new string[] {m.rycerz, m.rycerz, m.rycerz}, new string[] {m.strzelec, m.czarodziejka, m.strzelec}, new string[] {m.kanonier, m.czarodziejka, m.kanonier}};
			Vector2 pozycja = new Vector2(9, 2);
			Transform[] oddzial = new Transform[warunek[0] + warunek[1] + warunek[2]];
			int id = 0;
			for (int i = 0; i < 3; i ++) {
				for(int q = 0; q < warunek[i]; id ++, q ++) {
					// Row i sits i units lower and column q sits q units right: row 1, column 2
					// spawns at (11, 1) and is sent to (11, 80).
					Vector2 kierunek = Vector2.down * i + Vector2.right * q;
					oddzial[id] = m.Nowa(rodzaj[i][q], m.wrogie, pozycja + kierunek);
					oddzial[id].GetComponent<AI>().KomendaRuch(new Vector2(9, 81) + kierunek);
				}
			}
			// Wave delays shrink by one second per wave (49, 48, ...) down to a floor of 20.
			if(czas > 20)czas --;
			yield return new WaitForSeconds(czas);
			p ++;
		}
	}
	public virtual  IEnumerator Przegrana (Transform obiekt) {
		while (obiekt)yield return new WaitForSeconds(1);
		m.Przegrana();
	}
	public virtual  IEnumerator Wygrana () {
		int czas = 25;
		ParticleSystem particle = Instantiate(particleObiekt, new Vector2(10, 80.5f), Quaternion.Euler(180, 0, 0)).GetComponent<ParticleSystem>();
		int ilosc = 3;
		// Runs 25 rounds of 60 seconds; the message counts 25 down to 1 while emission grows 3, 5,
		// ... 51.
		while (czas > 0) {
			m.panel.Komunikat("Time left: " + czas --);
			particle.emissionRate = ilosc;
			ilosc += 2;
			yield return new WaitForSeconds(60);
		}
		Destroy(particle.gameObject);
		m.PoczatekHistoria();
	}
}

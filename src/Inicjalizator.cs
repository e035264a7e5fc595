/*
 * Sets up one play session at Start. It picks the mission, instantiates it with an added SI and
 * starts it. It then starts Gracz and Siatka from the mission's building limit and map size, sizes
 * the ground and sends Przygotowanie. Finally it destroys itself, so the setup is done once.
 */
using UnityEngine;

[System.Serializable]
public class Inicjalizator : MonoBehaviour {
	public GameObject[] misje;
	public GameObject survival;
	public GameObject scenaPrefab;
	public Transform podloze;
	public int mapaId;
	public virtual  void Start () {
		if (MenuGlowne.mapaId >= 0) mapaId = MenuGlowne.mapaId;
		else if(mapaId < 0) mapaId = PlayerPrefs.GetInt("Misja");
		// A non-empty survival hero name picks the survival prefab whatever mapaId holds, though
		// mapaId is still passed to Poczatek.
		GameObject misja = MenuGlowne.survivalBohater != string.Empty ?
							survival
						   : misje[mapaId]
						   ;
		GameObject misjaObiekt = Instantiate(misja);
		Misja m = (Misja)misjaObiekt.GetComponent(typeof(Misja));
		((SI)misjaObiekt.AddComponent(typeof(SI))).panel = (Panel)GetComponent(typeof(Panel));
		m.scenaPrefab = scenaPrefab;
		m.Poczatek((Panel)GetComponent(typeof(Panel)), mapaId);
		((Gracz)GetComponent(typeof(Gracz))).Poczatek(m.ograniczenieBudynek);
		((Siatka)GetComponent(typeof(Siatka))).Poczatek(m.rozmiarMapy + Vector2.one);
		podloze.localScale = (Vector3)m.rozmiarMapy + new Vector3(0, 0, 1);
		podloze.position = m.rozmiarMapy / 2;
		m.SendMessage("Przygotowanie");
		m.iloscMap = misje.Length;
		if(MenuGlowne.survivalBohater == string.Empty)m.PoczatekHistoria();
		Destroy(this);
	}
}

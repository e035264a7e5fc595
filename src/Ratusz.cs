/// <summary>
/// Mines gold for a town hall: after one frame it picks the nearest object tagged "Kopalnia" within
/// 10 units and untags it so other searches skip it. Wydobycie then mines it on a timer until it is
/// empty or gone, notifies misja and searches again. OnDestroy gives the mine its tag back.
/// </summary>
[System.Serializable]
[UnityEngine.AddComponentMenu("Budynek/Ratusz")]
public class Ratusz : UnityEngine.MonoBehaviour {
	public int ilosc = 40;
	[UnityEngine.HideInInspector]
	public int poziom;
	[UnityEngine.HideInInspector]
	public bool wlasne = true;

	UnityEngine.Transform obiekt;
	Panel panel;

	public virtual System.Collections.IEnumerator Start() {
		panel = GetComponent<Dane>().panel;
		yield return new UnityEngine.WaitForEndOfFrame();
		Poszukiwanie();
	}

	public virtual void Poszukiwanie() {
		UnityEngine.GameObject[] inne = UnityEngine.GameObject.FindGameObjectsWithTag("Kopalnia");
		
		UnityEngine.Vector3 pozycja = transform.position;
		float odleglosc = 10;
		float droga;
		Surowiec surowiec = null;
		foreach (UnityEngine.GameObject obiekt in inne) {
			droga = UnityEngine.Vector2.Distance(obiekt.transform.position, pozycja);
			if(droga < odleglosc) {
				surowiec = obiekt.GetComponent<Surowiec>();
				odleglosc = droga;
			}
		}
		if(surowiec) {
			// The interval grows with distance: a mine 8 units away gives one tick every 6
			// seconds.
			StartCoroutine(Wydobycie(surowiec, odleglosc * 0.75f));
			obiekt = surowiec.transform;
			obiekt.tag = "Untagged";
		}
	}

	public virtual void OnDestroy() {
		if(obiekt) obiekt.tag = "Kopalnia";
	}

	public virtual System.Collections.IEnumerator Wydobycie(Surowiec kopalnia, float czas) {
		UnityEngine.Vector3 pozycja = kopalnia.transform.position;
		UnityEngine.Color32 kolor = new UnityEngine.Color32(225, 200, 85, 255);
		int dodatek = ilosc / 2;
		while(kopalnia && kopalnia.surowiec > 0) {
			yield return new UnityEngine.WaitForSeconds(czas);
			// During history playback, ticks pass without mining.
			if(panel.historia) {}
			else {
				if(!kopalnia) break;
				// Example: ilosc 40 and poziom 2 give 40 + 20 × 2 = 80 gold.
				int wartosc = ilosc + dodatek * poziom;
				if(wlasne) {
					panel.Surowce(0, wartosc);
					panel.misja.RozpocznijWydobycieTekst("+" + wartosc + "G", kolor, pozycja);
				}
				// The mine is drained even when wlasne is false, but gold is added only when it is
				// true.
				kopalnia.surowiec -= wartosc;
			}
		}
		if(kopalnia) panel.misja.StartCoroutine("Kopalnia", kopalnia.transform);
		yield return new UnityEngine.WaitForEndOfFrame();
		Poszukiwanie();
	}
}

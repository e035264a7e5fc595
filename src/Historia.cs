using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the story scripts that share one shape. Inicjalizator sends Przygotowanie and Misja sends
/// Rozruch by name, and a mission starts its parts as "H_" + historiaId, so each story overrides what it
/// plays; what it leaves alone does nothing.
/// </summary>
[System.Serializable]
public class Historia : MonoBehaviour
{
	public virtual void Przygotowanie() {}
	public virtual void Rozruch() {}
	public virtual void BohaterZywot(Vector2 pozycja) {}
	public virtual IEnumerator H_0() { yield break; }
	public virtual IEnumerator H_1() { yield break; }
	public virtual IEnumerator H_2() { yield break; }
	public virtual IEnumerator H_3() { yield break; }
	public virtual IEnumerator TworzenieOddzial() { yield break; }
	public virtual IEnumerator TworzenieKrypta() { yield break; }
	public virtual IEnumerator WarunekZwyciestwo() { yield break; }
	public virtual IEnumerator Wygrana() { yield break; }
	public virtual IEnumerator BudowlaSojusznik(string nazwa, Transform budynek, Vector2 pozycja, Vector2 cel) { yield break; }
	public virtual IEnumerator BudowlaSojusznikBohater(Transform budynek, Vector2 pozycja, Vector2 cel) { yield break; }
	public virtual IEnumerator UI() { yield break; }
	public virtual IEnumerator SledzenieKamera(Transform obiekt) { yield break; }
	public virtual void UzupelnienieMana() {}
}

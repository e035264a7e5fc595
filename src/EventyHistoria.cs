using System.Collections;
using UnityEngine;

/// <summary>
/// A story with events beside its squads: a second wave and civilians that walk a route and are
/// checked along it.
/// </summary>
[System.Serializable]
public class EventyHistoria : Historia
{
	public virtual IEnumerator TworzenieOddzial2() { yield break; }
	public virtual IEnumerator TworzenieChlopi() { yield break; }
	public virtual IEnumerator SprawdzanieChlopi(Transform[] oddzial, Vector2[] punkt) { yield break; }
}

/*
 * Sets up a timed survival mission. Przygotowanie makes every resource amount near the int
 * maximum, fixes the unlock list, halves unit and research times, places the base and hero, and
 * starts the enemy waves. Update writes elapsed time into the panel text, so Przygotowanie must
 * run first. Wrogowie checks for a loss once, then spawns squads at three points forever, with
 * squads growing over time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Survival : MonoBehaviour
{
[HideInInspector]
public float czas;
private UnityEngine.UI.Text czasTekst;
public virtual  void  Przygotowanie ()
{
{
Surowiec[] surowce = (Surowiec[])UnityEngine.Object.FindObjectsOfType( typeof( Surowiec)) ;
for (int i = 0; i < surowce.Length; ++i)
{
	Surowiec surowiec = surowce[i];
surowiec.surowiec = 2147483640;
}
}
Misja misja = this.GetComponent<Misja>() ;
( (Gracz)misja.panel.GetComponent( typeof( Gracz)) ).dostepnosc = new string[]{"Zloto", "Piechur", "Strzelec", "Ozywianie", "Czarodziejka", "Atak1", "Obrona1", "Atak2", "Obrona2", "Atak3", "Obrona3", "Kanonier", "Twierdza", "WiezaStrzala", "Rycerz", "Helikopter"};
int[] czasy = misja.panel.jednostkiCzas ;
{
for (int i = 0; i < czasy.Length; ++i)
{
// Integer division rounds down, so 15 becomes 7; the panel's arrays are changed in place.
czasy[i] = czasy[i] / 2 ;
}
}
czasy = ((Rozwoj)misja.panel.GetComponent( typeof( Rozwoj))).czas ;
{
for (int i = 0; i < czasy.Length; ++i)
{
czasy[i] = czasy[i] / 2 ;
}
}
misja.panel.transform.position = new Vector2(9, 5.5f);
( (Gracz)misja.panel.GetComponent( typeof( Gracz)) ).bohater.position = new Vector2(9, 9);
this.czasTekst = misja.panel.komunikat ;
this.StartCoroutine( this.Wrogowie( misja ) ) ;
}
public virtual  void  Update ()
{
this.czas += Time.deltaTime ;
string[] minuty = this.PrzeliczanieNaMinuty( this.czas );
this.czasTekst.text = minuty[1] + ":" + minuty[0] + ":" + minuty[2] ;
}
public virtual  string[]  PrzeliczanieNaMinuty ( float wartosc )
{
int[] czas = new int[3];
// Index 1 holds hours, 0 minutes and 2 seconds; for example, 3725.4 gives 1, 2 and 5, which Update
// shows as 01:02:05.
czas[1] = (int)(wartosc / 3600);
czas[0] = (int)((wartosc - (czas[1] * 3600)) / 60);
czas[2] = (int)(wartosc - (czas[0] * 60) - (czas[1] * 3600));
string[] minuty = new string[3];
{
int i;
for (i = 0; i < 3; ++i)
{
string z;
if ( czas[i] < 10 ) z = "0" ;
else
{
z = string.Empty ;
}
minuty[i] = z + czas[i] ;
}
}
return minuty;
}
public virtual  IEnumerator  Wrogowie ( Misja m )
{
yield return new WaitForSeconds(50);
// The building check runs only once, 50 seconds in.
if ( m.panel.iloscBudynek <= 0 ) {
m.Przegrana () ;
}
m.panel.poziomTrudnosci = 1 ;
string[][] stworzenie = new string[][] {
new string[]{m.ghul, m.plugastwo},
new string[]{m.bies, m.zmij},
new string[]{m.nekromanta, m.wozMiesa}
};
int[] limit = new int[] {1, 0, 0} ;
int petla = 0 ;
Vector2[] pozycja = new Vector2[] {new Vector2(13, 55), new Vector2(51, 56), new Vector2(54, 28)} ;
Vector2[] kierunek = new Vector2[] {Vector2.one, new Vector2(-1, 1), new Vector2(1, -1), Vector2.one, Vector2.one, -Vector2.one} ;
int[] warunek = new int[] {12, 20, 15} ;
int idLimit = 0 ;
while ( true )
{
{
int i;
for (i = 0; i < 3; ++i)
{
List<Transform> oddzial = new List<Transform>();
int q;
for (q = 0; q < 3; ++q)
{
int p;
for (p = 0; p < limit[q]; ++p)
{
int id;
// Tier 1 always uses its first creature. Other tiers switch to the second once petla reaches
// warunek times (p + 1), so the second ghul slot needs petla 24.
if ( (q == 1) || (petla < (warunek[q] * (p + 1))) ) id = 0 ;
else
{
id = 1 ;
}
// Each spawn point has its own pair of axes: p spreads units along one and tier q along the other,
// and the move order toward (31, 40) keeps the same offset.
Vector2 droga = (kierunek[i * 2] * p) + (kierunek[(i * 2) + 1] * q) ;
Transform obiekt = m.Nowa( stworzenie[q][id], m.wrogie, pozycja[i] + droga ) ;
( (AI)obiekt.GetComponent( typeof( AI)) ).KomendaRuch( new Vector2(31, 40) + droga ) ;
oddzial.Add( obiekt ) ;
}
}
( (SI)this.GetComponent( typeof( SI)) ).StartCoroutine( "ZarzadzanieOddzial", new List<Transform>(oddzial) ) ;
// The coroutine was given a copy, so clearing this list does not empty the squad it manages.
oddzial.Clear() ;
yield return new WaitForSeconds(20);
}
}
// Every third pass, starting with the first, one tier's count grows by one up to 4, rotating
// through tiers 0, 1 and 2.
if ( (petla % 3) == 0 ) {
limit[idLimit] = limit[idLimit] + 1 ;
if ( limit[idLimit] > 4 ) limit[idLimit] = 4 ;
idLimit = (int)Mathf.Repeat( idLimit + 1, 3 ) ;
}
petla++;
yield return new WaitForSeconds(5);
}
}
}

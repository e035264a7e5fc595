/*
 * Keeps a blocked-cell map for a rectangular tile grid next to a shared static table of tile
 * transforms. Poczatek fills the map from physics overlap checks, and AktualizacjaSiatka keeps it
 * current. Placement colouring, ground corruption and both route searches read that map. Trasa and
 * DostepnoscDroga walk a copy of it greedily with backtracking, then prune the route with Linecast
 * checks against the owning Gracz's obstacle mask. Poczatek must run first, because it sizes the
 * map and fills the sixteen-entry direction table the searches index into.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Siatka : MonoBehaviour
{
[System.NonSerialized]
public static Transform[,]  siatkaPola;
public GameObject  splugawionaZiemia;
[HideInInspector]
public int idRasa;
/// <summary>
/// True marks a blocked cell; indices are world x and y, since cell (i, q) is probed at Vector3(i,
/// q, ...).
/// </summary>
private bool[,]  siatka;
/// <summary>
/// Diagonal offsets, used by Trasa as its moves 4 to 7.
/// </summary>
private Vector2[]  kat = new Vector2[]{new Vector2(-1, -1), new Vector2(1, -1), new Vector2(-1, 1), new Vector2(1, 1)};
/// <summary>
/// Poczatek replaces this with sixteen entries; the four set here only cover direction group 0.
/// </summary>
private Vector2[]  kurs = new Vector2[]{new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1), new Vector2(1, 0)};
private Vector2 rozmiarSiatka;
public virtual  void  Poczatek ( Vector2 rozmiar )
{
// Each block of four holds the same four directions in a different order. The searches keep only a
// strictly closer neighbour, so this order decides which of several equally close cells wins.
this.kurs = new Vector2[]{Vector2.left, Vector2.right, Vector2.down, Vector2.up, Vector2.right, Vector2.left, Vector2.up, Vector2.down, Vector2.down, Vector2.up, Vector2.left, Vector2.right, Vector2.up, Vector2.down, Vector2.right, Vector2.left} ;
this.rozmiarSiatka = rozmiar ;
this.siatka = (bool[,])Array.CreateInstance( typeof( bool), (int)rozmiar.x, (int)rozmiar.y ) ;
LayerMask maska = ( (Gracz)this.GetComponent( typeof( Gracz)) ).maskaIgnorJednostka ;
{
int i;
for (i = 0; i < rozmiar.x; ++i) {
{
int q;
for (q = 0; q < rozmiar.y; ++q) {
// The box is centred on cell (i, q) and spans z from -4.5 to -0.5; any collider on the Gracz mask
// inside it marks the cell blocked.
if ( Physics.CheckBox( new Vector3(i, q, -2.5f), new Vector3(0.15f, 0.15f, 2), Quaternion.identity, maska ) ) {
this.AktualizacjaSiatka( i, q, true ) ;
}
}
}
}
}
this.idRasa = this.GetComponent<Gracz>().idRasa ;
}
public virtual  void  AktualizacjaSiatka ( int i , int q , bool wynik )
{
if ( !this.OutOfRange( new Vector2(i, q) ) ) this.siatka[i, q] = wynik ;
}
public virtual  Color32  TestPoleKolorSiatka ( int i , int q , Transform obiekt )
{
bool splugawa = false ;
// Race 1 may only place on corrupted ground, except for the object named Nekropolia, which follows
// the normal rule.
if ( (this.idRasa == 1) && !( obiekt.name == "Nekropolia") ) splugawa = true ;
// The result is green when the cell is in range, unblocked and free of colliders and its tile
// fits. The normal rule rejects kind 2 tiles; the restricted rule needs kind 1. Otherwise it is
// red, and both colours use alpha 180.
return ( !this.OutOfRange( new Vector2(i, q) ) && (!this.siatka[i, q] && !this.Kolizja( i, q ) && (!splugawa && (this.RodzajPole( siatkaPola[i, q].name ) != 2) || splugawa && (this.RodzajPole( siatkaPola[i, q].name ) == 1))) ) ? new UnityEngine.Color32(100, 255, 100, 180) : new UnityEngine.Color32(255, 100, 100, 180);
}
public virtual  bool  Kolizja ( int i , int q )
{
// Unlike the probe in Poczatek, this has no mask and a slightly wider box, so any collider counts.
return Physics.CheckBox( new Vector3(i, q, -2.5f), new Vector3(0.2f, 0.2f, 2), Quaternion.identity ) ;
}
public virtual  bool  KolizjaIgnor ( int i , int q )
{
Collider c;
{
// Only colliders on the Gracz unit-and-building mask are considered here.
Collider[]  kolidery = Physics.OverlapBox( new Vector3(i, q, -2.5f), new Vector3(0.2f, 0.2f, 2), Quaternion.identity, this.GetComponent<Gracz>().maskaIgnorJednostkaBudynek );
for (int j = 0; j < kolidery.Length; ++j)
{
	c = kolidery[j];
// Trees and the collider named kopalnia do not block corruption; any other collider does.
if ( ( c.tag != "Drzewo" ) && !( c.name == "kopalnia") ) {
return true;
}
}
}
return false;
}
public virtual  int  RodzajPole ( string nazwa )
{
// The check is substring-based for kind 2 and exact-name for kind 1; every other name is kind 0.
return ( nazwa.Contains( "Kafelki") || nazwa.Contains( "Plytki") || nazwa.Contains( "Kam")) ? 2 : ( (nazwa == "SplugawionaZiemia") ? 1 : 0 );
}
public virtual  void  SplugawZiemie ( Vector2 pozycja )
{
// Only an in-range kind 0 tile with no blocking collider is replaced.
if ( this.OutOfRange( pozycja ) || ( this.RodzajPole( siatkaPola[(int)pozycja.x, (int)pozycja.y].name ) != 0 ) || this.KolizjaIgnor( (int)pozycja.x, (int)pozycja.y ) ) return;
Transform obiekt = UnityEngine.Object.Instantiate<GameObject>( this.splugawionaZiemia ).transform ;
obiekt.position = pozycja ;
UnityEngine.Object.Destroy( siatkaPola[(int)pozycja.x, (int)pozycja.y].gameObject ) ;
siatkaPola[(int)pozycja.x, (int)pozycja.y] = obiekt ;
// The clone takes the prefab's own name, so later RodzajPole calls see that name rather than the
// clone's default name.
obiekt.name = this.splugawionaZiemia.name ;
}
public virtual  Vector2  TrasaCel ( Vector2 id , Vector2 cel )
{
Vector2 kierunek = cel - id ;
// If the start cell itself is blocked, the full offset is returned as is.
if ( this.siatka[(int)id.x, (int)id.y] ) return cel - id;
// Each axis is clamped to one step, giving a unit step from the target back toward the start.
kierunek = new Vector2(Mathf.Clamp( kierunek.x, -1, 1 ), Mathf.Clamp( kierunek.y, -1, 1 ));
int i = 0 ;
if ( this.siatka == null ) {
this.Poczatek( this.rozmiarSiatka ) ;
}
if ( this.OutOfRange( cel ) ) return cel - id;
// The target is stepped back toward the start while it sits on a blocked cell. For example, id
// (0,0) and cel (5,0) with (5,0) and (4,0) blocked take two steps and return (2,0); a free target
// returns Vector2.zero.
while (this.siatka[(int)cel.x, (int)cel.y])
{
cel -= kierunek;
++i;
if ( this.OutOfRange( cel ) ) return cel - id;
}
return kierunek * i;
}
/// <summary>
/// Greedy depth-first walk by Manhattan distance over a copy of the grid; a dead end is dropped
/// and the walk resumes from the cell before it. The route is then shortened with line-of-sight
/// checks. Returns waypoints without the start, or null
/// when none is found.
/// </summary>
public virtual  Vector2[]  Trasa ( Vector2 id , Vector2 cel , int idZestaw )
{
List<Vector2> droga = new List<Vector2>();
// Visited cells are marked in this copy, so the shared map stays untouched.
bool[,] plytkaSiatka = (bool[,])Array.CreateInstance( typeof( bool), (int)this.rozmiarSiatka.x, (int)this.rozmiarSiatka.y ) ;
Vector2 poczatek = id ;
{
Array.Copy( this.siatka, plytkaSiatka, this.siatka.Length ) ;
}
droga.Add( id ) ;
// This matches droga.Count during the walk, one past the current cell.
int aktWstawienie = 1 ;
while ( id != cel )
{
int idNajblizszePole = -1;
Vector2 najblizszePole = Vector2.zero;
int najnizszyKoszt = 100000;
{
int i;
for (i = 0; i < 8; ++i)
{
Vector2 sprawdzane;
// idZestaw picks one of the four orthogonal orders, so it is 0, 4, 8 or 12 once Poczatek has run.
if ( i < 4 ) sprawdzane = id + this.kurs[i + idZestaw];
else
{
sprawdzane = id + this.kat[i - 4];
}
if ( this.OutOfRange( sprawdzane ) ) {
continue;
}
if ( !plytkaSiatka[(int)sprawdzane.x, (int)sprawdzane.y] ) {
Vector2 roznica = cel - sprawdzane ;
float odleglosc = Mathf.Abs( roznica.x ) + Mathf.Abs( roznica.y ) ;
// Only a strictly smaller Manhattan distance replaces the best, so the first of several tied
// neighbours wins.
if ( !( odleglosc >= najnizszyKoszt) ) {
najnizszyKoszt = (int)odleglosc ;
idNajblizszePole = i ;
najblizszePole = sprawdzane ;
}
}
}
}
// Marking the current cell before any backtrack stops the walk from entering it again.
plytkaSiatka[(int)id.x, (int)id.y] = true ;
if ( idNajblizszePole < 0 ) {
// At a dead end, the current cell is popped and the walk resumes from its predecessor; popping the
// start means every reachable cell was tried.
aktWstawienie--;
if ( aktWstawienie == 0 ) {
Debug.Log( "Nic nie znaleziono!" ) ;
return null;
}
droga.RemoveAt( aktWstawienie ) ;
id = droga[aktWstawienie - 1] ;
}
else
{
int wykonania = default(int);
++wykonania;
if ( wykonania > 1000 ) {
Debug.Log( "Jakiś zly warunek" ) ;
return null;
}
id = najblizszePole ;
droga.Add( najblizszePole ) ;
aktWstawienie++;
}
}
LayerMask maskaPrzeszkody = ( (Gracz)this.GetComponent( typeof( Gracz)) ).maskaPrzeszkody ;
// Both ends are duplicated so the pruning pass has them as fixed anchors.
droga.Insert( 0, poczatek ) ;
droga.Add( cel ) ;
int dlugosc = droga.Count - 1 ;
{
int i;
// For each kept point, the farthest later point with a clear Linecast is found and every point
// between them is dropped, with dlugosc shrinking to match.
for (i = 0; i < dlugosc; ++i) {
Vector2 punkt = droga[i] ;
{
int q;
for (q = dlugosc; q > i + 1; --q)
{
if ( !Physics.Linecast( punkt, droga[q], maskaPrzeszkody ) ) {
{
int l;
for (l = q - 1; l > i; --l) {
droga.RemoveAt( l ) ;
dlugosc--;
}
}
break;
}
}
}
}
}
// This drops the leading copy of the start.
droga.RemoveAt( 0 ) ;
return droga.Count > 0 ? droga.ToArray() : null;
}
public virtual  bool  DostepnoscDroga ( Vector2 id , Vector2 cel )
{
// Rounding puts both ends on cell centres so the walk's equality test can end.
id = new Vector2(Mathf.Round( id.x), Mathf.Round( id.y )) ;
cel = new Vector2(Mathf.Round( cel.x), Mathf.Round( cel.y )) ;
{
int i;
// Each of the four direction orders is tried in turn, with orthogonal moves only.
for (i = 0; i < 4; ++i)
{
bool[,] plytkaSiatka = (bool[,])Array.CreateInstance( typeof( bool), (int)this.rozmiarSiatka.x, (int)this.rozmiarSiatka.y ) ;
Vector2 poczatek = id ;
List<Vector2> sciezka = new List<Vector2>();
{
Array.Copy( this.siatka, plytkaSiatka, this.siatka.Length ) ;
}
sciezka.Add( id ) ;
int aktWstawienie = 1 ;
while ( id != cel )
{
int idNajblizszePole = -1;
Vector2 najblizszePole = Vector2.zero;
int najnizszyKoszt = 100000;
{
int q;
for (q = 0; q < 4; ++q)
{
Vector2 sprawdzane = id + this.kurs[q + i * 4];
if ( this.OutOfRange( sprawdzane ) ) {
continue;
}
if ( !plytkaSiatka[(int)sprawdzane.x, (int)sprawdzane.y] ) {
Vector2 roznica = cel - sprawdzane ;
float odleglosc = Mathf.Abs( roznica.x ) + Mathf.Abs( roznica.y ) ;
if ( !( odleglosc >= najnizszyKoszt) ) {
najnizszyKoszt = (int)odleglosc ;
idNajblizszePole = q ;
najblizszePole = sprawdzane ;
}
}
}
}
plytkaSiatka[(int)id.x, (int)id.y] = true ;
if ( idNajblizszePole < 0 ) {
aktWstawienie--;
// An exhausted walk returns false at once instead of trying the next order.
if ( aktWstawienie == 0 ) return false;
sciezka.RemoveAt( aktWstawienie ) ;
id = sciezka[aktWstawienie - 1] ;
}
else
{
id = najblizszePole ;
sciezka.Add( najblizszePole ) ;
aktWstawienie++;
}
}
LayerMask maskaPrzeszkody = ( (Gracz)this.GetComponent( typeof( Gracz)) ).maskaPrzeszkody ;
sciezka.Insert( 0, poczatek ) ;
sciezka.Add( cel ) ;
aktWstawienie = sciezka.Count - 1 ;
{
int q;
for (q = 0; q < aktWstawienie; ++q) {
Vector2 punkt = sciezka[q] ;
{
int l;
for (l = aktWstawienie; l > q + 1; --l)
{
if ( !Physics.Linecast( punkt, sciezka[l], maskaPrzeszkody ) ) {
{
int r;
for (r = l - 1; r > q; --r) {
sciezka.RemoveAt( r ) ;
aktWstawienie--;
}
}
break;
}
}
}
}
}
sciezka.RemoveAt( 0 ) ;
// One point or none left after pruning means the target lay on a single clear segment from the
// start; otherwise the next order is tried.
if ( sciezka.Count <= 1 ) {
return true;
}
// The walk moved id, so it is reset before the next order.
id = poczatek ;
}
}
return false;
}
/// <summary>
/// Coordinates are compared unrounded against 0 and the grid size on each axis.
/// </summary>
public virtual  bool  OutOfRange ( Vector2 id )
{
return id.x < 0 || id.x >= this.rozmiarSiatka.x || id.y < 0 || id.y >= this.rozmiarSiatka.y;
}
}

[System.Serializable]
public class Surowiec : MonoBehaviour
{
/// <summary>
/// Survival sets every instance of this field to 2147483640.
/// </summary>
public int  surowiec;
}

/*
 * Runs a sawmill that works the nearest tree on the obstacle mask within 10 units. Each cycle
 * waits, adds ilosc to the panel's resource 1 when wlasne is set, and takes ilosc from the tree.
 * When the tree is gone or empty, the sawmill searches again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
[AddComponentMenu("Budynek/Tartak")]
public class Tartak : MonoBehaviour
{
public int  ilosc;
[HideInInspector]
public bool wlasne;
private Panel panel;
public Tartak()
{
this.ilosc = 10;
this.wlasne = true;
}
public virtual  void  Start ()
{
this.panel = ( (Dane)this.GetComponent( typeof( Dane)) ).panel ;
this.Poszukiwanie () ;
}
public virtual  void  Poszukiwanie ()
{
Vector3 pozycja = this.transform.position ;
float odl = 10;
Collider[] obiekty = Physics.OverlapSphere( pozycja, 10, ( (Gracz)this.panel.GetComponent( typeof( Gracz)) ).maskaPrzeszkody );
Collider c;
float d;
Surowiec surowiec = null;
for (int i = 0; i < obiekty.Length; ++i)
{
	c = obiekty[i];
if ( c.tag == "Drzewo" ) {
d = Vector2.Distance( (Vector2)c.transform.position, (Vector2)pozycja );
if ( (d < odl) ) {
surowiec = (Surowiec)c.GetComponent( typeof( Surowiec));
odl = d;
}
}
}
if ( surowiec ) {
// The wait grows with distance: a tree 4 units away gives 4 * 0.75 + 2 = 5 seconds. With no tree
// in range, nothing starts and no later search is made.
this.StartCoroutine( this.Wydobycie( surowiec, odl * 0.75f + 2 ) ) ;
}
}
public virtual  IEnumerator  Wydobycie ( Surowiec drzewo , float czas )
{
Vector3 pozycja = this.transform.position ;
UnityEngine.Color32 kolor = new UnityEngine.Color32(62, 120, 52, 255);
while ( drzewo && (drzewo.surowiec > 0) )
{
yield return new WaitForSeconds(czas);
// While panel.historia is set, a cycle only waits, adding and taking nothing.
if ( this.panel.historia ) {
}
else
{
if ( !drzewo )
{
break;
}
if ( this.wlasne ) {
this.panel.Surowce( 1, this.ilosc ) ;
this.panel.misja.RozpocznijWydobycieTekst( "+" + this.ilosc + "W", kolor, (Vector2)pozycja ) ;
}
drzewo.surowiec = drzewo.surowiec - this.ilosc ;
}
}
if ( drzewo ) this.panel.misja.StartCoroutine( "Drzewo", drzewo.transform ) ;
yield return new WaitForEndOfFrame();
this.Poszukiwanie () ;
}
}

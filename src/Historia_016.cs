/*
 * Scripts one mission of a Unity strategy game through the Misja component that Przygotowanie
 * caches, so Przygotowanie must run before the other methods. Rozruch starts the story coroutine
 * H_0 or H_1 by name. H_0 moves the camera and plays timed dialogue, then starts three endless
 * spawn loops and two watchers, one for defeat and one for building near the left edge. The shared
 * czas field times all three loops and shrinks with every left-edge wave.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using Object = UnityEngine.Object;

[System.Serializable]
[AddComponentMenu("Historia/016")]
public class Historia_016 : MonoBehaviour
{
 /// <summary>
 /// Base period in seconds for the spawn loops. It is read again on every wait, so each time
 /// TworzenieOddzial2 lowers it by 5, all three loops speed up.
 /// </summary>
 private int czas= 210;
 private Misja m;
 /// <summary>
 /// Index 0 is the hero and index 1 is the captain that H_1 adds, which relies on the hero already
 /// being at index 0.
 /// </summary>
 private List<Transform> postac= new List<Transform>();
 public virtual void Przygotowanie()
 {
 // Every other method reads m, and the panel's Gracz gets its dostepnosc array replaced with the
 // five listed entries.
 m = (this.GetComponent(typeof(Misja)) as Misja);
 (m.panel.GetComponent(typeof(Gracz)) as Gracz).dostepnosc = new string[]{"Zloto","Ghul" ,"Bies", "Ozywianie", "WozMiesa"};
 }
 public virtual void Rozruch(){
  // The coroutine is chosen by name, so historiaId 0 runs H_0 and 1 runs H_1.
  StartCoroutine("H_"+m.historiaId);
 }

 public virtual void BohaterZywot(Vector2 pozycja)
{
if(!(m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater)
{
StartCoroutine((m.panel.GetComponent(typeof(Gracz)) as Gracz).TworzenieBohater(pozycja));
postac[0] = (m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater;
}
else
{
// Refreshes the cached hero if the stored reference was destroyed, before moving it.
if(!postac[0])
postac[0] = (m.panel.GetComponent(typeof(Gracz)) as Gracz).bohater;
postac[0].position = pozycja;
}
}
 public virtual IEnumerator H_0()
{
 m.kamera.position = new Vector3(87.5f, 7.5f, -3.79f);
 m.kamera.rotation= Quaternion.Euler(-40,-26,40);
 m.panel.transform.position = new Vector2(84.5f, 7.5f);
 postac.Add(m.gracz.bohater);
 postac[0].position = new Vector2(85, 11.5f);
 postac[0].rotation = Quaternion.identity;
 // Each line waits for the duration that m.Tekst returns, so the dialogue advances on its own.
 yield return new WaitForSeconds(m.Tekst(m.arcio, "Here it is. Another expansion...", postac[0]));
 m.kamera.position = new Vector3(111.5f, 11.5f, -3.79f);
 yield return new WaitForSeconds(m.Tekst(m.arcio,"So small... it will be easy to destroy.", postac[0]));
 m.kamera.position = new Vector3(87.5f, 7.5f, -3.79f);
 yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "Wait for a moment. I sense a big army. It's getting closer...", null));
 yield return new WaitForSeconds(m.Tekst(m.arcio, "More humans?", postac[0]));
 yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "No. It's undead army.", null));
 yield return new WaitForSeconds(m.Tekst(m.arcio,"That's good. More reinforces.", postac[0]));
 yield return new WaitForSeconds(m.Tekst(m.zlyDemon, "They won't listen you. You took control only over "+m.zlyWampir+"s' forces. He wasn't the only one commander and as you can see, the rest of them don't like you.", null));
 yield return new WaitForSeconds(m.Tekst(m.arcio, "They don't have to. I want their allegiance not friendship.", postac[0]));
 yield return new WaitForSeconds(m.Tekst(m.zlyDemon,"This is why we need "+m.garam+".", null));
 yield return new WaitForSeconds(m.Tekst(m.arcio,"Okay. I've got a great idea. It seems that this people doesn't know about my intention so I'm gonna play good prince and help them. Thanks to that we will gain necessary time to block gap.", postac[0]));
 yield return new WaitForSeconds(m.Tekst(m.arcio,"That way we will gain some additional days. This period of time should be enough to find " + m.garam + ".", postac[0]));
 yield return new WaitForSeconds(m.Tekst(m.zlyDemon,"You surprising me.", null));
 // Ends the scene and starts play: the spawn loops and both watchers then run side by side.
 m.KoniecHistoria();
 m.panel.Komunikat("Protect your ally");
 StartCoroutine( TworzenieOddzial());
 StartCoroutine( TworzenieOddzial2());
 StartCoroutine( TworzenieOddzial3());
 StartCoroutine( WarunekZwyciestwo ());
 StartCoroutine( Przegrana());
}
 public virtual IEnumerator H_1()
 {
 BohaterZywot(new Vector2(110,11.5f));
 m.kamera.position = new Vector3(112.5f, 9.5f, -3.79f);
 m.kamera.rotation= Quaternion.Euler(-40,-26,40);
 // Hides every own unit except the hero for the scene.
 foreach(Transform jednostka in m.panel.wlasneJednostki)
 {
  if(jednostka != postac[0])
  {
   jednostka.gameObject.SetActive(false);
  }
 }
 postac.Add(m.Nowa(m.kapitan, m.sojusznicze, new Vector2(112,13)));
 m.panel.Obrot(postac[1], postac[0].position);
 m.panel.Obrot(postac[0], postac[1].position);
 yield return new WaitForSeconds(m.Tekst(m.captain, "Thank you my Prince if you wouldn't came here, I and my men would be dead now...", postac[1]));
 yield return new WaitForSeconds(m.Tekst(m.arcio, "It's hard to not agree with you... Listen me soldier, did you hear something about "+m.garam+".",postac[0]));
 yield return new WaitForSeconds(m.Tekst(m.captain, "You mean that demon whom you captured earlier? I know where he is. The south unit captured him.", postac[1]));
 yield return new WaitForSeconds(m.Tekst(m.arcio,"Thanks. You helped me a lot.", postac[0]));
 // Clears the dialogue display before the attack.
 m.Tekst(string.Empty,string.Empty,null);
 var ai= postac[0].GetComponent<AI>();
 ai.AtakUstawienia(postac[1]);
 ai.StartCoroutine("KomendaAtak");
 // Gives the attack command 1.8 seconds before the captain is removed through Usmiercenie.
 yield return new WaitForSeconds(1.8f);
 m.Usmiercenie(postac[1]);
 yield return new WaitForSeconds(m.Tekst(m.arcio,"Goodbye.", postac[0]));
 m.Wygrana();
}
 public virtual IEnumerator Przegrana()
 {
 // Polls once a second. Defeat is reported only after every allied unit is gone, and only if no
 // story scene is running.
 while(m.panel.sojuszniczeJednostki.Count> 0)
 yield return new WaitForSeconds(1);
 if(!m.panel.historia)
 m.Przegrana();
 }
 public virtual IEnumerator WarunekZwyciestwo()
 {
  var maska= (this.m.panel.GetComponent(typeof(Gracz)) as Gracz).maskaBudynek;
  // Physics.Linecast with Vector2 endpoints casts at z = 0. The vertical segments at x = 0 and x =
  // 1, from y 12 to 17, look for a building on the mask, and the first hit starts the story.
  while(!Physics.Linecast(new Vector2(0,12),new Vector2(0,17),  maska) && !Physics.Linecast(new Vector2(1,12),new Vector2(1,17), maska))
   yield return new WaitForSeconds(1);
  m.PoczatekHistoria();
 }
 public virtual IEnumerator TworzenieOddzial()
 {
 // warunek holds the unit count per column and rodzaj the kinds per column, so ilosc is 6.
 int[] warunek = {3,2,1};
 string[][] rodzaj = new string[][]{new string[]{m.piechur,m.rycerz,m.piechur}, new string[]{m.strzelec, m.strzelec},new string[]{m.kanonier}};
 Vector2 pozycja= new Vector2(115,14);
 Vector2 pozycja2= new Vector2(150,14);
 int ilosc= warunek[0]+warunek[1]+warunek[2];
 while(true)
 {
  yield return new WaitForSeconds(czas*0.5f);
  Transform[] oddzial= new Transform[ilosc];
  int id=0;
  for(int i=0;i<3;i++)
  {
   for(int q=0;q<warunek[i];id++,q++)
   {
    // Column i sits i units left and row q sits q units up. For example, the kanonier (i = 2, q =
    // 0) spawns at (113,14), and each unit is sent to (150, 14 + q).
    Vector2 kierunek= Vector2.up*q - Vector2.right*i;
    oddzial[id]= m.Nowa(rodzaj[i][q],m.sojusznicze,pozycja+kierunek);
    oddzial[id].GetComponent<AI>().KomendaRuch(pozycja2+Vector2.up*q);
   }
  }
 StartCoroutine(Sprawdzanie(oddzial.ToList(), ilosc)); 
 }
}
 public virtual IEnumerator Sprawdzanie(List<Transform> oddzial,int ilosc)
 {
 // Every 0.2 seconds, units at x <= 149 are kept. Units that were destroyed or have passed x = 149
 // leave the list, and any still present are destroyed. The loop stops when the count reaches
 // zero.
 while(ilosc > 0)
 {
  yield return new WaitForSeconds(0.2f);
  for(var i=0; i< ilosc; i++)
  {
   var jednostka = oddzial[i];
   if(jednostka)
   if(jednostka.position.x<=149)
   continue;
   if(jednostka)
   Object.Destroy(jednostka.gameObject);
   oddzial.RemoveAt(i);
   ilosc--;
  }
 }
}
 public virtual IEnumerator TworzenieOddzial2()
 {
  int[] warunek = {3,3};
  string[][] rodzaj = new string[][]{new string[]{m.ghul ,m.ghul,m.ghul }, new string[]{m.bies ,m.nekromanta ,m.bies }};
  Vector2 pozycja= new Vector2(2,13);
  int ilosc= warunek[0]+warunek[1];
  // The first wave comes after 52.5 + 210 seconds, and each later wave after the current czas.
  yield return new WaitForSeconds(czas*0.25f);
  while(true)
  {
   yield return new WaitForSeconds(czas);
   m.panel.Komunikat("Build at least one structure in the left corner of the map");
   Transform[] oddzial= new Transform[ilosc];
   int id=0;
   for(int i=0;i<2;i++)
   {
    for(int q=0;q<warunek[i];id++,q++)
    {
     Vector2 kierunek= Vector2.up*q - Vector2.right*i;
     oddzial[id]= m.Nowa(rodzaj[i][q],m.wrogie,pozycja+kierunek);
    }
   }
  (this.GetComponent(typeof(SI)) as SI).StartCoroutine("ZarzadzanieOddzial", oddzial.ToList());
  // The wave period goes 210, 205, 200 and so on, which also shortens the other loops' czas * 0.5
  // waits.
  czas-=5;
  }
   
 }
 public virtual IEnumerator TworzenieOddzial3()
 {
 int[] warunek = {3,2,1};
 string[] rodzaj = new string[]{m.ghul, m.bies, m.wozMiesa};
 Vector2 pozycja= new Vector2(148,14);
 int ilosc= warunek[0]+warunek[1]+warunek[2];
 while(true)
 {
  yield return new WaitForSeconds(czas*0.5f);
  m.panel.Komunikat("Build at least one structure in the left corner of the map");
  Transform[] oddzial= new Transform[ilosc];
  int id=0;
  for(int i=0;i<3;i++)
  {
   for(int q=0;q<warunek[i];id++,q++)
   {
    // Columns go rightward here, with one kind per column: three ghul at x = 148, two bies at 149
    // and one wozMiesa at 150, the allied convoy's target x.
    Vector2 kierunek= Vector2.up*q+Vector2.right*i;
    oddzial[id]= m.Nowa(rodzaj[i],m.wrogie,pozycja+kierunek);
   }
  }
  (this.GetComponent(typeof (SI)) as SI).StartCoroutine("ZarzadzanieOddzial", oddzial.ToList());
  }
 }
}

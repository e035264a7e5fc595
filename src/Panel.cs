/*
 * Runs a battle scene: it spawns units and buildings, keeps per-side unit lists and resource
 * counters, moves health bars and minimap icons, and picks attack targets. Start launches a loop
 * that runs target search for all three sides every 0.1 s. Update walks the tracking lists paski,
 * paskiPozycja, paskiWlasciciel, obiektMiniMapa and statyczny by shared index, so an owner's
 * entries must be added to all five together; NowyPasek and NowyObiektMiniMapa append to them, and
 * Update removes them once the owner is destroyed. Other components reach it through their panel
 * reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Panel : MonoBehaviour {
public float skala;
public Vector3[] jednostkiCena;
public int[] jednostkiCzas;
public GameObject[] jednostki;
public Material[] jednostkiMaterial;
public GameObject[] poleBudowaRasa;
public Transform interfejs;
public Text[] surowceTekst;
public GameObject wybuch;
public GameObject zwloki;
public GameObject pien;
public GameObject[] drzewoModel;
public GameObject plomienie;
public Transform paskiObiekt;
public Transform wydobycieObiekt;
public GameObject ikonaBudowa;
public Text komunikat;
public Transform miniMapa;
/// <summary>
/// Upgrade levels: index 0 raises damage, index 1 raises armour of units spawned afterwards.
/// </summary>
[HideInInspector] public int[] ulepszenie = new int[2];
[HideInInspector] public bool bitwa;
[HideInInspector] public bool blokada;
[HideInInspector] public bool budowanie;
[HideInInspector] public bool dojscieGlobalna = true;
[HideInInspector] public bool historia;
[HideInInspector] public int iloscBudynek;
[HideInInspector] public bool koniec;
[HideInInspector] public Misja misja;
[HideInInspector] public bool miniMapaSkala;
[HideInInspector] public List<Transform> obiektMiniMapa = new List<Transform>();
[HideInInspector] public bool pauza;
[HideInInspector] public List<Transform> paski = new List<Transform>();
[HideInInspector] public List<Vector3> paskiPozycja = new List<Vector3>();
[HideInInspector] public bool paskiWidocznosc = true;
[HideInInspector] public List<Transform> paskiWlasciciel = new List<Transform>();
[HideInInspector] public float poziomTrudnosci;
[HideInInspector] public bool produkcja;
[HideInInspector] public List<bool> statyczny = new List<bool>();
public List<Transform> sojuszniczeJednostki = new List<Transform>();
/// <summary>
/// Indices 0 and 1 are plain resources; 2 is the food in use and 3 the food capacity shown by
/// Zywnosc.
/// </summary>
[HideInInspector] public int[] surowce = new int[4];
public List<Transform> wlasneJednostki = new List<Transform>();
public List<Transform> wrogieJednostki = new List<Transform>();

public void Start() {
zwloki.transform.localScale = new Vector3(skala, skala, skala);
GameObject stonka = GameObject.FindGameObjectWithTag("MegaStonka");
if(stonka)
stonka.GetComponent<MarudnaStonka>().panel = this;
 // Stored difficulty 0, 1 or 2 gives a multiplier of 0.8, 1.0 or 1.2; any value from 3 up gives
 // 0.5.
 StartCoroutine(AkcjeZapetlanie());poziomTrudnosci = PlayerPrefs.GetInt("PoziomTrudnosci");
if (poziomTrudnosci < 3)
poziomTrudnosci = poziomTrudnosci * 0.2f + 0.8f; else
poziomTrudnosci = 0.5f;
foreach(Camera kamera in Camera.allCameras)
kamera.aspect = 16f / 9f;}

public IEnumerator AkcjeZapetlanie() {
 while (true) {
yield return new WaitForSeconds(0.1f);
WyszukiwanieWrogowie();
}
}

public void Update() {
bool akcjaPaskHP = paskiObiekt.gameObject.activeSelf;
// Each index ties one owner to its bar, offset, minimap icon and static flag.
for (int i = 0; i < paski.Count; i++)
if (paskiWlasciciel[i]) {
// Static entries were placed once at creation and are never moved here.
if (!statyczny[i]) {
Vector3 pozycja = paskiWlasciciel[i].position;
if (paski[i] && paskiWidocznosc && akcjaPaskHP)
paski[i].position = pozycja + paskiPozycja[i];
ObiektMiniMapaPozycja(obiektMiniMapa[i], pozycja);
}
} else {
if (paski[i])
Destroy(paski[i].gameObject);
paski.RemoveAt(i);
paskiPozycja.RemoveAt(i);
paskiWlasciciel.RemoveAt(i);
Destroy(obiektMiniMapa[i].gameObject);
obiektMiniMapa.RemoveAt(i);
statyczny.RemoveAt(i);
// Step back so the entry shifted into slot i after removal is not skipped.
i--;
}
}

public void ObiektMiniMapaPozycja (Transform obiekt, Vector2 pozycja) {
// Scales world x,y by map size; with a 64x64 map, a unit at (32,16) lands at (0.9625, 0.48125).
obiekt.localPosition = new Vector2(pozycja.x / misja.rozmiarMapy.x, pozycja.y / misja.rozmiarMapy.y) * 1.925f;}

public void WyszukiwanieWrogowie() {
PoszukiwanieWrogowie(wlasneJednostki, false, true);
PoszukiwanieWrogowie(sojuszniczeJednostki, false, false);
PoszukiwanieWrogowie(wrogieJednostki, true, false);}

/// <summary>
/// Targets whose Dane.wrogie equals the wrogie argument count as friendly and are skipped; with
/// wlasne set, own units that are moving are left alone.
/// </summary>
public void PoszukiwanieWrogowie(List<Transform> sojusznik, bool wrogie, bool wlasne) {
LayerMask maska = GetComponent<Gracz>().maskaPrzeszkody;
float zasiegWrog = 15 * skala;
float[] przesuniecia = {0,.5f,-.5f};
foreach (Transform sojusz in sojusznik) {
AI aiSoju = sojusz.GetComponent<AI>();
if (!aiSoju || wlasne && aiSoju.ruch){
continue;
}
// Units with range above 1 skip the line-of-sight check; melee units must have a clear path.
bool poza = !(aiSoju.zasieg <= 1);
float dist;
Vector3 pozycja = sojusz.position;
float zasieg = zasiegWrog;
bool celJednostka = false;
Transform cel = null;
bool celDostepny = false;
Collider[] hits = Physics.OverlapSphere(pozycja,zasiegWrog,GetComponent<Gracz>().maskaJednostkaBudynek);
foreach(Collider trafi in hits){
Transform potencjal = trafi.transform;
bool aiPotencjal = false;
bool skanowanie = false;
if (potencjal.GetComponent<AI>())
aiPotencjal = true;
if (potencjal.GetComponent<Dane>().niesmiertelnosc || (potencjal.GetComponent<Dane>().wrogie == wrogie || (aiPotencjal && !aiSoju.uniwersalnyAtak && potencjal.GetComponent<AI>().lot))){
continue;
}
// Distance uses only x and y, although the overlap sphere is three-dimensional.
dist = Vector2.Distance(pozycja,potencjal.position);
if (dist >= zasiegWrog)
continue;
if (!poza){
if(dojscieGlobalna){
if (!aiPotencjal || potencjal.GetComponent<AI>().budynek)
potencjal.GetComponent<BoxCollider>().isTrigger = true;
for(int bok = 0; bok < przesuniecia.Length;bok++){
// The path counts as clear only if all three lines, at the centre and half a unit to each side,
// miss the obstacle mask; the first blocked line stops the loop.
skanowanie = !Physics.Linecast(pozycja + przesuniecia[bok] * sojusz.right,potencjal.position + przesuniecia[bok] * sojusz.right,maska);
if(!skanowanie)
break;
}
if (!aiPotencjal || potencjal.GetComponent<AI>().budynek)
potencjal.GetComponent<BoxCollider>().isTrigger = false;
}
// When dojscieGlobalna is off, skanowanie stays false, so every melee candidate counts as blocked.
if(!skanowanie && (!aiPotencjal && celJednostka || celDostepny))
continue;
} else {
if (!aiPotencjal && celJednostka)
continue;
skanowanie = true;
}
// A nearer candidate always replaces the current choice.
if (dist < zasieg){
zasieg = dist;
cel = potencjal;
celJednostka = aiPotencjal;
celDostepny = skanowanie;
continue;
}
// A farther candidate wins only with a clear path and if it is a unit while the choice is not, or
// the choice has no clear path.
if (skanowanie)
if (aiPotencjal && !celJednostka|| !celDostepny) {
zasieg = dist;
cel = potencjal;
celJednostka = aiPotencjal;
celDostepny = skanowanie;
}
}
if (cel)
if (!aiSoju.wrog) {
if (!wlasne && aiSoju.ruch)
aiSoju.StartCoroutine("WznowienieRuch", aiSoju.trasa[aiSoju.trasa.Length - 1]);
aiSoju.AtakUstawienia(cel);
if (!aiSoju.petla)
aiSoju.StartCoroutine("KomendaAtak");
} else
aiSoju.AtakUstawienia(cel); else
aiSoju.wrog = null;
}}

public Vector3 SzukanieNajblizszy(Transform element, List<Transform> wrog) {
Vector3 pozycja = element.position;
float minimum = 100000;
Transform cel = null;
foreach (Transform jednostka in wrog) {
float odl = Vector2.Distance(pozycja,jednostka.position);
if (odl < minimum) {
minimum = odl;
cel = jednostka;
}
}
// Returns the nearest unit's x and y with the distance truncated into z; distances of 100000 or
// more are never chosen.
return new Vector3(cel.position.x, cel.position.y, (int)minimum);}

public Vector2 SprawdzanieObszar(Vector3 pozycja,float rozmiar,bool wrogie) {
LayerMask maska = GetComponent<Gracz>().maskaJednostka;
Collider[] hits = Physics.OverlapSphere(pozycja, rozmiar,maska);
Transform cel;
foreach (Collider trafi in hits) {
cel = trafi.transform;
if (cel.GetComponent<Dane>().wrogie != wrogie)
return new Vector2(cel.position.x,cel.position.y);
}
// (-1,-1) means no unit of the other side was found.
return -Vector2.one;}

public void Atak(Transform wrog,float obrazenia,bool pancerzIgnor) {
// In story mode outside a battle no damage is dealt.
if (!wrog || (historia && !bitwa))
return;
if (wrog.GetComponent<Dane>().niesmiertelnosc)
wrog = null; else
wrog.GetComponent<Dane>().Zaatakowano(obrazenia,pancerzIgnor);
}

public int IdJednostka(string nazwa) {
int id = 0;
foreach (GameObject postac in jednostki) {
if (postac.name == nazwa)
return id;
id++;
}
// An unknown name returns jednostki.Length.
return id;}

public Transform TworzenieJednostka(int id, string etykieta, Vector2 pozycja) {
GameObject model = Instantiate(jednostki[id], pozycja, Quaternion.identity);
model.tag = etykieta;
model.name = jednostki[id].name;
model.transform.localScale = new Vector3(skala, skala, skala);
ZmianaTekstura(etykieta, model, id);
Dane dane = model.GetComponent<Dane>();
AI ai = model.GetComponent<AI>();
if (ai) {
ai.PoczatekAI(this);
// Each damage upgrade level adds 2 and each armour level adds 6, only for units with AI.
ai.obrazenia += ulepszenie[0] * 2;
dane.pancerz += ulepszenie[1] * 6;
}
// Outside a battle enemy health and damage scale by difficulty: 100 health at 1.2 becomes 120.
if (!bitwa)
if (etykieta == "Wrogie") {
dane.zdrowie *= poziomTrudnosci;
if (ai)
ai.obrazenia *= poziomTrudnosci;
}
dane.PoczatekDane(this);
RejestrJednostka(true, etykieta, model.transform);
return model.transform;}

public void ZmianaTekstura(string etykieta, GameObject obiekt, int id) {
Material teksturaNowa;
// Materials come in threes per prefab: enemy, allied, own; prefab 4 as own uses index 14.
if (etykieta == "Wrogie")
teksturaNowa = jednostkiMaterial[id * 3]; else if (etykieta == "Sojusznicze")
teksturaNowa = jednostkiMaterial[id * 3 + 1]; else
teksturaNowa = jednostkiMaterial[id * 3 + 2];
if (!teksturaNowa)
return;
Renderer[] modele = obiekt.GetComponentsInChildren<Renderer>();
foreach (var mod in modele)
if ((mod.name == "Model" || mod.name == "Cube") && mod.material != teksturaNowa)
mod.material = teksturaNowa;}

public void ZmianaStrona(Transform obiekt, string nowaEtykieta) {
// The old tag is read before the tag changes, so the unit leaves its former side's list.
List<Transform> lista = ListaStrona(obiekt.tag);
lista.Remove(obiekt);
lista = ListaStrona(nowaEtykieta);
lista.Add(obiekt);
int id = IdJednostka(obiekt.name);
if (nowaEtykieta == "Wlasne" && obiekt.tag != "Wlasne") {
// Taking over a unit charges its food cost, price z, to the food counter.
Zywnosc(2,(int)jednostkiCena[id].z);
}
int i = 0;
foreach (Transform wlasciciel in paskiWlasciciel) {
if (wlasciciel == obiekt)
break;
i++;
}
// Finds the owner's index in paskiWlasciciel to recolour the matching minimap icon.
obiektMiniMapa[i].GetComponent<Image>().color = KolorMiniMapka(nowaEtykieta);
obiekt.tag = nowaEtykieta;
ZmianaTekstura(nowaEtykieta, obiekt.gameObject, id);}

public List<Transform> ListaStrona(string etykieta) {
// Any tag other than Wlasne or Wrogie maps to the allied list.
return (etykieta == "Wlasne") ? wlasneJednostki : (etykieta == "Wrogie") ? wrogieJednostki : sojuszniczeJednostki;}

public void RejestrJednostka(bool zapis, string etykieta, Transform obiekt) {
List<Transform> jakaLista = ListaStrona(etykieta);
if (zapis)
jakaLista.Add(obiekt); else
jakaLista.Remove(obiekt);}

/// <summary>
/// Builds a placement preview by copying each renderer object of the prefab under an empty parent;
/// only the first copy gets the side material.
/// </summary>
public Transform ModelBudynek(int id, string etykieta) {
Transform model = new GameObject().transform;
bool pierw = false;
foreach (Renderer mod in jednostki[id].GetComponentsInChildren<Renderer>())  {
GameObject kop = Instantiate(mod.gameObject);
kop.name = mod.name;
kop.transform.parent = model;
if (!pierw) {
ZmianaTekstura(etykieta, kop, id);
pierw = true;
}
}
model.localScale = model.localScale * skala;
model.name = jednostki[id].name;
return model;}

public void Surowce(int id,int wartosc) {
surowce[id] += wartosc;
surowceTekst[id].text = surowce[id] + "";}

public void Zywnosc(int id,int wartosc) {
surowce[id] += wartosc;
// Capacity is capped to 0..70: with capacity 90 and food 72 the text reads 72/70 in red.
int maks = Mathf.Clamp(surowce[3],0,70);
surowceTekst[2].color = (surowce[2] > maks) ? Color.red : Color.white;
surowceTekst[2].text = surowce[2] + "/" + maks;}

public void LadowanieScena(int id) {
// Time scale is reset so the new scene does not start frozen.
Time.timeScale = 1;
SceneManager.LoadScene(id);}

public Image NowyPasek(BoxCollider box,float rozmiar,bool nieruchomy) {
Transform pasekObiekt = Instantiate(paskiObiekt.GetChild(0).gameObject).transform;
pasekObiekt.SetParent(paskiObiekt);
pasekObiekt.localScale = Vector2.one;
pasekObiekt.localRotation = Quaternion.identity;
pasekObiekt.gameObject.SetActive(true);
Vector2 rozmiarPasek = pasekObiekt.GetComponent<Image>().rectTransform.sizeDelta;
rozmiarPasek.x = rozmiar;
pasekObiekt.GetComponent<Image>().rectTransform.sizeDelta = rozmiarPasek;
if (box) {
paski.Add(pasekObiekt);
// Offsets the bar from the collider size and centre; a box of height 2 centred at 0 with skala 1
// gives x = -1.
Vector3 pozycja = new Vector3((box.size.y / 2 + box.center.y) * -skala,0,(box.size.z / 2 - box.center.z + 0.5f) * -skala);
// Moving bars keep the offset for Update; static ones are placed now and store zero.
if (!nieruchomy)
paskiPozycja.Add(pozycja); else {
pasekObiekt.position = box.transform.position + pozycja;
paskiPozycja.Add(Vector2.zero);
}
paskiWlasciciel.Add(box.transform);
statyczny.Add(nieruchomy);
}
// Returns the first child's image, the part that shows the value.
return (pasekObiekt.GetChild(0).GetComponent<Image>());}

public Color32 KolorMiniMapka(string etykieta) {
return (etykieta == "Wlasne") ? new Color32(22,22,240,255) : (etykieta == "Wrogie") ? new Color32(240,40,40,255) : new Color32(120,35,240,255);}

public void NowyObiektMiniMapa(float rozmiar,string etykieta,bool nieruchomy,Transform model) {
Transform mini = Instantiate(miniMapa.GetChild(0).gameObject).transform;
mini.SetParent(miniMapa);
mini.localScale = Vector2.one;
mini.localRotation = Quaternion.identity;
mini.gameObject.SetActive(true);
mini.GetComponent<Image>().color = KolorMiniMapka(etykieta);
obiektMiniMapa.Add(mini);
// Icon size scales inversely with the larger map side: size 10 on a 128x64 map gives 1, shrunk to
// 0.4 when static.
rozmiar = rozmiar * 0.2f * (64 / Mathf.Max(misja.rozmiarMapy.x, misja.rozmiarMapy.y));
if (nieruchomy) {
ObiektMiniMapaPozycja(mini, model.position);
rozmiar -= rozmiar * 0.6f;
}
mini.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(rozmiar, rozmiar);
// The hero gets tracking entries with no bar so its icon still follows it.
if (model == GetComponent<Gracz>().bohater) {
paskiWlasciciel.Add(model);
paski.Add(null);
paskiPozycja.Add(Vector3.one);
statyczny.Add(nieruchomy);
}}

public void MiniMapa() {
// Toggles between the small opaque corner map and a five-times enlarged, semi-transparent map.
if (miniMapaSkala) {
miniMapaSkala = false;
GetComponent<Gracz>().GlownaObiektKrycie(true);
Vector2 miniPozycja = new Vector2(-10.2675f,-5.7825f);
miniMapa.localPosition = miniPozycja;
miniMapa.localScale = Vector3.one;
Color miniPrzezroczystosc = miniMapa.GetComponent<Image>().color;
miniPrzezroczystosc.a = 1;
miniMapa.GetComponent<Image>().color = miniPrzezroczystosc;
} else {
miniMapaSkala = true;
GetComponent<Gracz>().GlownaObiektKrycie(false);
Vector2 miniPozycja = -new Vector2(4.8125f,4.8125f);
miniMapa.localPosition = miniPozycja;
miniMapa.localScale = new Vector3(5,5,1);
Color miniPrzezroczystosc = miniMapa.GetComponent<Image>().color;
miniPrzezroczystosc.a = 0.7f;
miniMapa.GetComponent<Image>().color = miniPrzezroczystosc;
}}

public void MiniMapaKamera(Vector2 pozycja) {
// Converts a clicked point to a 0..1 fraction of the map, since 9.625 is twice 4.8125; local (0,0)
// on a 64-wide map gives x 32, and the camera sits 3.75 below in y.
pozycja = (transform.InverseTransformPoint(pozycja) + new Vector3(4.8125f,4.8125f,0)) / 9.625f;
pozycja = new Vector2(pozycja.x * misja.rozmiarMapy.x,pozycja.y * misja.rozmiarMapy.y);
transform.position = new Vector3(pozycja.x,pozycja.y - 3.75f,-6);}

public void IloscBudynek() {
iloscBudynek--;
// Losing the last building ends the mission in defeat.
if (iloscBudynek <= 0)
misja.Przegrana();}

public void Komunikat(string tresc) {
misja.StartCoroutine("Komunikat",tresc);}

public void Obrot(Transform obiekt,Vector3 punkt) {
Vector3 wektor = punkt - obiekt.position;
// Turns the object about z so its x axis faces the point; equal positions leave it unchanged.
if (wektor != Vector3.zero){
float kat = Mathf.Atan2(wektor.y,wektor.x) * Mathf.Rad2Deg;
obiekt.rotation = Quaternion.AngleAxis(kat, Vector3.forward);
}
}
}

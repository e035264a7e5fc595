/*
 * Runs a scripted mission in four stages: Przygotowanie caches the Misja component and sets which
 * unlocks the player can use, then Rozruch starts the stage coroutine whose name is built from
 * m.historiaId. The stages share the postac list. H_0 fills it with Add, and later stages
 * overwrite slots 1 and 2 by index, so those slots must already exist from H_0 in the same
 * instance. Each stage places the camera and units, plays dialogue timed by the durations Tekst
 * returns, and hands control back through KoniecHistoria, except H_3, which ends with Wygrana. UI
 * and SledzenieKamera loop without end and run until they are stopped or the object goes away.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Historia/006")]
public class Historia_006 : Historia {

// DEKLARACJE

public GameObject[] jednostkaNiestandardowa;
public Material[] jednostkaMaterial;
/// <summary>
/// Index 0 is applied to the directional light in H_0 and index 1 replaces it in H_3.
/// </summary>
public LayerMask[] maskaSwiatlo;
/// <summary>
/// Prefab parented to the hero in H_0; H_3 finds it again through
/// GetComponentInChildren&lt;Light&gt;, fades it and destroys it.
/// </summary>
public GameObject swiatlo;
public GameObject particle;

/// <summary>
/// Assigned only in Przygotowanie; every other method dereferences it, so Przygotowanie must run
/// before anything else here.
/// </summary>
private Misja m;
private List<Transform> postac = new List<Transform>();//postac składowa 0 to bohater, reszta to jednostki biorące udział w scenie
private Transform[] startowe;//szkielety spawnowone na scenie

/// <summary>
/// Spoken by the knight in H_0 as the name of the captured leader.
/// </summary>
private string herszt = "Sir Vidgahol";

// EVENTY
//Przygotowanie scen
public override void Przygotowanie()
{
	m = (Misja)GetComponent(typeof(Misja));
	startowe = m.TworzeniePostacie();
	// Replaces the whole availability array rather than adding to it.
	m.panel.GetComponent<Gracz>().dostepnosc = new string[] {"Zloto", "Piechur", "Strzelec", "Ozywianie", "Czarodziejka", "Atak1", "Obrona1", "Atak2", "Obrona2", "Kanonier"};
}

//Perypetie
public override void Rozruch()
{
	// The coroutine is started by name, so a historiaId of 2 runs H_2; the id must match an
	// existing H_ method.
	StartCoroutine("H_"+m.historiaId);
}

//Nowy bohater
public override void BohaterZywot(Vector2 pozycja)
{
	// Writing postac[0] needs the list to hold at least one entry already.
	if(!m.panel.GetComponent<Gracz>().bohater)
	{
		// If the coroutine has not set bohater by its first yield, postac[0] is stored as null
		// here; the else branch refills an empty slot on a later call.
		StartCoroutine(m.panel.GetComponent<Gracz>().TworzenieBohater(pozycja));
		postac[0] = m.panel.GetComponent<Gracz>().bohater;
	}
	else
	{
		if(!postac[0]) postac[0] = m.panel.GetComponent<Gracz>().bohater;
		postac[0].position = pozycja;
	}
}

//ARKUSZE

//1
public override IEnumerator H_0()
{
	m.kamera.position = new Vector3(3.5f, 19.5f, -3.79f);
	m.kamera.rotation = Quaternion.Euler(-38, 26, -40);
	m.panel.transform.position = new Vector2(12, 0);
	
	// Adding the hero first is what makes it index 0, which every stage relies on.
	postac.Add(m.gracz.bohater);
	postac[0].position = new Vector2(4, 23.5f);
	postac.Add(m.JednostkaNiestandardowa(jednostkaNiestandardowa[0], jednostkaMaterial[0], m.sojusznicze, new Vector2(6, 22)));
	
	m.panel.Obrot(postac[1], postac[0].position);
	m.panel.Obrot(postac[0], postac[1].position);
	// Tekst returns a duration, and waiting on it keeps the next line from starting until this one
	// has been shown.
	yield return new WaitForSeconds(m.Tekst(m.arcio, "Did he tell you something about his reasons?", postac[0]));
	yield return new WaitForSeconds(m.Tekst(m.uber, "I didn't had time for that. Immediately after battle I came to save you.", postac[1]));
	// This line is not awaited, so the knight starts arriving while it is still shown.
	m.Tekst(m.arcio, "By the way, I forgot to thank...", postac[0]);
	
	postac.Add(m.Nowa(m.rycerz, m.sojusznicze, new Vector2(7, 18)));
	// The knight walks from its spawn point, and the following loop checks AI.ruch on each physics
	// step until the move ends.
	postac[2].GetComponent<AI>().KomendaRuch(new Vector2(4, 21));
	
	while(postac[2].GetComponent<AI>().ruch) yield return new WaitForFixedUpdate();
	
	m.panel.Obrot(postac[2], postac[1].position);
	m.panel.Obrot(postac[1], postac[2].position);
	yield return new WaitForSeconds(m.Tekst(m.knight, "Sir, sorry for bother you but it's important.", postac[2]));
	yield return new WaitForSeconds(m.Tekst(m.uber, "What is it?", postac[1]));
	yield return new WaitForSeconds(m.Tekst(m.knight, "We found some bandits in this area. Of course we quickly sorted them out but apparently their leader was a knight so we thought that he deserves a trial.", postac[2]));
	yield return new WaitForSeconds(m.Tekst(m.uber, "Past knight side with bandits? Pathetic. Did he tell you how they called him?", postac[1]));
	yield return new WaitForSeconds(m.Tekst(m.knight, herszt, postac[2]));
	yield return new WaitForSeconds(m.Tekst(m.uber, "Yea, I remember him. It's defector. Kill him. There won't be any judgment for traitors.", postac[1]));
	
	m.panel.Obrot(postac[1], postac[0].position);
	m.panel.Obrot(postac[0], postac[1].position);
	yield return new WaitForSeconds(m.Tekst(m.arcio, "Wait for a moment! I know him. He saved my life.", postac[0]));
	yield return new WaitForSeconds(m.Tekst(m.uber, "Then I must thank him for that. After I finish, we can kill him.", postac[1]));
	yield return new WaitForSeconds(m.Tekst(m.arcio, "What? You can't! I gave him back his freedom.", postac[0]));
	yield return new WaitForSeconds(m.Tekst(m.uber, "And who do you think you are?! Only kings have right to do this kind of things. You aren't and probably you will never be one of them!", postac[1]));
	yield return new WaitForSeconds(m.Tekst(m.arcio, "How could you...", postac[0]));
	yield return new WaitForSeconds(m.Tekst(m.uber, "You're not a kid anymore! Deal with it!", postac[1]));
	yield return new WaitForSeconds(m.Tekst(m.arcio, "I'm from royal family! You should listen to me!", postac[0]));
	
	// The wait is a fixed 4 seconds rather than a poll of ruch, so the dialogue goes on whether or
	// not the walk has finished.
	postac[0].GetComponent<AI>().KomendaRuch(new Vector2(0, 23.5f));
	yield return new WaitForSeconds(4);
	yield return new WaitForSeconds(m.Tekst(m.uber, "How childly...", postac[1]));
	
	m.panel.Obrot(postac[2], postac[1].position);
	m.panel.Obrot(postac[1], postac[2].position);
	yield return new WaitForSeconds(m.Tekst(m.knight, "Should I go with him?", postac[2]));
	yield return new WaitForSeconds(m.Tekst(m.uber, "No, leave him alone.", postac[1]));
	yield return new WaitForSeconds(m.Tekst(m.knight, "But Sir, we had to bring him to capital city. What if something bad happens to him?", postac[2]));
	yield return new WaitForSeconds(m.Tekst(m.uber, "What? Enemy's forces defeated. Bandits killed. There's no dangerous in this area. Moreover, he will come back soon.", postac[1]));
	yield return new WaitForSeconds(m.Tekst(m.knight, "As you wish.", postac[2]));
	
	// From here, slots 1 and 2 refer to destroyed objects until H_1 reassigns them.
	Destroy(postac[1].gameObject);
	Destroy(postac[2].gameObject);
	
	postac[0].position = new Vector2(12, 2.5f);
	// The hero is turned 90 degrees about Z and left lying at (12, 2.5) for the next stage.
	postac[0].rotation = Quaternion.Euler(0, 0, 90);
	RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
	RenderSettings.ambientLight = Color.black;
	postac[0].GetComponentInChildren<Renderer>().gameObject.layer = 11;//Próba oświetlona tylko na osi Y - Prototyp
	
	// Found by its name, so a scene without an object named "Directional Light" makes Find return
	// null and GetComponent throw.
	Light swiatloKierunkowe = GameObject.Find("Directional Light").GetComponent<Light>();
	swiatloKierunkowe.cullingMask = maskaSwiatlo[0];
	swiatloKierunkowe.intensity = 1.8f;
	// The light is spawned 2.5 units behind the hero on Z and parented to it, so it moves with the
	// hero.
	Instantiate(this.swiatlo, postac[0].position-new Vector3(0, 0, 2.5f), Quaternion.identity).transform.parent = postac[0];//Nadanie światła do sceny i postaci
	
	m.panel.GetComponent<Camera>().backgroundColor = Color.black;//Zmiana tła - Prototyp
	StartCoroutine(UI());//Odczarowanie UI - Prototyp
	// KoliderBox is started on m rather than this, so it runs on Misja's MonoBehaviour.
	// KoniecHistoria is then called without a wait.
	m.StartCoroutine("KoliderBox", new float[]{42.34f, 5.53f, 47.5f, 14.5f});	
	m.KoniecHistoria();
}

//2
public override IEnumerator H_1()
{
	m.kamera.position = new Vector3(41.5f, 9, -3.79f);
	m.kamera.rotation = Quaternion.Euler(20, 41, -113);
	
	// The ghoul and a corpse prop share the point (50, 1).
	postac[1] = m.Nowa(m.ghul, m.wrogie, new Vector2(50, 1));
	m.panel.Obrot(postac[1], postac[0].position);
	postac[1].GetComponent<Dane>().zdrowie = 200;//Zwiększenie zdrowia 'Prototyp'
	Instantiate(m.panel.zwloki, new Vector2(50, 1), Quaternion.Euler(0, 0, 90));
	
	postac[2] = m.Nowa(m.ghul, m.wrogie,new Vector2(52, 1));
	m.panel.Obrot(postac[2], postac[0].position);
	postac[2].GetComponent<Dane>().zdrowie = 200;
	
	yield return new WaitForSeconds(m.Tekst(m.arcio, "What is that awful creature?", postac[0]));
	
	// Both ghouls get the hero's position at this moment as a fixed target; they do not track
	// later movement.
	for(int i=1; i<3; i++) postac[i].GetComponent<AI>().KomendaRuch(postac[0].position);
	
	m.Tekst(m.arcio, "Try to oppose the power of light!", postac[0]);
	yield return new WaitForSeconds(2);
	
	//Animacja Leczenia - Prototyp
	StartCoroutine(postac[0].GetComponent<Arcio>().Lecz(postac[1]));
	yield return new WaitForSeconds(1);
	
	m.panel.WyszukiwanieWrogowie();
	
	//Wskrzeszenie wojownków
	Vector2[] punkt = new Vector2[5] {new Vector2(80, 10), new Vector2(82, 8), new Vector2(87, 25), new Vector2(85,27), new Vector2(83, 29)};
	// The five skeletons are not stored anywhere here; each faces 225 degrees about Z.
	for(int i=0; i<5; i++)
	{
		Transform obiekt = m.Nowa(m.szkielet, m.wrogie, punkt[i]);
		obiekt.rotation = Quaternion.Euler(0, 0, 225);
	}	
	m.StartCoroutine("KoliderBox", new float[]{45.0f, 18, 45, 31});
	m.KoniecHistoria();
}

//3 - Heroiczna walka z czterema wojownikami
public override IEnumerator H_2()
{
	postac[0].position = new Vector2(43, 25);
	m.kamera.rotation = Quaternion.Euler(-10, -45, 80);
	m.panel.transform.position = new Vector2(29, 21.5f);
	// Started by name so that StopCoroutine("SledzenieKamera") further down can end it.
	StartCoroutine("SledzenieKamera", postac[0]);
	
	// bitwa stays true only while the hero walks to (31, 26).
	m.panel.bitwa = true;
	m.Nowa(m.piechur, m.sojusznicze, new Vector2(29, 26)).GetComponent<Dane>().zdrowie = 40;
	m.Nowa(m.piechur, m.sojusznicze, new Vector2(29, 24)).GetComponent<Dane>().zdrowie = 40;
	
	//Wskrzeszenie szkielet armii nieumarłych - Prototyp
	postac[1] = m.JednostkaNiestandardowa(jednostkaNiestandardowa[1], jednostkaMaterial[1], m.wrogie, new Vector2(22, 25));//Garam
	// The unit is taken out of wrogieJednostki right after spawning, but it stays in postac[1]
	// because H_3 uses it as the speaker.
	m.panel.wrogieJednostki.Remove(postac[1]);
	m.panel.Obrot(postac[0], postac[1].position);
	
	//"Zastawiamy pułapkę" - Prototyp
	Transform[] szkielety = new Transform[4];
	Vector2[] pozycja = new Vector2[]{new Vector2(28, 22), new Vector2(27, 24), new Vector2(27, 26), new Vector2(28, 28)};
	// These four skeletons are kept in an array so they can be handed to Misja's Wrogowie
	// coroutine after the line.
	for(int i=0; i<4; i++) szkielety[i] = m.Nowa(m.szkielet, m.wrogie, pozycja[i]);
	
	m.panel.WyszukiwanieWrogowie();
	
	postac[0].GetComponent<AI>().KomendaRuch(new Vector2(31, 26));
	while(postac[0].GetComponent<AI>().ruch) yield return new WaitForFixedUpdate();
	m.panel.bitwa = false;
	
	// Mana is refilled here and again after KoniecHistoria, so the hero starts the fight full.
	UzupelnienieMana();
	
	StopCoroutine("SledzenieKamera");
	
	yield return new WaitForSeconds(m.Tekst(m.arcio, "Rise again my brothers!", postac[0]));
	m.StartCoroutine("Wrogowie", szkielety);

	m.KoniecHistoria();
	
	UzupelnienieMana();
	
	//Wskrzeszenie szkieletów przez gracza - Prototyp
	StartCoroutine(postac[0].GetComponent<Arcio>().Wskrzeszenie());
}

public override IEnumerator H_3()
{
	// This stage needs postac[1] to still be the unit placed in H_2 and the hero light added in
	// H_0.
	postac[0].position = new Vector2(29, 25);
	m.kamera.rotation = Quaternion.Euler(-10, -45, 80);
	StartCoroutine("SledzenieKamera", postac[0]);
	m.panel.Obrot(postac[0], postac[1].position);
	
	foreach(Transform element in m.panel.sojuszniczeJednostki)
		Destroy(element.gameObject);
	
	yield return new WaitForSeconds(m.Tekst(m.garam, "Maybe this was a good choice...", postac[1]));
	postac[0].GetComponent<AI>().KomendaRuch(new Vector2(27, 25));
	yield return new WaitForSeconds(m.Tekst(m.arcio, "Shut your mouth, stupid demon. You will pay for defiling these graves...", postac[0]));
	yield return new WaitForSeconds(m.Tekst(m.garam, "Impulsive. I'm starting to like him...", postac[1]));
	yield return new WaitForSeconds(m.Tekst(m.arcio, "I don't know what you were planning but...", postac[0]));
	yield return new WaitForSeconds(m.Tekst(m.garam, "Sleep well my \"Prince\".", postac[1]));
	
	// This AI is disabled and never turned back on; the object itself is deactivated after the
	// fade.
	AI ai = postac[1].GetComponent<AI>();//Prototypowa Animacja	
	ai.enabled = false;
	ai.anime.Play("Spell");
	yield return new WaitForSeconds(0.5f);
	
	StopCoroutine("SledzenieKamera");
	Instantiate(particle, postac[0].position, Quaternion.Euler(180, 0, 0));
	// The hero's AI is switched off for the Death animation and turned on again after the fade.
	postac[0].GetComponent<AI>().anime.Play("Death");
	postac[0].GetComponent<AI>().enabled=false;
	
	yield return new WaitForSeconds(m.Tekst(m.garam, "We will see in Sharpton...", postac[1]));
	
	ai.anime.Play("Stand");
	
	m.Tekst("", "", null);
	yield return new WaitForSeconds(3);

	Light swiatlo = postac[0].GetComponentInChildren<Light>();
	Light swiatloKierunkowe = GameObject.Find("Directional Light").GetComponent<Light>();
	
	// The steps are computed once from the starting values, so 120 equal decrements take both to
	// about zero; for example, a range of 6 drops by 0.05 each physics step.
	float krokZasieg = swiatlo.range/120;
	float krokIntensywnosc = swiatloKierunkowe.intensity/120;
	
	for(int i=0; i<120; i++)
	{
		swiatlo.range = swiatlo.range - krokZasieg;
		swiatloKierunkowe.intensity = swiatloKierunkowe.intensity - krokIntensywnosc;
		yield return new WaitForFixedUpdate();
	}
	
	// The unit is hidden only once the scene has gone dark.
	postac[1].gameObject.SetActive(false);
	
	m.kamera.position = new Vector3(29.5f, 22, -3.79f);
	m.kamera.rotation = Quaternion.Euler(-38, -27, 40);
	
	postac[0].GetComponent<AI>().enabled=true;
	
	yield return new WaitForSeconds(2);
	
	// These lines undo the H_0 setup: the hero light, the flat black ambient light, layer 11,
	// light mask 0 and intensity 1.8.
	Destroy(swiatlo.gameObject);
	RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Skybox;
	RenderSettings.ambientLight = Color.white;
	postac[0].GetComponentInChildren<Renderer>().gameObject.layer = 0;
	swiatloKierunkowe.cullingMask = maskaSwiatlo[1];
	swiatloKierunkowe.intensity = 1;
	
	// postac[1] is reused for the captain, so the H_2 unit is no longer reachable through the
	// list.
	postac[1] = m.Nowa(m.kapitan, m.wlasne, new Vector2(35, 25));
	postac[1].GetComponent<AI>().KomendaRuch(new Vector2(29, 25));
	yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "Your Highness, at last we find you.", postac[1]));
	yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "We should go back to our camp, preparations for onward journey has been completed. There's only few hours left before we...", postac[1]));
	m.panel.Obrot(postac[0], postac[1].position);
	yield return new WaitForSeconds(m.Tekst(m.arcio, "We're not going to Lavendar. We have to go to Sharpton. I'm afraid that our kingdom is in dangerous.", postac[0]));
	yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "What about Sir " + m.uber + ". Should I inform him about your plans?", postac[1]));
	yield return new WaitForSeconds(m.Tekst(m.arcio, "No, I don't need his help.", postac[0]));
	
	m.Wygrana();
}

// METODY
public override void UzupelnienieMana()
{
	//Uzupełnienie many - Prototyp
	Gracz gracz = m.panel.GetComponent<Gracz>();
	// The current mana in slot 0 is set to the value in slot 1; the method's own comment calls
	// this a refill.
	gracz.bohaterMana[0] = gracz.bohaterMana[1];
}

public override IEnumerator UI()
{
	while(true)
	{
		// The bars are hidden whenever anything makes them visible again, checked once per frame
		// at end of frame.
		if(m.panel.paskiWidocznosc)
		{
			m.panel.paskiWidocznosc = false;
			m.panel.paskiObiekt.gameObject.SetActive(m.panel.paskiWidocznosc);
		}
		yield return new WaitForEndOfFrame();
	}
}

public override IEnumerator SledzenieKamera(Transform obiekt)
{
	while(true)
	{
		// The position is the object's position shifted by (+2.5, -1, -3.79); for example, (43,
		// 25, 0) puts the camera at (45.5, 24, -3.79), the same Z used for the camera in every
		// stage.
		m.kamera.position = (obiekt.position - new Vector3(-2.5f, 1, 3.79f));
		yield return new WaitForFixedUpdate();
	}
}
}

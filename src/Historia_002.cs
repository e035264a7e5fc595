/*
 * Plays two scripted scenes of a mission as coroutines, driven by a Misja component on the same
 * GameObject. Przygotowanie must run first. It caches Misja, takes the starting units from
 * TworzeniePostacie and gives the panel's Gracz a list of four dostepnosc entries. Rozruch then
 * starts the coroutine named "H_" plus the mission's historiaId. Both scenes share the postac
 * list, where slot 0 holds the hero, and the startowe array, whose entry 0 is the unit the herszt
 * speaks from. H_0 fills postac with three units and hands startowe entries 1 to 14 to the
 * mission's Wrogowie coroutine; H_1 reuses those slots and ends with Wygrana.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Historia/002")]
public class Historia_002 : MonoBehaviour
{
	/// <summary>
	/// Set only in Przygotowanie. Rozruch, BohaterZywot and both scenes dereference it, so they
	/// must run after Przygotowanie.
	/// </summary>
	private Misja m;
	/// <summary>
	/// Cast of the running scene by slot. Slot 0 is the hero; slots 1 and 2 hold units spawned
	/// during the scene. H_0 fills the slots with Add, while H_1 and BohaterZywot overwrite them by
	/// index.
	/// </summary>
	private List<Transform> postac;
	/// <summary>
	/// Entry 0 is registered as a single unit at the end of H_0 and anchors the herszt lines in
	/// H_1. H_0 reads entries 1 to 14, so the array needs at least 15 entries.
	/// </summary>
	private Transform[] startowe;

	public Historia_002()
	{
		postac = new List<Transform>();
	}

	public virtual void Przygotowanie()
	{
		m = (Misja)GetComponent(typeof(Misja));
		startowe = m.TworzeniePostacie();
		((Gracz)m.panel.GetComponent(typeof(Gracz))).dostepnosc = new string[] { "Zloto", "Piechur", "Strzelec", "Ozywianie" };
	}

	public virtual void Rozruch()
	{
		// Picks the scene by name at runtime: historiaId 0 runs H_0 and 1 runs H_1.
		StartCoroutine("H_" + m.historiaId);
	}

	/// <summary>
	/// Makes sure the hero exists and stands at pozycja, keeping slot 0 pointing at the Gracz's
	/// current bohater.
	/// </summary>
	public virtual void BohaterZywot(Vector2 pozycja)
	{
		if (!((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater)
		{
			StartCoroutine(((Gracz)m.panel.GetComponent(typeof(Gracz))).TworzenieBohater(pozycja));
			// Written by index, and a List indexer does not grow the list, so postac must already
			// hold at least one entry here.
			postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;
		}
		else
		{
			// Unity's bool conversion is false for a destroyed Transform, so a hero that was
			// replaced on the Gracz is picked up again before it is moved.
			if (!postac[0])
				postac[0] = ((Gracz)m.panel.GetComponent(typeof(Gracz))).bohater;
			postac[0].position = pozycja;
		}
	}

	/// <summary>
	/// Each m.Tekst returns a duration that WaitForSeconds waits out, which keeps the lines in
	/// order. A Tekst call without that wait lets the next movement start while its line is still
	/// shown.
	/// </summary>
	public virtual System.Collections.IEnumerator H_0()
	{
		m.kamera.position = new Vector3(61.5f, 34.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-30, -35, 55);
		m.panel.transform.position = new Vector2(24, 23);
		// The hero becomes slot 0 and the captain spawned at (64,33) becomes slot 1, one unit away
		// on y from the hero's start at (64,32).
		postac.Add(m.gracz.bohater);
		postac[0].position = new Vector2(64, 32);
		postac.Add(m.Nowa(m.kapitan, m.wlasne, new Vector2(64, 33)));
		AI ai = postac[0].GetComponent<AI>();
		ai.KomendaRuch(new Vector2(58, 37));
		// Polls the AI's ruch flag once per physics step until the walk to (58,37) is finished.
		while (ai.ruch)
			yield return new WaitForFixedUpdate();
		m.Tekst(m.captain, "My Lord! Please... Wait a second.", postac[1]);
		ai = postac[1].GetComponent<AI>();
		ai.KomendaRuch(new Vector2(60, 38));
		while (ai.ruch)
			yield return new WaitForFixedUpdate();
		// Both calls are needed so that the two speakers turn to face each other.
		m.panel.Obrot(postac[0], postac[1].position);
		m.panel.Obrot(postac[1], postac[0].position);
		yield return new WaitForSeconds(m.Tekst(m.arcio, "What is it now?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.captain, "Your people want to know what are you planning?", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I'm gonna revenge our fallen soldiers. We will recruit footmen from Bullmar and after that we will start to hunt for bandits. Maybe we will gain some informations about attack on our camp.", postac[0]));
		// Cuts to a second view for the captain's line about the village, then returns to the
		// first view.
		m.kamera.position = new Vector3(21.5f, 49.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-20, 40, -67.5f);
		yield return new WaitForSeconds(m.Tekst(m.captain, "I understand but you can't realize your plan. Our spies told us that this village were captured by bandits and all her residents and defenders are dead. We should...", postac[1]));
		m.kamera.position = new Vector3(61.5f, 34.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-30, -35, 55);
		yield return new WaitForSeconds(m.Tekst(m.arcio, "What? Why nobody told me about it?! These awful creatures conquer my city and massacre my folk and I don't know anything?! Prepare yourself to attack! We're gonna slaughter them all!", postac[0]));
		// Not awaited, so the second captain spawns and walks in while this line is on screen.
		m.Tekst(m.captain, "But my Lord, it's suicide!", postac[1]);
		// Spawned at the same point as slot 1 and becomes slot 2.
		postac.Add(m.Nowa(m.kapitan, m.wlasne, new Vector2(64, 33)));
		ai = postac[2].GetComponent<AI>();
		ai.KomendaRuch(new Vector2(58, 35));
		while (ai.ruch)
			yield return new WaitForFixedUpdate();
		m.panel.Obrot(postac[0], postac[2].position);
		m.panel.Obrot(postac[1], postac[2].position);
		m.panel.Obrot(postac[2], postac[0].position);
		// A fixed one-second pause after the three units turn, before the camera cut.
		yield return new WaitForSeconds(1);
		m.kamera.position = new Vector3(19.5f, 20.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-30, -35, 55);
		// The flattering captain's lines are anchored to postac[2], who just arrived.
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "Not necessarily! Near to this town is small gold mine. Thanks to her we could create army that will be strong enough to kill this 'creatures'.", postac[2]));
		m.kamera.position = new Vector3(61.5f, 34.5f, -3.79f);
		yield return new WaitForSeconds(m.Tekst(m.captain, "Don't be stupid! Do you think that they won't see us before we...", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "It's a good idea! Let's do that!", postac[0]));
		m.panel.Obrot(postac[0], postac[1].position);
		m.panel.Obrot(postac[1], postac[0].position);
		yield return new WaitForSeconds(m.Tekst(m.captain, "But Sir...", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "You can go away if you are scared. I don't need cowards!", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.captain, "No. I pledged that I will serve you to death.", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Good...", postac[0]));
		m.panel.Obrot(postac[0], postac[2].position);
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "Your Highness, I don't want to disturb you but we should hurry up.", postac[2]));
		// Moves from the talk to the playfield. The three units are placed around (24,27), and
		// Ratusz and Tartak are created with m.wlasne.
		postac[0].position = new Vector2(24, 28);
		postac[2].position = new Vector2(22, 26);
		postac[1].position = new Vector2(26, 26);
		m.Nowa("Ratusz", m.wlasne, new Vector2(21, 22));
		m.Nowa("Tartak", m.wlasne, new Vector2(29, 34));
		// Copies startowe[1] to startowe[14] into the array and leaves out startowe[0]. For
		// example, tablica[0] is startowe[1] and tablica[13] is startowe[14]. If startowe has
		// fewer than 15 entries, this throws IndexOutOfRangeException.
		Transform[] tablica = new Transform[14];
		for (int i = 0; i < 14; i++)
			tablica[i] = startowe[i + 1];
		// Started on m rather than on this component, so Wrogowie runs under Misja with tablica as
		// its argument.
		m.StartCoroutine("Wrogowie", tablica);
		// startowe[0] is handled apart from the others: it is registered on the panel with false
		// and m.wrogie.
		m.panel.RejestrJednostka(false, m.wrogie, startowe[0]);
		// Called last, after units, structures and Wrogowie are set up.
		m.KoniecHistoria();
	}

	/// <summary>
	/// Hides the rest of the player's units, plays the herszt confrontation and the messenger's
	/// arrival, then calls Wygrana.
	/// </summary>
	public virtual System.Collections.IEnumerator H_1()
	{
		m.kamera.position = new Vector3(5.5f, 48.5f, -3.79f);
		m.kamera.rotation = Quaternion.Euler(-37.5f, 26.5f, -39);
		// Deactivates every own unit except the one in slot 0. BohaterZywot then restores the hero
		// and places it at (8,52).
		foreach (Transform jednostka in m.panel.wlasneJednostki)
		{
			if (jednostka != postac[0])
			{
				jednostka.gameObject.SetActive(false);
			}
		}
		BohaterZywot(new Vector2(8, 52));
		// A half turn about the z axis.
		postac[0].rotation = Quaternion.Euler(0, 0, 180);
		yield return new WaitForSeconds(m.Tekst(m.herszt, "Prince? What Your Highness is doing in place like this?", startowe[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Spare me this bull stuff. You know exactly why I'm here. Prepare for execution!", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.herszt, "What? You misunderstood something.", startowe[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Really? What could I misunderstand? You and your barbarians massacred the residents of this town in cold blood. Whatever the reason, for this kind of crime is only one judgment: Death!", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.herszt, "Wait! I didn't kill this people.", startowe[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Then who? Dwarfs?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.herszt, "Let me explain. I'm Sir Vidgahol and I'm a loyal servant of the crown! I only used this stupid bandits to get this village back from her enemy.", startowe[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Nonsense! Nobody crossed our borders without our permission since my father became the king.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.herszt, "You're right but I never said that it's enemy from the outside.", startowe[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I don't want to hear that. You're just common bandit and I'm gonna kill your right now!", postac[0]));
		Vector2 punkt = new Vector2(22, 51);
		// Slots 1 and 2 are overwritten by index, so postac must already hold three entries, as
		// H_0 leaves it. The m.czarodziejka spawn goes two units up, at (22,53), and speaks the
		// messenger lines.
		postac[1] = m.Nowa(m.kapitan, m.wlasne, punkt);
		postac[2] = m.Nowa(m.czarodziejka, m.wlasne, punkt + Vector2.up * 2);
		m.Tekst(m.lizusKapitan, "My Lord! Royal messenger arrived.", postac[1]);
		punkt = new Vector2(7, 51);
		// Both units are sent to (7,51) and (7,53), but only slot 2's AI is polled. The hero turns
		// toward slot 2 on each physics step while it walks.
		AI ai = postac[2].GetComponent<AI>();
		postac[1].GetComponent<AI>().KomendaRuch(punkt);
		ai.KomendaRuch(punkt + Vector2.up * 2);
		while (ai.ruch)
		{
			m.panel.Obrot(postac[0], postac[2].position);
			yield return new WaitForFixedUpdate();
		}
		m.panel.Obrot(postac[1], postac[0].position);
		m.panel.Obrot(postac[2], postac[0].position);
		yield return new WaitForSeconds(m.Tekst(m.messenger, "I'm greeting you my Prince. I have news from your father. Our kingdom was betrayed by your oldest brother. He tried to take power of our land by a military coup but thanks to gods, he failed.", postac[2]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "My brother wouldn't do that...", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.messenger, "Everybody is shocked but it's true.", postac[2]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I know that he was mad at my father because he told him that after his death, his younger brother will become a new king but I never thought that he would...", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.messenger, "My Prince I have orders for you from the king.", postac[2]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Okay, I'm ready to fight with traitors.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.messenger, "You don't have to. Near to this area your brother's forces are massing in so your father ordered you to come back to capital city. He want to keep you safe. He just lost one of his sons. He don't want to lost another one.", postac[2]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "But only cowards are running away from fights...", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.messenger, "'IT'S AN ORDER!' he said. You don't have other choices.", postac[2]));
		yield return new WaitForSeconds(m.Tekst(m.messenger, "Keep well my Prince.", postac[2]));
		// The messenger walks back toward (22,53). The scene waits a fixed two seconds instead of
		// polling ruch.
		ai.KomendaRuch(new Vector2(22, 53));
		yield return new WaitForSeconds(2);
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Why he always do that to me?!", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "What's your decision my Lord?", postac[1]));
		m.panel.Obrot(postac[0], postac[1].position);
		yield return new WaitForSeconds(m.Tekst(m.arcio, "We're going back to Lavendar...", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "And what about him?", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Kill him and start preparations to retreat.", postac[0]));
		// The captain walks to (6.6,51.5) beside the hero, and the scene waits for it before the
		// herszt pleads.
		ai = postac[1].GetComponent<AI>();
		ai.KomendaRuch(new Vector2(6.6f, 51.5f));
		while (ai.ruch)
			yield return new WaitForFixedUpdate();
		m.panel.Obrot(postac[0], startowe[0].position);
		yield return new WaitForSeconds(m.Tekst(m.herszt, "Wait. If you don't believe me that I was just taking back this town from your brother's soldiers then give me chance to show you that I'm loyal servant of the crown.", startowe[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "How?", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.herszt, "I and my minions will escort you to capital city.", startowe[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "I don't need your escort and you just lost your 'army'.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.herszt, "You're wrong. I still have plenty of men.", startowe[0]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Then you are just additional danger.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.herszt, "Please, let me help you. You've heard that they gathering forces in this area.", startowe[0]));
		m.panel.Obrot(postac[1], postac[0].position);
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "My Lord, everything he told us before coincide with the true, maybe we should take advantage of the opportunity...", postac[1]));
		yield return new WaitForSeconds(m.Tekst(m.arcio, "Imprison him and start preparations to retreat.", postac[0]));
		yield return new WaitForSeconds(m.Tekst(m.lizusKapitan, "Yes My Lord!", postac[1]));
		// Ends the mission once the final line's wait has elapsed.
		m.Wygrana();
	}
}

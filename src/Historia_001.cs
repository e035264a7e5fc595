/*
 * Drives a mission's story as a chain of scripted scenes that act on the Misja component of the
 * same GameObject. Przygotowanie must run first: it caches that component and the characters
 * returned by TworzeniePostacie. Rozruch then starts the coroutine named "H_" plus m.historiaId,
 * so that id selects the scene. Each scene places the camera, spawns or moves characters through
 * their AI, waits for the durations that Tekst returns, and calls KoniecHistoria, often after
 * starting a trigger or enemy coroutine on the mission. The postac list carries characters from
 * one scene to the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[UnityEngine.AddComponentMenu("Historia/001")]
public class Historia_001 : UnityEngine.MonoBehaviour {
	private Misja m;
	/// <summary>
	/// Index 0 is the hero, indices 1 and 2 are the captain and soldier added in H_0, and indices 3
	/// to 5 are the bandits added in H_1 and overwritten in H_3.
	/// </summary>
	private List					<UnityEngine.Transform> postac;
	/// <summary>
	/// Indices used here: 0–1 change side in H_2, 2 speaks and 2–6 change side in H_4, 7 is the
	/// leader in H_4 and H_5, and 8–12 are the enemies in H_4.
	/// </summary>
	private UnityEngine.Transform[] startowe;
	public Historia_001() {
		postac = new List<UnityEngine.Transform>();
	}
	public virtual void Przygotowanie() {
		// Rozruch and every scene dereference m, so this must run before any of them.
		m = (Misja)	gameObject.GetComponent(typeof(Misja));
		startowe = m.TworzeniePostacie();
	}
	public virtual void Rozruch() {
		// The coroutine is looked up by name, so a historiaId of 3 starts H_3.
		StartCoroutine("H_" + m.historiaId);
	}
	public virtual IEnumerator H_0() {
		m.kamera.position = new UnityEngine.Vector3(10.5f,	3.5f, -3.79f);
		m.kamera.rotation = UnityEngine. Quaternion.Euler(-30,-35,55);
		// Later scenes read postac[0], so they depend on H_0 having added the hero in this same
		// component.
		postac.Add(m.gracz.bohater);
		postac[0].position = new Vector2(6,4);
		// The hero starts at (6,4), walks to (10,8), back to (6,4), and then to (8,6).
		postac[0].GetComponent<AI>().KomendaRuch(new Vector2(postac[0].position.x+4,postac[0].position.y+4));
		// ruch stays true while the AI is still moving, so the scene polls it once per physics
		// step.
		while(postac[0].GetComponent<AI>().ruch)
            yield return new UnityEngine.WaitForFixedUpdate();
		postac[0].GetComponent<AI>().KomendaRuch(new Vector2( postac[0].position.x-4, postac[0].position.y-4));
		while(postac[0].GetComponent<AI>().ruch)
		    yield return new UnityEngine.WaitForFixedUpdate();
		postac[0].GetComponent<AI>().KomendaRuch(new Vector2( postac[0].position.x+2, postac[0].position.y+2));
		while(postac[0].GetComponent<AI>().ruch)
            yield return new UnityEngine.WaitForFixedUpdate();
		// Tekst returns the line's duration in seconds, and that value becomes the wait.
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio,"Isn't am I too early? She said that she will come at sunset... Yes, I'm too early...",postac[0]));
		var punkt = Vector2.zero;
		// The captain spawns at (1,0) and the soldier at the origin, becoming indices 1 and 2.
		postac.Add(m.Nowa(m.kapitan, m.wlasne, punkt+Vector2.right));
		postac.Add(m.Nowa(m.piechur, m.wlasne, punkt));
		// The duration is ignored here, so the greeting plays while the two walk in.
		m.Tekst(	m.captain, "Your Highness!", postac[1]);
		punkt= new Vector2(7,4);
		  ( (AI) postac[1].GetComponent(typeof(AI))).KomendaRuch(punkt);
		 ((AI) postac[2].GetComponent(typeof(AI))).KomendaRuch(punkt+new Vector2(-1.5f, 1.5f));
		// The loop waits only on the soldier and turns the hero toward the captain on every step.
		while( ( (AI) postac[2].GetComponent(typeof(AI))).ruch) {
			Vector3	cel	=postac[1].position;
			m.panel.Obrot(postac[0], cel);
            yield return new UnityEngine.WaitForFixedUpdate();
		}
		// Once they arrive, both newcomers turn to face the hero.
		m.panel.Obrot(postac[2], postac[0].position);
		m.panel.Obrot(postac[1], postac[0].position);
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio,"What's the matter?",postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.captain,"Our camp was destroyed! All your men are dead, only we survived.",postac[1]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio,"What? Who would attack us?",postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.captain,"Bandits.",postac[1]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio,"Bandits? But why? We didn't keep any valuables there...",postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.captain,"My Lord, I think that they were looking for you.",postac[1]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio,"Me? Almost no one know that I'm here...",postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.captain,"Betray?",postac[1]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio,"Enough! This isn't time for this kind of conversation, we must revenge our soldiers!",postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio,"We will go to nearly town and lead stationing there soldiers against them.",postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.captain,"But it can be a trap. Maybe their waiting for you.",postac[1]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio,"Then I will choose different road.",postac[0]));
		m.KoniecHistoria();
		// This starts on the mission, not on this component, and runs after KoniecHistoria
		// returns.
		m.StartCoroutine("KoliderBox",new float [] {-0.5f, 41.5f, 8.5f, 32.5f});
	}
	public virtual IEnumerator H_1() {
		m.kamera.position =new UnityEngine.Vector3(12.5f,48.5f, -2.79f);
		m.kamera.rotation =UnityEngine.Quaternion.Euler(-37,27,-40);
		var punkt= new Vector2(18,48);
		var cel	=new Vector2(17,49);
		// postac already holds three entries, so the bandits become indices 3 to 5, spawning at
		// (18,48), (19,49) and (20,50) and moving to (17,49), (18,50) and (19,51).
		for(var i=0;i<3;i++) {
			postac.Add(m.Nowa(m.bandyta, m.wrogie, punkt+Vector2.one*i));
			( (AI) postac[3 + i].GetComponent(typeof(AI))).KomendaRuch(cel+Vector2.one*i);
		}
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio,"There are some our soldiers. They will help us...",postac[0]));
		m.panel.WyszukiwanieWrogowie();
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.bandit,"Kill them all!",postac[3]));
		m.panel.transform.position = new Vector2(15,48);
		// The same three bandits are handed to the mission's Wrogowie coroutine.
		m.StartCoroutine("Wrogowie",new UnityEngine.Transform[] {postac[3], postac[4], postac[5]});
		m.KoniecHistoria();
	}
	public virtual void H_2() {
		for(var a=0;a<2;a++)
			if(startowe[a])
				m.panel.ZmianaStrona(startowe[a], m.wlasne);
		m.StartCoroutine("KoliderBox", new float[] {40,52,40,44});
		m.KoniecHistoria();
	}
	public virtual IEnumerator H_3() {
		m.kamera.position =new UnityEngine.Vector3(44,43.5f, -3);
		m.kamera.rotation =UnityEngine.Quaternion.Euler(-45,0,0);
		var punkt= new Vector2(56,56);
		var cel	=new Vector2(47,47);
		var roznica=new Vector2(-1,1);
		for(var i=0;i<3;i++) {
			// This writes into existing slots rather than adding, so it needs H_1 to have filled
			// indices 3–5, or the indexer throws. Spawns are (56,56), (55,57) and (54,58), with
			// targets (47,47), (46,48) and (45,49).
			postac[3 + i] = m.Nowa(m.bandyta, m.wrogie, punkt + roznica*i);
			((AI) postac[3 + i].GetComponent(typeof(AI))).KomendaRuch(cel + roznica*i);
		}
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.bandit, "Here they are!", postac[3]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "TO ARMS, MY BROTHERS!", postac[0]));
		m.panel.transform.position = new Vector2(44,44);
		m.StartCoroutine("KoliderSphereWlasne",new float [] {46f,10,8});
		m.KoniecHistoria();
	}
	public virtual IEnumerator H_4() {
		m.kamera.position =new UnityEngine.Vector3(42,7.12f, -3.66f);
		m.kamera.rotation =UnityEngine.Quaternion.Euler(-22.5f, 41, -70.5f);
		postac[0].transform.position = new Vector2(45,11);
		postac[0].rotation = UnityEngine.Quaternion.Euler(0,0,315);
		// The speaker comes from startowe, not postac.
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.lizusKapitan, "Prince! We're feeling honored that you graced us with your presence...", startowe[2]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "Sorry, I don't have time for amenities. I need all your men to kill bandits who attacked my camp.", postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.lizusKapitan, "Of course my Prince. My people are on your command.", startowe[2]));
		for(var i=2;i<7;i++)
			if(startowe[i] )
				m.panel.ZmianaStrona(startowe[i], m.wlasne);
		m.panel.transform.position = new Vector2(45,7.5f);
		// The same unit is passed again with true in H_5.
		m.panel.RejestrJednostka(false, m.wrogie, startowe[7]);
		// The five entries from 8 to 12 form the enemy group.
		m.StartCoroutine("Wrogowie",new UnityEngine.Transform	[] {startowe[8],startowe[9],startowe[10],startowe[11], startowe[12]});
		m.KoniecHistoria();
	}
	public virtual IEnumerator H_5() {
		m.kamera.position =new UnityEngine.Vector3	(28,14, -3.79f);
		m.kamera.rotation =UnityEngine.Quaternion.Euler	(-30,-35,55);
		postac[0].position = new Vector2(25.5f,18.5f);
		postac[0].rotation =UnityEngine.Quaternion.Euler(0,0,225);
		postac[0].GetComponentInChildren<UnityEngine.Animation>().Play("Stand");
		startowe[7].position = new Vector2(23.5f,16.5f);
		startowe[7].rotation =UnityEngine.Quaternion.Euler(0,0,45);
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "Why did you attack my people?", postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.herszt, "Stupid Prince. You really thought that I'm gonna answer on your question?", startowe[7]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "You will or...", postac[0]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.herszt, "Okay, sorry sir. I will tell you everything, just please, spare my life...", startowe[7]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.herszt, "We were hired by your the eldest brother. He told us that you will be here and paid us for your death.", startowe[7]));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "What did you say? I don't believe you! ... You had a lot of time to devise better lie. Now die!", postac[0]));
		// The leader is passed with true here, just before the hero moves next to him and attacks.
		m.panel.RejestrJednostka(true, m.wrogie, startowe[7]);
		((AI) postac[0].GetComponent(typeof(AI))).KomendaRuch(new Vector2	(24.5f, 17.5f));
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.herszt, "But you promised me that you let me live...", startowe[7]));
		// Empty text with no speaker is sent, and its duration is not awaited.
		m.Tekst("", "", null);
		((AI) postac[0].GetComponent(typeof(AI))).AtakUstawienia(startowe[7]);
		// The attack routine runs on this component, while AtakUstawienia has already set its
		// target.
		StartCoroutine(((AI) postac[0].GetComponent(typeof(AI))).KomendaAtak());
		 // The wait scales with the attack speed, so a predkoscAtak of 1 gives 1.2 seconds before
		 // Usmiercenie.
		 yield return new UnityEngine.WaitForSeconds(((AI) postac[0].GetComponent(typeof(AI))).predkoscAtak*1.2f);
		m.Usmiercenie(startowe[7]);
		yield return new UnityEngine.WaitForSeconds(1);
		yield return new UnityEngine.WaitForSeconds(m.Tekst(m.arcio, "I never said that...", postac[0]));
		yield return new UnityEngine.WaitForSeconds(1);
		// Wygrana is called only after the last line and the one-second pause.
		m.Wygrana();
	}
}

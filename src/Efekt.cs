/*
 * Attaches a copy of the efekt prefab to a unit while this unit's AI has a target, retrying every
 * half second. RzucanieEfekt picks the target itself or else, through Poszukiwanie, a nearby unit
 * from the SI list, and NalozenieEfekt attaches the copy and starts the Misja coroutine named
 * after the prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Efekt : MonoBehaviour
{
    public int czas;
    public GameObject efekt;

    public virtual void Start()
    {
        StartCoroutine(RzucanieEfekt());
    }
    public virtual void NalozenieEfekt(Transform jednostka, string nazwa, Misja misja)
    {
        Transform obiekt = Instantiate(efekt).transform;
        obiekt.parent = jednostka;
        obiekt.localPosition = efekt.transform.position + new Vector3(0, 0, jednostka.GetComponent<BoxCollider>().center.z * 0.75f);
        // The copy carries the prefab's name, so Find in RzucanieEfekt and Poszukiwanie skips
        // units that already have it.
        obiekt.name = nazwa;
        misja.StartCoroutine(nazwa, obiekt.gameObject);
    }
    public virtual IEnumerator RzucanieEfekt()
    {
        bool wrogie = false;
        AI ai = GetComponent<AI>();
        Misja misja = ai.panel.misja;
        if (tag == "Wrogie") wrogie = true;
        // The list is fetched once, before the loop; wrogie is true when this object is tagged
        // Wrogie.
        List<Transform> lista = (ai.panel.misja.GetComponent(typeof(SI)) as SI).ZwracanieLista(wrogie);
        string nazwa = efekt.name;
        while (true)
        {
            if(ai.wrog)
            {
                Transform jednostka;
                if (ai.wrog.gameObject.layer == 9 && !ai.wrog.Find(nazwa)) jednostka = ai.wrog;
                else jednostka = Poszukiwanie(lista, nazwa);
                if (jednostka)
                {
                    NalozenieEfekt(jednostka, nazwa, misja);
                    // After an effect is attached, the next try comes czas seconds plus the 0.5 s
                    // below later.
                    yield return new WaitForSeconds(czas);
                }  
            }
            yield return new WaitForSeconds(0.5f);
        }
    } 
    public virtual Transform Poszukiwanie(List<Transform> lista, string nazwa)
    {
        Vector3 pozycja = transform.position;
        foreach(Transform jednostka in lista)
        {
            // The first unit in list order that is on layer 9, closer than 6 by x/y distance and
            // without the effect wins.
            if(jednostka && jednostka.gameObject.layer == 9 && !(Vector2.Distance(pozycja, jednostka.position) >= 6) && !jednostka.Find(nazwa))
            {
                return jednostka;
            }
        }
        return null;
    }
}

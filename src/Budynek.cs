/*
 * Sets up a building's ownership and grid footprint when it starts, and frees the footprint again
 * when Zniszczenie runs. Fire particles grow or disappear as AktualizacjaPlomienie receives health
 * values. ZmianaSiatka marks or clears the square of grid cells around the building's position.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[System.Serializable]
[AddComponentMenu("Budynek/Budynek")]
public class Budynek : MonoBehaviour
{
    public Vector2 rozmiar;
    [HideInInspector]
    public ParticleSystem plomienie;

    public virtual IEnumerator Start()
    {
        // If Dane's panel is not set yet, there is a one-frame wait before the panel is used.
        if (!((Dane)this.GetComponent(typeof(Dane))).panel)
            yield return new WaitForEndOfFrame();
        // Buildings not tagged "Wlasne" lose their Farma, and their Ratusz and Tartak are flagged
        // as not owned. Owned buildings add one to the panel's building count.
        if (this.tag != "Wlasne")
        {
            if ((Farma)this.GetComponent(typeof(Farma)))
                GameObject.Destroy(((Farma)this.GetComponent(typeof(Farma))));
            if ((Ratusz)this.GetComponent(typeof(Ratusz)))
                ((Ratusz)this.GetComponent(typeof(Ratusz))).wlasne = false;
            if ((Tartak)this.GetComponent(typeof(Tartak)))
                ((Tartak)this.GetComponent(typeof(Tartak))).wlasne = false;
        }
        else
            ((Dane)this.GetComponent(typeof(Dane))).panel.iloscBudynek = (((Dane)this.GetComponent(typeof(Dane))).panel.iloscBudynek + 1);
        ZmianaSiatka(true);
        // The collider's depth and its centre's z are both halved. Only the x and y extent stay
        // the same.
        BoxCollider box = this.GetComponent<BoxCollider>();
        Vector3 rozmiarBox = box.size;
        rozmiarBox.z = (box.size.z / 2);
        box.size = rozmiarBox;
        Vector3 srodek = box.center;
        srodek.z = (box.center.z / 2);
        box.center = srodek;

        yield break;
    }
    public virtual void Zniszczenie()
    {
        // Nothing happens without a panel or after the mission has ended (koniec).
        if (!((Dane)this.GetComponent(typeof(Dane))).panel || ((Dane)this.GetComponent(typeof(Dane))).panel.koniec)
            return;
        ZmianaSiatka(false);
        ((Dane)this.GetComponent(typeof(Dane))).panel.misja.StartCoroutine("BudynekDestrukcja", this.transform);
        if (this.tag == "Wlasne")
            ((Dane)this.GetComponent(typeof(Dane))).panel.IloscBudynek();
    }
    public virtual void OnDisable()
    {
        // Flames are hidden on disable unless zaglada is set.
        if (!((Dane)this.GetComponent(typeof(Dane))).zaglada && plomienie)
            plomienie.gameObject.SetActive(false);
    }
    public virtual void ZmianaSiatka(bool wynik)
    {
        Vector3 pozycja = this.transform.position;
        Siatka siatka = ((Siatka)((Dane)this.GetComponent(typeof(Dane))).panel.GetComponent(typeof(Siatka)));
        // Both offsets run from rozmiar.x to rozmiar.y inclusive. With rozmiar (-1, 1), a 3×3
        // block of cells is marked, from position - 1 to position + 1. The cast to int truncates.
        for (float m = rozmiar.x; m <= rozmiar.y; m += 1)
        {
            for (float q = rozmiar.x; q <= rozmiar.y; q += 1)
                siatka.AktualizacjaSiatka(((int)(pozycja.x + m)), ((int)(pozycja.y + q)), wynik);

        }
    }
    public virtual void AktualizacjaPlomienie(Panel panel, float zdrowie)
    {
        // Flames appear when health falls below 0.5. With rozmiar.y = 1 the scale is 1, and a
        // health of 0.2 gives a lifetime of (1 - 0.2) * 3 = 2.4 s. At 0.5 or above, any existing
        // flames are destroyed.
        if (!((zdrowie >= 0.5f)))
        {
            if (!plomienie)
            {
                plomienie = ((ParticleSystem)GameObject.Instantiate(panel.plomienie, this.transform.position, Quaternion.Euler(180, 0, 0)).GetComponent(typeof(ParticleSystem)));
                float skala = ((rozmiar.y + 1) / 2);
                plomienie.transform.localScale = new Vector3(skala, skala, 1);
                plomienie.transform.position = this.transform.position;
            }
            plomienie.startLifetime = ((1 - zdrowie) * 3);
        }
        else
            if (plomienie)
                GameObject.Destroy(plomienie.gameObject);
    }
}

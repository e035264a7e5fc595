/*
 * Calls panel.Atak with wartosc for colliders tagged "Wrogie" entering this object's trigger.
 */
using UnityEngine;

[System.Serializable]
public class Obrazenia : MonoBehaviour
{  public Panel panel;
   public float wartosc;
   public void OnTriggerEnter(Collider other)
   { if(other.tag=="Wrogie") panel.Atak(other.transform, wartosc, true);
   }
   }

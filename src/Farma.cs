/*
 * Adds zywnosc to the panel's food under index 3 on Start, and takes it back on destroy unless
 * Start never ran or panel.koniec is set.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Budynek/Farma")]
public class Farma : MonoBehaviour
{
    public bool dodano;
    public int zywnosc;
    
    public virtual void Start()
    {
        GetComponent<Dane>().panel.Zywnosc(3,zywnosc);
        dodano = true;
    }
    public virtual void OnDestroy()
    {
        if (dodano && GetComponent<Dane>().panel && !GetComponent<Dane>().panel.koniec) GetComponent<Dane>().panel.Zywnosc(3, -zywnosc);
    }
}

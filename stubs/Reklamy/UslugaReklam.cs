// A plain stand-in for the ad service, which is not rebuilt: it receives MarudnaStonka's "Reklama"
// message on the same object and prints the ad request instead of showing an ad.
using UnityEngine;

public class UslugaReklam : MonoBehaviour
{
    public int zadania;

    public void Reklama()
    {
        zadania++;
        Debug.Log("Ad requested (" + zadania + ")");
    }
}

using UnityEngine;

/// <summary>Scene 2, the support screen: its buttons call Pokazywanie's Zgoda, Ignor and Odmowa.</summary>
public static class Scena2
{
    public static void Buduj()
    {
        var kamera = Obiekt.Nowy("Main Camera", null, typeof(Camera), typeof(Pokazywanie));
        kamera.tag = "MainCamera";
        Obiekt.Tekst("Pytanie", Obiekt.Ui("Canvas", null).transform, "Support us?");
    }
}

using UnityEngine;

/// <summary>Scene 2, the support screen.</summary>
public static class Scena2
{
    public static void Buduj() { }
}

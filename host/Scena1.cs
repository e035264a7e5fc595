using System.Text;
using UnityEngine;

/// <summary>Scene 1, the game.</summary>
public static class Scena1
{
    public static void Buduj() { }
    public static void Pokaz(StringBuilder s) { }
}

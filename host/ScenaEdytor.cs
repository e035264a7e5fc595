using UnityEngine;

/// <summary>The map editor scene.</summary>
public static class ScenaEdytor
{
    public static void Buduj() { }
}

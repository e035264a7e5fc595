using UnityEngine;

public static partial class Zasoby
{
    static void RejestrujGre() { }
}

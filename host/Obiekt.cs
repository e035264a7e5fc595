using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Short ways to lay out a scene's objects, as Unity's scene files would hold them.</summary>
public static class Obiekt
{
    public static GameObject Nowy(string nazwa, Transform rodzic, params Type[] typy)
    {
        var g = new GameObject(nazwa, typy);
        if (rodzic) g.transform.SetParent(rodzic, false);
        return g;
    }

    /// <summary>A UI object (RectTransform, UI layer 5), active or not.</summary>
    public static GameObject Ui(string nazwa, Transform rodzic, bool aktywny, params Type[] typy)
    {
        var g = Nowy(nazwa, rodzic, Polacz(typeof(RectTransform), typy));
        g.layer = 5;
        g.SetActive(aktywny);
        return g;
    }
    public static GameObject Ui(string nazwa, Transform rodzic, params Type[] typy) => Ui(nazwa, rodzic, true, typy);

    public static Text Tekst(string nazwa, Transform rodzic, string tekst)
    {
        var t = Ui(nazwa, rodzic, typeof(Text)).GetComponent<Text>();
        t.text = tekst;
        return t;
    }

    static Type[] Polacz(Type t, Type[] typy)
    {
        var w = new Type[typy.Length + 1];
        w[0] = t;
        typy.CopyTo(w, 1);
        return w;
    }
}

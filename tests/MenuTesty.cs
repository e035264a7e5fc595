/*
 * Checks the main menu's windows, difficulty, mission list and back stack through commands against
 * the START scene. Okno finds the one active child of Canvas, so a check fails if none or several
 * windows show. Buttons are pressed with call commands. Pressing a locked, hidden or missing one
 * throws an ArgumentException, whose message the tests check.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTesty : Gra
{
    /// <summary>
    /// Single throws unless exactly one window is active.
    /// </summary>
    GameObject Okno() => Enumerable.Range(0, GameObject.Find("Canvas").transform.childCount)
        .Select(i => GameObject.Find("Canvas").transform.GetChild(i).gameObject).Single(g => g.activeSelf);

    [Fact]
    public void J1_WindowsOpenAndEscapeGoesBackThenLinkAndQuit()
    {
        Start();
        Assert.Equal("Glowna", Okno().name);
        Wpisz("call NoweOkno WyborMisja");
        Assert.Equal("WyborMisja", Okno().name);
        Wpisz("key Escape");
        Assert.Equal("Glowna", Okno().name);
        Assert.Contains("OpenURL: https://www.facebook.com/", Wpisz("call FaceBook"));
        Wpisz("call Wyjscie");
        Assert.True(Silnik.Zakonczono);
        BezBledow();
    }

    [Fact]
    public void J2_DifficultyCyclesWrapsAndSurvivesARestart()
    {
        Start();
        Text poziom = GameObject.Find("Poziom").GetComponent<Text>();
        Assert.Equal("Normal", poziom.text);
        // Four steps of +1 from Normal wrap through Hard, Tourist and Easy back to Normal.
        var widziane = new[] { 1, 1, 1, 1 }.Select(k => { Wpisz("call PoziomTrudnosci " + k); return poziom.text; }).ToArray();
        Assert.Equal(new[] { "Hard", "Tourist", "Easy", "Normal" }, widziane);
        // Two steps of -1 go Normal, Easy, Tourist, and the choice outlasts the restart.
        Wpisz("call PoziomTrudnosci -1", "call PoziomTrudnosci -1");
        Assert.Equal("Tourist", poziom.text);
        Start();
        Assert.Equal("Tourist", GameObject.Find("Poziom").GetComponent<Text>().text);
        BezBledow();
    }

    [Fact]
    public void J3_MissionButtonsInColumnsAndLockedAboveProgress()
    {
        // Sets the same prefs path that the constructor puts in PREFS.
        PlayerPrefs.Plik = System.IO.Path.Combine(folder, "prefs.txt");
        Start();
        // Progress 4 is written, and the second Start loads it.
        PlayerPrefs.SetInt("Misja", 4);
        Start();
        // The template button stays hidden until a chapter is listed.
        Wpisz("call NoweOkno WyborMisja");
        // The template button stays hidden, so pressing it is refused.
        Assert.Contains("Misja can't be pressed", Assert.Throws<System.ArgumentException>(() => Host.Wykonaj("call Gra Misja")).Message);
        Wpisz("key Escape", "call UstawianieOkna 0010");
        Transform arkusz = GameObject.Find("WyborMisja").transform;
        // Index 0 is skipped because it is the hidden template button.
        var przyciski = Enumerable.Range(1, arkusz.childCount - 1).Select(arkusz.GetChild).Where(t => t.gameObject.activeSelf).ToList();
        Assert.Equal(10, przyciski.Count);
        Assert.Equal("Mission 1", przyciski[0].GetComponentInChildren<Text>().text);
        // seven to a column, then the next column
        Assert.Equal(new[] { -2f, 2f }, przyciski.Select(p => p.localPosition.x).Distinct().ToArray());
        foreach (Transform p in przyciski)
        {
            // A button is locked when its name, read as a number, is above the saved progress 4.
            // Locked buttons are half transparent and ignore raycasts.
            bool zablokowana = int.Parse(p.name) > 4;
            Assert.Equal(zablokowana ? 0.5f : 1f, p.GetComponent<Image>().color.a);
            Assert.Equal(!zablokowana, p.GetComponent<Image>().raycastTarget);
        }
        // A locked button and a name the list doesn't hold are refused; an open one starts its mission.
        Assert.Contains("5 can't be pressed", Assert.Throws<System.ArgumentException>(() => Host.Wykonaj("call Gra 5")).Message);
        // A name the list doesn't hold gets a different message from a locked button.
        Assert.Contains("No object named 10", Assert.Throws<System.ArgumentException>(() => Host.Wykonaj("call Gra 10")).Message);
        // The scene is still 0 after both refusals; only the open button loads scene 1.
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("LoadScene: 1", Wpisz("call Gra 4"));
        BezBledow();
    }

    [Fact]
    public void BackStackNeverHoldsAWindowTwice()
    {
        Start();
        // Each window is opened twice yet must appear once in aktywnosc; three Escapes then empty
        // it.
        Wpisz("call NoweOkno WyborMisja", "call NoweOkno Glowna", "call NoweOkno WyborMisja", "call NoweOkno Glowna");
        var menu = Skrypt<MenuGlowne>();
        Assert.Equal(menu.aktywnosc.Count, menu.aktywnosc.Distinct().Count());
        Wpisz("key Escape", "key Escape", "key Escape");
        Assert.Empty(menu.aktywnosc);
        BezBledow();
    }
}

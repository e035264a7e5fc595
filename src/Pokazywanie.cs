/*
 * Prompt buttons: each marks the prompt shown and returns to the menu's stored scene; one also
 * opens a page, another stores a refusal flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Pokazywanie : MonoBehaviour {
public void Koniec() {
MenuGlowne.pokazano = true;
SceneManager.LoadScene(MenuGlowne.scena);}

public void Zgoda() {
Application.OpenURL("https://www.indiegogo.com/projects/example-project");
Koniec();
}

public void Ignor() {
Koniec();
}

public void Odmowa() {
PlayerPrefs.SetInt("Pokazywanie",1);
Koniec();
}
}

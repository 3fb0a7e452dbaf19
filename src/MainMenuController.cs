/*
 * Main menu actions: start the game scene, toggle the credits panel and quit. Button selection is
 * set explicitly so a controller has focus on the visible screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public GameObject creditsScreen;
    public Button firstSelectedButton;
    public Button creditSelectedButton;

    private void Start() {
        firstSelectedButton.Select();
    }

    public void StartNewGame() {
        // Loads the scene with build index 1.
        SceneManager.LoadScene(1);
    }
    public void ShowCredits(bool show) {
        creditsScreen.SetActive(show);
        // Moving selection keeps navigation on the buttons of whichever panel is showing.
        if (show)
            creditSelectedButton.Select();
        else
            firstSelectedButton.Select();
    }

    public void QuitGame() {
        Application.Quit();
    }
}

/*
 * Handles the fight scene's pause menu, which Escape or a button toggles. Opening the menu sets
 * the time scale to 0 and closing it sets it back to 1, which freezes or resumes time-based fight
 * logic. The menu also offers quit and return to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Fight_Scene_UI : MonoBehaviour
{

    
    public GameObject fightEndDialog;
    public GameObject PauseMenu;
    

    public void CloseEndFightDialog() {
        fightEndDialog.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Loading this scene always starts at normal speed, even if a pause elsewhere left the
        // time scale at 0.
        Time.timeScale = 1.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            toggleMenu();
        }
    }

    public void toggleMenu() {
        PauseMenu.SetActive(!PauseMenu.activeSelf);
        // The menu state and the time scale flip together, so they match as long as only this
        // method changes both.
        if (Time.timeScale == 1.0f) {
            Time.timeScale = 0.0f;
        }
        else {
            Time.timeScale = 1.0f;
        }
        

    }

    public void quitGame() {
        Application.Quit();
    }

    public void MainMenu() {
        SceneManager.LoadScene("Main_Menu");
    }
}

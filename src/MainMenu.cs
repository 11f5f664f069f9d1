/*
 * Main menu buttons: start the team builder, quit, or show or hide the credits panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{

    public GameObject credits;

    // Start is called before the first frame update
    void Start()
    {
        
    }


    public void startGame() {
        SceneManager.LoadScene("Test_Teambuilder");
    }
    public void quitGame() {
        Application.Quit();
    }

    public void setCredits() {
        credits.SetActive(!credits.activeSelf);
    }


}

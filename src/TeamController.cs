/*
 * Runs the team-building scene. Start shows reputation and round and fills the shop, giving each
 * unit type stock based on reputation. Units are dragged from the shop into blue and red zones.
 * buildTeams reads the placed tokens' IDs into GameController, opens the gate and loads the fight
 * scene. The controller also tracks which zone the pointer is over for ShopUnit and handles the
 * pause menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class TeamController : MonoBehaviour
{

    int maxOfEachUnit = 6;

    /// <summary>
    /// Set by TeamZone on pointer enter and cleared on exit, so it is null when the pointer is over
    /// no zone.
    /// </summary>
    GameObject zoneOver;

    public Text repText;
    public Text roundText;

    public GameObject blueTeam;
    public GameObject redTeam;

    public List<GameObject> storeObjects;

    public GameObject store;

    public Gate gate;

    public GameObject PauseMenu;

    void Start() {
        float rep = GameController.getReputation();

        // Reputation is shown rounded down.
        repText.text = Mathf.Floor(rep).ToString();
        roundText.text = GameController.getRound().ToString();

        Time.timeScale = 1.0f;

        

        foreach (GameObject s in storeObjects) {
            GameObject newStoreObject = Instantiate(s);
            newStoreObject.transform.SetParent(store.transform);
            ShopUnit shopUnit = newStoreObject.GetComponent<ShopUnit>();

            int minimumReputation = shopUnit.minimumReputation;
            if (minimumReputation <= rep)
            {
                // Two units plus one for every 20 reputation above the threshold, capped at 6.
                // With rep 75 and a threshold of 20 this gives 55 / 20 = 2, so 4 units; rep 200
                // with threshold 0 is capped at 6.
                int quan = Mathf.Min(((int)((rep - minimumReputation) / 20)) + 2, maxOfEachUnit);
                shopUnit.setQuantity(quan);
            }
            else {
                shopUnit.setQuantity(0);
            }
        }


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
        if (Time.timeScale == 1.0f)
        {
            Time.timeScale = 0.0f;
        }
        else
        {
            Time.timeScale = 1.0f;
        }


    }

    public void quitGame() {
        Application.Quit();
    }

    public void MainMenu() {
        SceneManager.LoadScene("Main_Menu");
    }

    IEnumerator Wait() {

        gate.moveGates();
        // The two-second wait matches the gate's two-second movement. It runs on scaled time, so
        // pausing delays it.
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene("Fight_Scene");
    }

    public void buildTeams() {
        List<int> blue = new List<int>();
        List<int> red = new List<int>();
        foreach (Transform u in blueTeam.transform) {
            // Each child of a team object must have a UnitToken; its unitID becomes a prefab index
            // in the fight scene.
            blue.Add(u.GetComponent<UnitToken>().unitID);
        }
        foreach (Transform u in redTeam.transform)
        {
            red.Add(u.GetComponent<UnitToken>().unitID);
        }
        // Nothing happens unless both teams have at least one unit.
        if (blue.Count > 0 && red.Count > 0) {
            GameController.setBlueTeam(blue);
            GameController.setRedTeam(red);
            StartCoroutine(Wait());
        }
    }

    public void setZone(GameObject newObj) {
        zoneOver = newObj;
    }

    public GameObject getZone() {
        return zoneOver;
    }
}

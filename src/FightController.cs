/*
 * Runs a fight scene. Start spawns both teams from the prefab indices stored in GameController and
 * spaces them along a diagonal. It then fills each Team's list and sets the two teams against each
 * other. Combatants report their power through their Team into the running totals. When one Team
 * finds its enemy wiped out it calls victory, which turns the power totals and bonus reputation
 * into a reward. victory then moves to the next round or, after the last round, back to the main
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FightController : MonoBehaviour
{
    public GameObject redTeam;
    public GameObject blueTeam;

    public List<GameObject> prefabs;

    public float width;

    public float redPower;
    public float bluePower;

    /// <summary>
    /// Bonus reputation from bard attacks and prisoner deaths on either side; it is added to the
    /// winner's reward.
    /// </summary>
    float extraRep = 0;

    int blueNumPowerDone;
    int redNumPowerDone;
    bool loaded;

    // Start is called before the first frame update
    void Start()
    {
        List<int> redIDs = GameController.getRedTeam();
        List<int> blueIDs = GameController.getBlueTeam();

        redPower = 0;
        bluePower = 0;

        

        for (int i = 0; i < redIDs.Count; i++) {
            // Each stored ID is used directly as an index into prefabs, so it must be a valid
            // index.
            GameObject newCharacter = Instantiate(prefabs[redIDs[i]]);
            // The prefab's own local position and scale are kept and applied again after
            // reparenting, so they end up relative to the team object.
            Vector3 unfixedPos = newCharacter.transform.localPosition;
            Vector3 unfixedScale = newCharacter.transform.localScale;
            newCharacter.transform.localScale = Vector3.one;
            newCharacter.transform.SetParent(redTeam.transform);
            // Later units get a higher sorting order and draw over earlier ones.
            newCharacter.GetComponent<SpriteRenderer>().sortingOrder = 10 + i;


            // Spreads units evenly around the centre: width 10 with three units gives offsets
            // -2.5, 0 and 2.5. The next line turns these into shifts of (2.5, 1), (0, 0) and
            // (-2.5, -1).
            float offset = (width * (i + 1) / (redIDs.Count + 1)) - width / 2;
            newCharacter.transform.localPosition = unfixedPos + new Vector3(-offset, -offset * .4f, 0);
            newCharacter.transform.localScale = unfixedScale;
        }
        
        for (int i = 0; i < blueIDs.Count; i++) {
            GameObject newCharacter = Instantiate(prefabs[blueIDs[i]]);
            Vector3 unfixedPos = newCharacter.transform.localPosition;
            Vector3 unfixedScale = newCharacter.transform.localScale;
            newCharacter.transform.localScale = Vector3.one;
            newCharacter.transform.SetParent(blueTeam.transform);
            newCharacter.GetComponent<SpriteRenderer>().sortingOrder = 10 + i;

            float offset = (width * (i + 1) / (blueIDs.Count + 1)) - width / 2;
            newCharacter.transform.localPosition = unfixedPos + new Vector3(-offset, -offset * .4f, 0);
            newCharacter.transform.localScale = unfixedScale;
            
        }

        Team blue = blueTeam.GetComponent<Team>();
        Team red = redTeam.GetComponent<Team>();
        // Both lists must be filled before initCombatants, which walks these lists.
        red.initList();
        blue.initList();
        
        red.initCombatants(blue);
        blue.initCombatants(red);
    }

    public void Update() {
        // Loading counts as finished once every child of both teams has reported its power through
        // updateTeamPower.
        if (!loaded && redNumPowerDone >= redTeam.transform.childCount && blueNumPowerDone >= blueTeam.transform.childCount) {
            print("FINISHED LOADING");
            loaded = true;
        }
    }

    public void victory(bool isBlue) {
        GameController.addReputation(reputation(isBlue));
        GameController.increaseRound();
        // The round is advanced before this check, so starting from round 1, the ninth victory
        // brings it to 10 and ends the game.
        if (GameController.getRound() >= 10) {
            GameController.resetGame();
            SceneManager.LoadScene("Main_Menu");
        }
        else {
            SceneManager.LoadScene("Test_Teambuilder");
        }
    }

    /// <summary>
    /// Rebuilds both totals from scratch using each child's stored power. This is separate from the
    /// running sums kept by updateTeamPower.
    /// </summary>
    public void calculatePower() {
        int redCount = redTeam.transform.childCount;
        redPower = 0;

        for (int i = 0; i < redCount; i++) {
            float power = redTeam.transform.GetChild(i).gameObject.GetComponent<Combatant>().power;
            redPower += power;
            
        }

        int blueCount = blueTeam.transform.childCount;
        bluePower = 0;

        for (int i = 0; i < blueCount; i++) {
            float power = blueTeam.transform.GetChild(i).gameObject.GetComponent<Combatant>().power;
            bluePower += power;
            
        }

        print(redPower);
        print(bluePower);
    }

    public float reputation(bool isBlue) {
        float totalPower = bluePower + redPower;
        float teamPower;
        if (isBlue) {
            teamPower = bluePower;
        }
        else {
            teamPower = redPower;
        }
        // Total power squared over the winner's power, so weaker winners earn more. With blue 2
        // and red 6, a blue win gives 64 / 2 = 32 and a red win gives 64 / 6, about 10.7.
        return Mathf.Pow(totalPower, 2f) / teamPower + extraRep;
    }


    public void updateTeamPower(float power, bool isBlue) {
        if (isBlue) {
            bluePower += power;
            blueNumPowerDone++;
        }
        else {
            redPower += power;
            redNumPowerDone++;
        }
    }

    public void addReputation(float rep) {
        extraRep += rep;
    }

}

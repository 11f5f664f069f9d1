/*
 * Holds one side's combatants during a fight. initList collects them from the child objects, and
 * initCombatants points each one at the enemy Team and starts them fighting. getRandomCombatant
 * serves targets to the enemy and drops dead fighters as it finds them. An empty list marks the
 * team allDead, and the next Update calls victory for the opposing side.
 */
using System.Collections.Generic;
using UnityEngine;

public class Team : MonoBehaviour
{
    public List<Combatant> combatants;
    public bool allDead = false;

    public bool isBlue;

    FightController fightController;

    // Start is called before the first frame update
    void Start()
    {
        fightController = GameObject.Find("FightController").GetComponent<FightController>();
    }

    // Update is called once per frame
    void Update()
    {

        if (allDead)
        {
            // The winner is the opposing side, so the flag is inverted.
            fightController.victory(!isBlue);
        }
    }

    public void initList() {
        int siblings = transform.childCount;
        for (int i = 0; i < siblings; i++) {
            // Every child must carry a Combatant.
            combatants.Add(transform.GetChild(i).GetComponent<Combatant>());
        }
    }

    public void initCombatants(Team enemyTeam) {
        foreach (Combatant c in combatants) {
            c.enemyTeam = enemyTeam;
            c.team = this;
            c.isFighting = true;
        }
    }

    public Combatant getRandomCombatant() {
        bool found = false;
        Combatant target = null;

        // Dead fighters are removed only when drawn, and the loop draws again until it finds a
        // living one or the list runs out.
        while (!found) {
            if (combatants.Count == 0) {
                allDead = true;
                return null;
            }
            else {
                target = combatants[Random.Range(0, combatants.Count)];
                if (target.isDead)
                {
                    combatants.Remove(target);
                }
                else
                {
                    found = true;
                }
            }
        }

        return target;
    }

    public void updateTeamPower(float power) {
        fightController.updateTeamPower(power, isBlue);
    }

    public void addReputation(float rep) {
        fightController.addReputation(rep);
    }
}

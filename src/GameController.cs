/*
 * Static state that persists across scene loads. The team builder stores both teams' unit IDs
 * here, and the fight scene reads them back. The end of a fight adds reputation and advances the
 * round.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameController
{

    /// <summary>
    /// Both team lists stay null until a setter runs; the getters return the stored list itself,
    /// and printTeams needs both set.
    /// </summary>
    private static List<int> blueTeam;
    private static List<int> redTeam;

    private static float Reputation = 0;

    /// <summary>
    /// Rounds count from 1; the music picks its track from the current round.
    /// </summary>
    private static int Round = 1;

    public static float getReputation() {
        return Reputation;
    }

    public static void addReputation(float newRep) {
        Reputation += newRep;
    }

    public static int getRound() {
        return Round;
    }

    public static void increaseRound() {
        Round++;
    }

    /// <summary>
    /// Called when a game ends, so the next one starts at round 1 with no reputation.
    /// </summary>
    public static void resetGame() {
        Reputation = 0;
        Round = 1;
    }

    public static List<int> getBlueTeam() {
        return blueTeam;
    }

    public static void setBlueTeam(List<int> newBlue) {
        blueTeam = newBlue;
    }
    
    public static List<int> getRedTeam() {
        return redTeam;
    }

    public static void setRedTeam(List<int> newRed) {
        redTeam = newRed;
    }

    public static void printTeams() {
        foreach (int i in blueTeam)
        {
            Debug.Log(i.ToString());
        }
        foreach (int i in redTeam)
        {
            Debug.Log(i.ToString());
        }

    }
    

}

/*
 * Drives the game only through Host.Run commands, then checks scene objects, component fields, the
 * static GameController state and the captured console text. xUnit builds a new instance for each
 * test, so the constructor resets the static game state, time scale and quit flag before every
 * test. It then points the console at a fresh writer and opens the main menu. Scene, time and
 * input all live in statics shared across tests, so parallel runs are turned off for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays from a fresh main menu through the host, as a player does.
public class GameTests
{
    readonly StringWriter output = new StringWriter();

    public GameTests() {
        GameController.resetGame();
        GameController.setBlueTeam(null);
        GameController.setRedTeam(null);
        Time.timeScale = 1;
        Application.quitting = false;
        // Redirected before Host.Start, so the first scene header and every later print reach
        // output, which tests search for words such as CRIT.
        Console.SetOut(output);
        Host.Start();
    }

    static void Play(params string[] lines) {
        foreach (string line in lines) {
            Host.Run(line);
        }
    }

    static T Get<T>(string name) {
        return GameObject.Find(name).GetComponent<T>();
    }

    static int[] Stock() {
        // Quantities in the Store's child order, which the tests read as unit IDs 0 to 3.
        return GameObject.Find("Store").transform.Cast<Transform>().Select(t => t.GetComponent<ShopUnit>().getQuantity()).ToArray();
    }

    static FightController ToFight(params string[] drags) {
        Play("press MainMenu startGame");
        Play(drags);
        Play("press TeamController buildTeams");
        // Waits up to 200 single frames, four seconds, for the fight scene to load; if it never
        // loads, the test fails in Get.
        for (int frame = 0; frame < 200 && SceneManager.sceneName != "Fight_Scene"; frame++) {
            Play("wait 0.02");
        }
        return Get<FightController>("FightController");
    }

    static Combatant Unit(string team, int index) {
        return GameObject.Find(team).transform.GetChild(index).GetComponent<Combatant>();
    }

    [Fact]
    public void MainMenuTogglesCreditsAndStartsTheTeamBuilder() {
        Play("press MainMenu setCredits");
        Assert.NotNull(GameObject.Find("Credits"));
        Play("press MainMenu setCredits");
        Assert.Null(GameObject.Find("Credits"));
        Play("press MainMenu startGame");
        Assert.Equal("Test_Teambuilder", SceneManager.sceneName);
    }

    [Fact]
    public void QuitEndsTheGameFromEachMenu() {
        Play("press MainMenu quitGame");
        Assert.True(Application.quitting);
        Application.quitting = false;
        Host.Start();
        Play("press MainMenu startGame", "press TeamController quitGame");
        Assert.True(Application.quitting);
        Application.quitting = false;
        Host.Start();
        ToFight("drag 0 Blue", "drag 0 Red");
        Play("press FightUI quitGame");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void TeamBuilderShowsReputationRoundAndStock() {
        Play("press MainMenu startGame");
        // At reputation 0, the three free units stock 2 each; the Dummy, which needs 20, stocks 0
        // and has a grey image.
        Assert.Equal(new[] { 2, 2, 2, 0 }, Stock());
        Assert.Equal(Color.grey, Get<Image>("Dummy").color);
        Assert.Equal(Color.white, Get<Image>("Knight").color);
        // After 65.5 reputation and round 2, the text shows 65 and stock rises to 5, 5, 5, 4.
        // Reloading the team builder is what rereads the static state.
        GameController.addReputation(65.5f);
        GameController.increaseRound();
        Play("press TeamController MainMenu", "press MainMenu startGame");
        Assert.Equal("65", Get<TeamController>("TeamController").repText.text);
        Assert.Equal("2", Get<TeamController>("TeamController").roundText.text);
        Assert.Equal(new[] { 5, 5, 5, 4 }, Stock());
        GameController.addReputation(40);
        Play("press TeamController MainMenu", "press MainMenu startGame");
        Assert.Equal(new[] { 6, 6, 6, 6 }, Stock());
    }

    [Fact]
    public void DraggedUnitsLandInAZoneOfAtMostEight() {
        GameController.addReputation(100);
        // The Canvas keeps its five children (Reputation, Round, Blue, Red and Store), so the drop
        // on none leaves nothing behind.
        Play("press MainMenu startGame", "drag 0 Blue", "drag 0 none");
        Transform blue = GameObject.Find("Blue").transform;
        Assert.Equal(0, blue.GetChild(0).GetComponent<UnitToken>().unitID);
        Assert.Equal(1, blue.GetComponent<TeamZone>().getUnitCount());
        Assert.Equal(5, Stock()[0]);
        Assert.Equal(5, GameObject.Find("Canvas").transform.childCount);
        // Five more Knights bring Blue to six and Knight stock to 0. Only two of the three Bards
        // fit under the cap of eight, leaving Bard stock at 4.
        Play(Enumerable.Repeat("drag 0 Blue", 5).Concat(Enumerable.Repeat("drag 1 Blue", 3)).ToArray());
        Assert.Equal(8, blue.childCount);
        Assert.Equal(new[] { 0, 4 }, Stock()[..2]);
        Play("drag 0 Red");
        Assert.Equal(0, GameObject.Find("Red").transform.childCount);
        Assert.Equal(5, GameObject.Find("Canvas").transform.childCount);
    }

    [Fact]
    public void ClickingATokenReturnsItToTheShop() {
        // Clicking index 0 returns the Knight. The Prisoner moves up to index 0, Knight stock is
        // back at 2, and Prisoner stock stays at 1.
        Play("press MainMenu startGame", "drag 0 Blue", "drag 2 Blue", "click Blue 0");
        Transform blue = GameObject.Find("Blue").transform;
        Assert.Equal(2, blue.GetChild(0).GetComponent<UnitToken>().unitID);
        Assert.Equal(1, blue.childCount);
        Assert.Equal(1, blue.GetComponent<TeamZone>().getUnitCount());
        Assert.Equal(new[] { 2, 2, 1, 0 }, Stock());
    }

    [Fact]
    public void FightButtonStoresTeamsRaisesTheGateAndLoadsTheFight() {
        // With only Blue filled, the press neither loads the fight nor moves the gate in three
        // seconds. With both filled, the press and 99 frames leave the gate near 160; five frames
        // later the fight has loaded, and each team lists unit IDs in drag order.
        Play("press MainMenu startGame", "drag 2 Blue", "press TeamController buildTeams", "wait 3");
        Assert.Equal("Test_Teambuilder", SceneManager.sceneName);
        Assert.Equal(0, GameObject.Find("Gate").transform.position.y);
        Play("drag 0 Blue", "drag 1 Red", "press TeamController buildTeams", "wait 1.98");
        Assert.Equal("Test_Teambuilder", SceneManager.sceneName);
        Assert.InRange(GameObject.Find("Gate").transform.position.y, 158f, 162f);
        Play("wait 0.1");
        Assert.Equal("Fight_Scene", SceneManager.sceneName);
        Assert.Equal(new[] { 2, 0 }, GameController.getBlueTeam());
        Assert.Equal(new[] { 1 }, GameController.getRedTeam());
    }

    [Fact]
    public void EscapePausesAndMainMenuLeaves() {
        // Escape pauses with time scale 0 and toggleMenu resumes. Leaving for the main menu from a
        // pause restores scale 1.
        Play("press MainMenu startGame", "key Escape");
        Assert.NotNull(GameObject.Find("PauseMenu"));
        Assert.Equal(0, Time.timeScale);
        Play("press TeamController toggleMenu");
        Assert.Null(GameObject.Find("PauseMenu"));
        Assert.Equal(1, Time.timeScale);
        Play("key Escape", "press TeamController MainMenu", "press MainMenu startGame");
        Assert.Equal(1, Time.timeScale);
        ToFight("drag 0 Blue", "drag 0 Red");
        // While paused, deltaTime is zero, so three seconds of frames leave the Red unit's colour
        // white.
        Play("key Escape", "wait 3");
        Assert.NotNull(GameObject.Find("PauseMenu"));
        Assert.Equal(Color.white, Unit("Red", 0).GetComponent<SpriteRenderer>().color);
        Play("key Escape");
        Assert.Equal(1, Time.timeScale);
        Play("key Escape", "press FightUI MainMenu");
        Assert.Equal("Main_Menu", SceneManager.sceneName);
    }

    [Fact]
    public void TheWeakerWinnerEarnsReputationAndTheRoundGoesOn() {
        GameController.addReputation(20);
        FightController fight = ToFight("drag 0 Blue", "drag 2 Blue", "drag 3 Red");
        Assert.Contains("FINISHED LOADING", output.ToString());
        // Blue's power is 1.9 + 50/60 and Red's is 1. The second Blue unit stands at (-5/3, -2/3)
        // with sorting order 11.
        Assert.Equal(1.9 + 50 / 60.0, fight.bluePower, 4);
        Assert.Equal(1, fight.redPower, 4);
        Transform prisoner = Unit("Blue", 1).transform;
        Assert.Equal(-5 / 3f, prisoner.localPosition.x, 4);
        Assert.Equal(-2 / 3f, prisoner.localPosition.y, 4);
        Assert.Equal(11, prisoner.GetComponent<SpriteRenderer>().sortingOrder);
        Combatant dummy = Unit("Red", 0);
        Play("wait 1.1");
        Assert.InRange(dummy.GetComponent<SpriteRenderer>().color.g, 0, 0.99f);
        Play("wait 60");
        Assert.True(dummy.isDead);
        Assert.Equal("Dead", dummy.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Test_Teambuilder", SceneManager.sceneName);
        Assert.Equal(2, GameController.getRound());
        // One win moves to round 2 and adds total squared over the winner's power, with total 2.9
        // + 5/6 = bluePower + redPower. A weaker winner therefore earns more.
        Assert.Equal(20 + Math.Pow(2.9 + 5 / 6.0, 2) / (1.9 + 5 / 6.0), GameController.getReputation(), 3);
        // Seven calls lift the round from 2 to 9. The fight after that ends on the main menu, and
        // a new game starts at reputation 0, round 1.
        for (int round = 2; round < 9; round++) {
            GameController.increaseRound();
        }
        ToFight("drag 0 Blue", "drag 1 Red");
        Play("wait 60");
        Assert.Equal("Main_Menu", SceneManager.sceneName);
        Play("press MainMenu startGame");
        Assert.Equal("0", Get<TeamController>("TeamController").repText.text);
        Assert.Equal("1", Get<TeamController>("TeamController").roundText.text);
    }

    [Fact]
    public void CalculatePowerRebuildsBothTotals() {
        FightController fight = ToFight("drag 0 Blue", "drag 1 Red");
        fight.bluePower = 0;
        fight.redPower = 0;
        Play("press FightController calculatePower");
        // Recomputed from zero, the Knight alone gives 1.9 and the Bard 1.9 - 38/60.
        Assert.Equal(1.9, fight.bluePower, 4);
        Assert.Equal(1.9 - 38 / 60.0, fight.redPower, 4);
    }

    [Fact]
    public void EndFightDialogCloses() {
        ToFight("drag 0 Blue", "drag 0 Red");
        Assert.NotNull(GameObject.Find("FightEndDialog"));
        Play("press FightUI CloseEndFightDialog");
        Assert.Null(GameObject.Find("FightEndDialog"));
    }

    [Fact]
    public void MusicPlaysTheRoundsClip() {
        Play("press MainMenu startGame");
        AudioSource source = Get<AudioSource>("Music");
        Assert.Equal("Song1", source.clip.name);
        Assert.True(source.loop && source.isPlaying);
        for (int round = 1; round < 10; round++) {
            GameController.increaseRound();
        }
        Play("press TeamController MainMenu", "press MainMenu startGame");
        Assert.Equal("Song9", Get<AudioSource>("Music").clip.name);
    }

    [Fact]
    public void CritsTripleDamageAndBardsEarnAHit() {
        FightController fight = ToFight("drag 1 Blue", "drag 2 Red");
        Combatant bard = Unit("Blue", 0);
        // Crit chance 1 makes the Bard's first hit a crit, leaving the Prisoner's green between
        // 0.4 and 0.7. Blue's reputation is total squared over Blue's power, plus 2.
        bard.critChance = 1;
        Play("wait 1.1");
        Assert.Contains("CRIT", output.ToString());
        Assert.InRange(Unit("Red", 0).GetComponent<SpriteRenderer>().color.g, 0.4f, 0.7f);
        float total = fight.bluePower + fight.redPower;
        Assert.Equal(total * total / fight.bluePower + 2, fight.reputation(true), 4);
    }

    [Fact]
    public void HpOfExactlyZeroLeavesAUnitAliveAndADeadPrisonerPaysOnce() {
        ToFight("drag 0 Blue", "drag 0 Blue", "drag 2 Red");
        Combatant prisoner = Unit("Red", 0);
        foreach (Combatant knight in new[] { Unit("Blue", 0), Unit("Blue", 1) }) {
            // With dice 0 on both sides, the loop stops once the Prisoner's green reaches 0,
            // within 2000 frames. Hp of exactly 0 must keep it alive until the next hit.
            knight.dice = 0;
            knight.critChance = 0;
        }
        prisoner.dice = 0;
        for (int frame = 0; frame < 2000 && prisoner.GetComponent<SpriteRenderer>().color.g > 0; frame++) {
            Play("wait 0.02");
        }
        Assert.False(prisoner.isDead);
        Play("wait 1.1");
        Assert.True(prisoner.isDead);
        Play("wait 1.1");
        // Split yields two parts only for exactly one MURDER, so the dead Prisoner pays once:
        // reputation is (3.8 + 5/6)² / 3.8 + 10.
        Assert.Equal(2, output.ToString().Split("MURDER").Length);
        Assert.Equal(Math.Pow(3.8 + 5 / 6.0, 2) / 3.8 + 10, GameController.getReputation(), 3);
    }
}

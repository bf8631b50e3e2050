using UnityEngine;
using Xunit;

/// <summary>The first run's tutorial game on its course in the scene, played from a fresh save.</summary>
public class TutorialTests
{
    [Fact]
    public void HintedSwipesClearTheCourseAndTheFirstChestAfterItGivesTheTutorialChestAndMenuTutorial()
    {
        Boot.ToMenu(Boot.NewPrefs());
        Program.Command("click UIManager.MenuOnPlayClicked");
        Program.Wait(3f);
        Assert.Equal(LocalizationManager.i.GetText(LString.TUT_WELCOME), UIManager.i.txtGameTutorial.text);
        PlayerController p = UIManager.i.player;
        // Each zone slows time almost to a stop until the hinted swipe; phase 6 (tilt) goes on by itself.
        string[] swipes = { "right", "up", "up", "down", "left", "down", null, "up" };
        for (int phase = 0; phase < swipes.Length; phase++)
        {
            for (int n = 0; n < 100 && !p.SLOWING_DOWN; n++) Program.Wait(0.1f);
            Assert.Equal(phase, p.tutorialPhase);
            Program.Wait(2f);
            if (phase == 0)
            {
                Assert.True(Time.timeScale < 0.01f);
                Program.Command("swipe left");
            }
            if (swipes[phase] != null) Program.Command("swipe " + swipes[phase]);
            Program.Wait(0.5f);
            Assert.Equal(phase + 1, p.tutorialPhase);
            Assert.Contains("running=True", Program.Status());
        }
        Assert.Equal(0.5f, Time.timeScale);
        // On past the course: jump the spikes and take the turns until the first chest.
        for (int n = 0; n < 900 && p.playerFoundChest == CHEST_LEVEL.NONE; n++)
        {
            Program.Wait(0.05f);
            float along = Vector3.Distance(p.trParent.position, p.currPlatf.transform.position);
            if (p.CAN_SWIPE_ROTATE) Program.Command(p.currPlatf.transform.localScale.x < 0 ? "swipe left" : "swipe right");
            else if (p.currPlatf.patternAttached != null && p.currPlatf.patternAttached.obstacleSpikePositions.Length > 0 && along > 13.5f && along < 14.2f) Program.Command("swipe up");
        }
        Assert.True(X.i.TUTORIAL_GAME_2);
        Assert.NotEqual(CHEST_LEVEL.NONE, p.playerFoundChest);
        Program.Wait(5f);
        Assert.Equal(PLAYER_MOVEMENT.DEAD, p.playerMovementState);
        Program.Command("key escape");
        Program.Wait(2f);
        Program.Command("click UIManager.GameOnOverlayClicked");
        Program.Wait(3f);
        Assert.True(X.i.tutorialAbsolved);
        Assert.Single(X.i.chests);
        Assert.Equal(1, UIManager.i.menuTutorialPhase);
        Assert.True(UIManager.i.menuTutorialObj.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ADeathWhileAZoneSlowsTimeDownBringsBackNormalTimeAndTheReplaySlowsDownAgain()
    {
        Boot.ToMenu(Boot.NewPrefs());
        Program.Command("click UIManager.MenuOnPlayClicked");
        PlayerController p = UIManager.i.player;
        for (int n = 0; n < 100 && !p.SLOWING_DOWN; n++) Program.Wait(0.1f);
        Program.Wait(0.2f);
        // An obstacle's hit while the zone's slow-down is still going.
        p.DieSpecially(false);
        Program.Wait(3f);
        Assert.Equal(1f, Time.timeScale);
        // The tutorial game is played again, and its first zone slows down again.
        Program.Command("key escape");
        Program.Wait(2f);
        Program.Command("click UIManager.GameOnOverlayClicked");
        Program.Wait(3f);
        Program.Command("click UIManager.MenuOnPlayClicked");
        for (int n = 0; n < 100 && !p.SLOWING_DOWN; n++) Program.Wait(0.1f);
        Program.Wait(2f);
        Assert.True(Time.timeScale < 0.01f);
    }
}

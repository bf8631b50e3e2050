using Xunit;

/// <summary>The run as the example plays it: the menu tutorial is clicked through, then Play.</summary>
public class RunTests
{
    static void StartRun(int seed = 1)
    {
        Program.Start("game", Boot.NewPrefs(), seed);
        Program.Wait(10f);
        for (int n = 0; n < 10; n++) Program.Command("click UIManager.ShowTutorialPhase");
        Program.Command("click UIManager.MenuOnPlayClicked");
    }

    [Fact]
    public void RunCollectsCoinsAndDiesOnTheSpikeWithoutAJump()
    {
        StartRun();
        Program.Wait(7f);
        Assert.Equal(PLAYER_MOVEMENT.DEAD, UIManager.i.player.playerMovementState);
        Assert.Matches("running=False score=70 distance=50 runCoins=5$", Program.Status());
    }

    [Fact]
    public void JumpClearsTheSpikeAndTwoTripsKill()
    {
        StartRun();
        Program.Wait(4f);
        Program.Command("swipe up");
        Program.Wait(1.5f);
        Assert.Contains("running=True", Program.Status());
        Program.Command("swipe left");
        Program.Command("swipe left");
        Assert.Equal(PLAYER_MOVEMENT.DEAD, UIManager.i.player.playerMovementState);
    }

    [Fact]
    public void SlidePassesUnderTheCornersSlideObstacle()
    {
        StartRun(97958030);
        Program.Wait(4f);
        Program.Command("swipe up");
        Program.Wait(1.5f);
        Assert.Equal(OBSTACLE_TYPE.SLIDE, UIManager.i.player.currPlatf.patternAttached.attachedObstacles[0].GetComponent<ObstacleScript>().obstacleType);
        Program.Command("swipe down");
        Program.Wait(1f);
        Assert.Contains("running=True", Program.Status());
        Assert.True(UIManager.i.player.playerDistanceRan > 72f);
    }

    [Fact]
    public void TurnAtTheCornerKeepsTheRunGoing()
    {
        StartRun();
        Program.Wait(4f);
        Program.Command("swipe up");
        Program.Wait(2.5f);
        Program.Command("swipe left");
        Program.Wait(3f);
        Assert.Contains("running=True", Program.Status());
    }

    [Fact]
    public void ShieldPickupMakesTripsHarmless()
    {
        Boot.ToMenu(Boot.NewPrefs());
        for (int n = 0; n < 10; n++) Program.Command("click UIManager.ShowTutorialPhase");
        Program.Command("click UIManager.MenuOnBottomButtonClicked 3");
        Program.Wait(2f);
        Program.Command("click UIManager.MenuShopShieldUpgradeAd");
        Program.Command("click UIManager.MenuOnPlayClicked");
        Program.Wait(4f);
        Program.Command("swipe up");
        Program.Wait(1.5f);
        Assert.Equal(PLAYER_MOVEMENT.SPRINTING, UIManager.i.player.playerMovementState);
        Program.Command("swipe right");
        Program.Command("swipe right");
        Assert.Contains("running=True", Program.Status());
    }
}

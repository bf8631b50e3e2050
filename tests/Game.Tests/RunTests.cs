/*
 * Plays real runs in the game scene through simulated swipes and checks deaths, trips, burns,
 * slides, turns, spawning, pooling, input recognition and power-ups. StartRun boots a seeded run,
 * clicks through the tutorial and presses Play, so the same seed always gives the same track. Step
 * steers one short frame at a time, using the player's distance from the current piece's origin to
 * time its jumps, slides and turns. The long tests loop over Step while reading the player and
 * spawning controller singletons. Press feeds raw mouse input to test swipe recognition below the
 * command level.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The run as the example plays it: the menu tutorial is clicked through, then Play.</summary>
public class RunTests
{
    static void StartRun(int seed = 1)
    {
        Program.Start("game", Boot.NewPrefs(), seed);
        // The ten-second wait lets the menu finish loading before the tutorial is clicked through.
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
        // With seed 1 and no input, the run hits the spike after 50 metres with 5 coins and a
        // score of 70.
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
        // A second trip before recovering from the first one kills the player.
        Program.Command("swipe left");
        Assert.Equal(PLAYER_MOVEMENT.DEAD, UIManager.i.player.playerMovementState);
    }

    [Fact]
    public void FireJustAfterATripLeavesThePlayerBurned()
    {
        StartRun();
        Program.Wait(4f);
        Program.Command("swipe up");
        Program.Wait(1.5f);
        Program.Command("swipe left");
        // The fire's trigger burns the player before the trip's slow run begins.
        UIManager.i.player.PlayerBurn();
        Program.Wait(0.6f);
        Assert.Equal(PLAYER_MOVEMENT.BURNED, UIManager.i.player.playerMovementState);
    }

    [Fact]
    public void SlidePassesUnderTheCornersSlideObstacle()
    {
        // This seed puts a slide obstacle on the corner reached after the first jump, so sliding
        // must carry the player past 72 metres.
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

    /// <summary>Plays a frame step as a player would: slides or jumps the corner's obstacle, jumps the spike, takes the turn.</summary>
    static void Step(PlayerController p)
    {
        Program.Wait(0.05f);
        // This is the straight-line distance from the piece's origin, so the windows below are in
        // the same world units along the piece.
        float along = Vector3.Distance(p.trParent.position, p.currPlatf.transform.position);
        PatternController pattern = p.currPlatf.patternAttached;
        // A spike gets a jump only between 13.5 and 14.2 units in, and that check comes before the
        // corner and the turn.
        if (pattern != null && pattern.obstacleSpikePositions.Length > 0 && along > 13.5f && along < 14.2f) Program.Command("swipe up");
        else if (p.currPlatf.platformType == PlatformType.RIGHT && pattern != null && pattern.attachedObstacles.Count > 0 && along > 8.8f && along < 10f && p.playerState == PLAYER_STATE.NONE)
            Program.Command(pattern.attachedObstacles[0].GetComponent<ObstacleScript>().obstacleType == OBSTACLE_TYPE.SLIDE ? "swipe down" : "swipe up");
        else if (p.CAN_SWIPE_ROTATE && along > 12f) Program.Command(p.currPlatf.transform.localScale.x < 0 ? "swipe left" : "swipe right");
    }

    [Fact]
    public void ALongRunKeepsMeetingCornersOnItsPoolsAndPowerUpsComeAgain()
    {
        StartRun();
        PlayerController p = UIManager.i.player;
        SpawningController sc = SpawningController.i;
        int corners = 0, powerUpsBack = 0;
        PlatformScript last = null;
        bool free = true;
        while (p.playerDistanceRan < 1500 && p.playerMovementState != PLAYER_MOVEMENT.DEAD)
        {
            Step(p);
            // The assignment inside the condition counts each newly entered piece once, and only
            // right-hand corners add to corners.
            if (p.currPlatf != last && (last = p.currPlatf).platformType == PlatformType.RIGHT) corners++;
            // powerUpsBack counts each time the available list goes from empty back to non-empty.
            if (!free && sc.availablePowerUps.Count > 0) powerUpsBack++;
            free = sc.availablePowerUps.Count > 0;
        }
        Assert.True(p.playerDistanceRan >= 1500);
        Assert.True(corners >= 10);
        Assert.True(powerUpsBack >= 2);
        // The three pools together must hold between 3 and 9 pieces, so pieces are being returned
        // to them and reused.
        Assert.InRange(sc.poolOfTempleSimple.Count + sc.poolOfSimpleRoads.Count + sc.poolOfSimpleSpikeObstacles.Count, 3, 9);
    }

    [Fact]
    public void ARestartRightAfterAPieceIsShownLeavesEveryPieceItsPattern()
    {
        StartRun();
        PlayerController p = UIManager.i.player;
        SpawningController sc = SpawningController.i;
        int shown = sc.trActivePath.GetComponentsInChildren<PlatformScript>(false).Length;
        while (sc.trActivePath.GetComponentsInChildren<PlatformScript>(false).Length == shown) Program.Wait(EngineHost.FrameStep);
        // The piece and its pattern are hidden while they still spawn.
        Program.Command("click UIManager.GamePauseGame");
        Program.Command("click UIManager.GamePauseRestartGame");
        Program.Command("click UIManager.GamePauseSure");
        PlatformScript last = p.currPlatf;
        // The loop has no increment, because pieces grows only when Step has moved the player onto
        // a new piece, and it stops early if the player dies.
        for (int pieces = 0; pieces < 10 && p.playerMovementState != PLAYER_MOVEMENT.DEAD; )
        {
            Step(p);
            if (p.currPlatf == last) continue;
            last = p.currPlatf;
            pieces++;
            // Every piece entered after the restart must carry a pattern with coins.
            Assert.NotNull(last.patternAttached);
            Assert.NotEmpty(last.patternAttached.attachedCoins);
        }
        Assert.Contains("running=True", Program.Status());
    }

    [Fact]
    public void PiecesAskedForInOneFrameAreEachPlaced()
    {
        StartRun();
        Program.Wait(1f);
        SpawningController sc = SpawningController.i;
        Transform[] ends = new Transform[5];
        for (int n = 0; n < ends.Length; n++)
        {
            ends[n] = new GameObject("End " + n).transform;
            // Five ends 100 units apart, at x 500 to 900, are requested in a single frame.
            ends[n].position = new Vector3(500 + 100 * n, 0, 0);
            sc.SpawnNextPlatform(ends[n], false);
        }
        Program.Wait(1f);
        foreach (Transform end in ends)
            Assert.Contains(sc.trActivePath.GetComponentsInChildren<PlatformScript>(false), x => x.transform.position == end.position);
    }

    /// <summary>A finger pressed, moved by that much, held a few frames and lifted.</summary>
    static void Press(Vector3 move)
    {
        // The press starts at the screen's centre and holds the offset for four frames, then two
        // more frames let the release be recognized.
        Vector3 at = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        EngineHost.SetMouse(at, true);
        Program.Wait(EngineHost.FrameStep);
        for (int n = 0; n < 4; n++)
        {
            EngineHost.SetMouse(at + move, true);
            Program.Wait(EngineHost.FrameStep);
        }
        EngineHost.SetMouse(at + move, false);
        Program.Wait(2 * EngineHost.FrameStep);
    }

    [Fact]
    public void TapsAndAShortDragAreNoSwipes()
    {
        StartRun();
        Program.Wait(2f);
        // A drag of 5% of the screen height is too short to count as a swipe, so the player must
        // not jump.
        Press(Vector3.up * (Screen.height * 0.05f));
        Assert.Equal(PLAYER_STATE.NONE, UIManager.i.player.playerState);
        Press(Vector3.zero);
        Press(Vector3.zero);
        Assert.Contains("running=True", Program.Status());
        // Recognized after the swipe's duration instead of its length, a tap still has no direction.
        typeof(SwipeController).GetField("recognizeOnMinimalLength", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SceneBuilder.FindAll(typeof(SwipeController)).Single(), false);
        Press(Vector3.zero);
        Press(Vector3.zero);
        Assert.Contains("running=True", Program.Status());
        Program.Command("swipe up");
        // The swipe command still works after the switch and makes the player jump.
        Assert.Equal(PLAYER_STATE.JUMPING, UIManager.i.player.playerState);
    }

    [Fact]
    public void AHeadStartSprintsThroughTheCorners()
    {
        Boot.ToMenu(Boot.NewPrefs());
        X.i.tutorialOn = false;
        // Upgrade 4 at level 1 is the head start here, and after 20 seconds the player must still
        // be sprinting past 250 metres.
        X.i.upgrades[4].upgLevel = 1;
        Program.Command("click UIManager.MenuOnPlayClicked");
        Program.Wait(20f);
        Assert.Equal(PLAYER_MOVEMENT.SPRINTING, UIManager.i.player.playerMovementState);
        Assert.True(UIManager.i.player.playerDistanceRan > 250f);
    }

    [Fact]
    public void ShieldPickupMakesTripsHarmless()
    {
        Boot.ToMenu(Boot.NewPrefs());
        for (int n = 0; n < 10; n++) Program.Command("click UIManager.ShowTutorialPhase");
        Program.Command("click UIManager.MenuOnBottomButtonClicked 3");
        Program.Wait(2f);
        // Buying the shield on the shop screen makes the run start sprinting, so two turns with no
        // corner leave it running.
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

using System;
using UnityEngine;

/// <summary>
/// Sits on the player's collider object, a child of the player, and turns what the player touches
/// into game events: coins, power-ups, the chest, obstacles, fire, the spike and tunnel zones, the
/// tutorial zones and the platform's spawning, turning and starting colliders. Animation events
/// reach it through EventForwarder and go on to the player.
/// </summary>
public class PlayerTriggerScript : MonoBehaviour
{
    /// <summary>
    /// Identity of the spawning collider that spawned last, so each spawns one piece; -1 after a
    /// reset.
    /// </summary>
    public int lastSpawnFrom = -1;

    /// <summary>
    /// The piece the player left last, despawned when the next one is left; null after a reset.
    /// </summary>
    public PlatformScript passedPlatf;

    private PlayerController player;

    const string strSil = "SilverCoin";
    const string strGol = "GoldCoin";
    const string strFire = "Fire";
    const string strTut = "Tutorial";
    const string strTunel = "Tunel";

    void Awake()
    {
        player = GetComponentInParent<PlayerController>();
    }

    void OnTriggerEnter(Collider other)
    {
        Touch(other.gameObject);
    }

    /// <summary>
    /// Leaving a turn zone while the turn is still open means the turn was missed; a death that
    /// follows is a rotation death, which Revive undoes by taking the turn.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        PlatformScript platform = other.GetComponentInParent<PlatformScript>();
        if (platform != null && player.CAN_SWIPE_ROTATE && Array.IndexOf(platform.rotatePosColliders, other.gameObject) >= 0)
        {
            player.CAN_SWIPE_ROTATE = false;
            player.ROTATION_DEATH = true;
        }
    }

    /// <summary>
    /// Collects an object the player did not touch itself, such as a coin pulled in by the magnet.
    /// </summary>
    public void ExternalTriggerCall(GameObject obj)
    {
        Touch(obj);
    }

    public void JumpEndedEvent()
    {
        player.JumpEndedEvent();
    }

    /// <summary>
    /// Sent at the end of the burn animation.
    /// </summary>
    public void PlayerDieEvent()
    {
        player.Die();
    }

    void Touch(GameObject obj)
    {
        if (player.playerMovementState == PLAYER_MOVEMENT.DEAD) return;
        Transform t = obj.transform;
        SpawningController sc = SpawningController.i;

        CoinRotation coin = t.GetComponentInParent<CoinRotation>();
        if (coin != null)
        {
            // The tag set by the pattern gives the value: bronze 1, silver 2, gold 3.
            int value = coin.gameObject.CompareTag(strGol) ? 3 : coin.gameObject.CompareTag(strSil) ? 2 : 1;
            coin.gameObject.SetActive(false);
            UIManager.i.GameCollectCoin(value, coin.transform.position);
            ObjectivesController.i.distanceWithoutCoin = player.playerDistanceRan;
            return;
        }

        SpikeTrigger spike = obj.GetComponent<SpikeTrigger>();
        if (spike != null)
        {
            spike.SpikeIn();
            AudioManager.i.PlaySound(SND_GM.SPIKE);
            return;
        }
        if (obj.CompareTag(strFire))
        {
            player.PlayerBurn();
            return;
        }
        if (obj.CompareTag(strTunel))
        {
            player.EnteringTunel();
            sc.TunelEnter();
            return;
        }
        if (obj.CompareTag(strTut))
        {
            // Each zone of the first tutorial game slows the run for the next expected swipe.
            if (X.i.TUTORIAL_GAME_1 && !X.i.TUTORIAL_GAME_2 && !player.SLOWING_DOWN) player.TutorialSlowDown();
            return;
        }

        ChestCollectEffect chest = t.GetComponentInParent<ChestCollectEffect>();
        if (chest != null)
        {
            CollectChest(chest);
            return;
        }

        if (Within(t, sc.magnetSpawned))
        {
            CollectPowerUp(sc.magnetSpawned, ObjectiveType.COLLECT_MAGNET);
            player.Magnet(X.i.MAGNED_DURATION);
            return;
        }
        if (Within(t, sc.invulnerabilitySpawned))
        {
            CollectPowerUp(sc.invulnerabilitySpawned, ObjectiveType.COLLECT_INVULNERABILITY);
            player.Invulnerability(X.i.INVULNERABILITY_DURATION);
            return;
        }
        if (Within(t, sc.idolSpawned))
        {
            CollectPowerUp(sc.idolSpawned, ObjectiveType.COLLECT_IDOL);
            UIManager.i.GameCollectIdol();
            return;
        }

        ObstacleScript obstacle = t.GetComponentInParent<ObstacleScript>();
        if (obstacle != null)
        {
            HitObstacle(obstacle);
            return;
        }

        PlatformScript platform = t.GetComponentInParent<PlatformScript>();
        if (platform == null) return;
        if (obj == platform.spawningColliderLeft || obj == platform.spawningColliderRight)
        {
            if (lastSpawnFrom == obj.GetHashCode()) return;
            lastSpawnFrom = obj.GetHashCode();
            obj.SetActive(false);
            // The left collider spawns at the first end, the right one (T pieces) at the second.
            sc.SpawnNextPlatform(platform.endOfPlatformPosition[obj == platform.spawningColliderRight ? 1 : 0], false);
        }
        else if (Array.IndexOf(platform.rotatePosColliders, obj) >= 0)
        {
            // A sprinting player takes the turn by itself, the way Revive takes a missed one: a
            // corner's mirrored side, either side of a T.
            if (player.playerMovementState != PLAYER_MOVEMENT.SPRINTING) player.CAN_SWIPE_ROTATE = true;
            else if (platform.platformType == PlatformType.RIGHT ? platform.transform.localScale.x > 0 : UnityEngine.Random.value > 0.5f) platform.platformPath.TurnRight();
            else platform.platformPath.TurnLeft();
        }
        else
        {
            PathTrail trail = platform.platformPath;
            PathPart part = null;
            if (trail.mainPart.startingCollider == obj) part = trail.mainPart;
            else if (trail.hasCrossing && trail.rightPathPart.startingCollider == obj) part = trail.rightPathPart;
            else if (trail.hasCrossing && trail.leftPathPart.startingCollider == obj) part = trail.leftPathPart;
            if (part == null) return;

            obj.SetActive(false);
            player.ROTATION_DEATH = false;
            if (platform != player.currPlatf)
            {
                // The piece before the one being left is behind the camera, out of sight: it goes
                // back to its pool with its pattern and power-up.
                if (passedPlatf != null) passedPlatf.DespawnPlatform();
                passedPlatf = player.currPlatf;
            }
            player.currPlatf = platform;
            player.PathChanged(part);
            // Reaching a piece past the tutorial course after its last step ends the first
            // tutorial game.
            if (X.i.TUTORIAL_GAME_1 && !X.i.TUTORIAL_GAME_2 && player.tutorialPhase >= 8 && !platform.gameObject.CompareTag(strTut)) X.i.TUTORIAL_GAME_2 = true;
        }
    }

    /// <summary>
    /// The first chest touched in a run is found: its level comes from its place in the
    /// spawner's chest list (bronze, silver, golden), and the result hands it over on the way back
    /// to the menu.
    /// </summary>
    void CollectChest(ChestCollectEffect chest)
    {
        if (player.playerFoundChest != CHEST_LEVEL.NONE) return;
        for (int i = 0; i < SpawningController.i.availableChests.Count; i++)
            if (Within(chest.transform, SpawningController.i.availableChests[i])) player.playerFoundChest = CHEST_LEVEL.BRONZE + i;
        if (player.playerFoundChest == CHEST_LEVEL.NONE) return;

        chest.objBeforeChestCollider.SetActive(false);
        UIManager.i.GAME_GIVE_CHEST = true;
        UIManager.i.GameShowChestInUpperPanel();
        UIManager.i.GameChestCollected();
        AudioManager.i.PlaySound(SND_GM.CHEST_COLLECT);
        chest.CollectChest();
    }

    /// <summary>
    /// The power-up leaves the road; the pattern puts it back into the spawn pool when it despawns.
    /// </summary>
    void CollectPowerUp(GameObject powerUp, ObjectiveType type)
    {
        powerUp.SetActive(false);
        AudioManager.i.PlaySound(SND_GM.COLLECTABLE);
        ObjectivesController.i.AddValue(ObjectiveType.COLLECT_POWER_UP, 1);
        ObjectivesController.i.AddValue(type, 1);
        ObjectivesController.i.distanceWithoutPowerUp = player.playerDistanceRan;
    }

    /// <summary>
    /// Jump obstacles, spikes and trips are cleared by jumping, slide obstacles by sliding. A trip
    /// obstacle loses its first child when hit; a "Bomberman" one explodes instead of tripping.
    /// </summary>
    void HitObstacle(ObstacleScript obstacle)
    {
        bool jumping = player.playerState == PLAYER_STATE.JUMPING;
        switch (obstacle.obstacleType)
        {
            case OBSTACLE_TYPE.JUMP:
            case OBSTACLE_TYPE.JUMP_SMALL:
            case OBSTACLE_TYPE.SPIKE:
                if (!jumping) player.DieSpecially(false);
                break;
            case OBSTACLE_TYPE.SLIDE:
            case OBSTACLE_TYPE.SLIDE_SMALL:
                if (player.playerState != PLAYER_STATE.SLIDING) player.DieSpecially(false);
                break;
            case OBSTACLE_TYPE.TRIP:
                if (jumping) break;
                obstacle.transform.GetChild(0).gameObject.SetActive(false);
                if (obstacle.name.Contains("Bomberman"))
                {
                    ObjectivesController.i.AddValue(ObjectiveType.HIT_BOMB, 1);
                    AudioManager.i.PlaySound(SND_GM.EXPLODE);
                    player.DieSpecially(true);
                }
                else player.Trip();
                break;
        }
    }

    static bool Within(Transform t, GameObject root)
    {
        for (; t != null; t = t.parent) if (t.gameObject == root) return true;
        return false;
    }
}

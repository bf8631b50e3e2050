/*
 * Keeps run-wide state in static fields that any script can read or change without a reference,
 * and scrolls the waterfall and sea materials. Static values belong to the type, so they outlive
 * scene reloads and change only when code assigns them. Start copies the power-up starter
 * distances set in the inspector into their statics, and FixedUpdate advances one shared offset
 * that both materials read.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
	public static Vector3 PLAYER_POSITION_OF_MIDDLE = Vector3.zero;

	public static int PLAYER_POSITION_ON_LINE = 0;

	public static int CURRENT_PLAYER = 1;

	public static int GAME_DIFFICULTY = 0;

	public static int DIFFICULTY_INCREMENTATOR = 22;

	public static int NEXT_DIFFICULTY = 18;

	public static int CURRENT_DIFFICULTY_COUNTER = 0;

	public static float DISTANCE_WITH_MAGNET = 0f;

	public static int DISTANCE_WITH_MAGNET_STARTER = 0;

	public static float DISTANCE_WITH_INVULNERABILITY = 0f;

	public static int DISTANCE_WITH_INVULNERABILITY_STARTER = 0;

	public static bool MAGNET_ON = false;

	public static bool MAGNET_ON_PLAYER_ABILITY = false;

	public static bool INVULNERABILITY_ON = false;

	public static bool INVULNERABILITY_ON_PLAYER_ABILITY = false;

	public static bool HEADSTART_AVAILABLE = false;

	public static int DISTANCE_FOR_ADDING_DOUBLE = 1500;

	public static int DISTANCE_FOR_ADDING_TRIPPLE = 3000;

	public static bool CAN_SPAWN_DOUBLE = false;

	public static bool CAN_SPAWN_TRIPPLE = false;

	public static PatternType CURRENT_PATTERN_TYPE = PatternType.CLASSIC;

	public static PlatformTheme CURRENT_PLATFORM_THEME = PlatformTheme.NORMAL;

	public static bool IS_ON_WOODEN = false;

	public static int SEGMENT_COUNTER = 0;

	public static int CURRENT_ENVIRONMENT = 1;

	public static bool CHANGING_FORWARD = true;

	public static PLAYER_ABIL PLAYER_ABILITY = PLAYER_ABIL.IDOL;

	public static bool PLAYER_ABILITY_ACTIVE = false;

	public static int REVIVE_COUNT = 1;

	public Material waterfallMat;

	public int distanceInvulnerabilityStarter;

	public int distanceMagnetStarter;

	public Material seaMat;

	public int speedOfWaves;

	private float _fWaterfallOffset;

	private void Start()
	{
		// Until this runs, both starter statics keep their default of 0.
		DISTANCE_WITH_INVULNERABILITY_STARTER = distanceInvulnerabilityStarter;
		DISTANCE_WITH_MAGNET_STARTER = distanceMagnetStarter;
	}

	private void FixedUpdate()
	{
		// The offset grows by 0.01 on each physics step. The waterfall texture moves by 1.1 times
		// the offset and the sea bump map by -0.1 times it, so the two scroll in opposite
		// directions.
		_fWaterfallOffset += 0.01f;
		waterfallMat.SetTextureOffset("_MainTex", new Vector2(0f, _fWaterfallOffset * 1.1f));
		seaMat.SetTextureOffset("_BumpMap", new Vector2(0f, _fWaterfallOffset * -0.1f));
		if (_fWaterfallOffset >= 5000f)
		{
			_fWaterfallOffset = -1000f;
		}
	}
}

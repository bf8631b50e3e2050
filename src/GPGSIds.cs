/*
 * Holds the string identifiers for achievements and for the two leaderboards, as compile-time
 * constants that other code passes wherever an achievement or leaderboard must be named. Nothing
 * is computed or stored at run time; the class only groups these names in one place.
 */
using UnityEngine;

/// <summary>
/// Being static with only const members, it cannot be instantiated, and each value is copied into
/// calling code when that code compiles, so edited values apply only after callers rebuild.
/// </summary>
public static class GPGSIds 
{	
	public const string achievement_impatient = "ACHIEVEMENT_IMPATIENT_ID";
	public const string achievement_novice = "ACHIEVEMENT_NOVICE_ID";
	public const string achievement_10k_runner = "ACHIEVEMENT_10K_RUNNER_ID";
	public const string achievement_headstart = "ACHIEVEMENT_HEADSTART_ID";
	/// <summary>
	/// Leaderboard and achievement identifiers are interleaved; the order has no meaning because
	/// each is looked up by name.
	/// </summary>
	public const string leaderboard_best_distance = "LEADERBOARD_BEST_DISTANCE_ID";
	public const string achievement_skilled = "ACHIEVEMENT_SKILLED_ID";
	public const string achievement_dedicated = "ACHIEVEMENT_DEDICATED_ID";
	public const string achievement_necromancer = "ACHIEVEMENT_NECROMANCER_ID";
	public const string achievement_grand_master = "ACHIEVEMENT_GRAND_MASTER_ID";
	public const string achievement_5k_runner = "ACHIEVEMENT_5K_RUNNER_ID";
	public const string achievement_100k_runner = "ACHIEVEMENT_100K_RUNNER_ID";
	public const string achievement_treasure_hunter = "ACHIEVEMENT_TREASURE_HUNTER_ID";
	public const string achievement_collector = "ACHIEVEMENT_COLLECTOR_ID";
	public const string achievement_interested = "ACHIEVEMENT_INTERESTED_ID";
	public const string achievement_numismatist = "ACHIEVEMENT_NUMISMATIST_ID";
	public const string achievement_addicted = "ACHIEVEMENT_ADDICTED_ID";
	public const string achievement_master = "ACHIEVEMENT_MASTER_ID";
	public const string achievement_hooked = "ACHIEVEMENT_HOOKED_ID";
	public const string achievement_marathoner = "ACHIEVEMENT_MARATHONER_ID";
	public const string achievement_greedy = "ACHIEVEMENT_GREEDY_ID";
	public const string achievement_banker = "ACHIEVEMENT_BANKER_ID";
	public const string achievement_experienced = "ACHIEVEMENT_EXPERIENCED_ID";
	public const string leaderboard_best_score = "LEADERBOARD_BEST_SCORE_ID";
	public const string achievement_engaged = "ACHIEVEMENT_ENGAGED_ID";
}

/*
 * Moves the object toward the player while killPlayer is set, and roars each time it is enabled;
 * KillEmAll then makes the player die and ends the chase.
 */
using UnityEngine;

public class KingKongKillScript : MonoBehaviour
{
	public PlayerController_1 runningScripts;

	public bool killPlayer;

	public void KillEmAll()
	{
		runningScripts.PlayerDie(burn: false);
		killPlayer = false;
	}

	private void OnEnable()
	{
		AudioControllerScript.Instance.PlayRoar();
		killPlayer = false;
	}

	public void KillPlayer()
	{
		killPlayer = true;
	}

	private void FixedUpdate()
	{
		if (killPlayer)
		{
			transform.position = Vector3.Lerp(transform.position, runningScripts.transform.position, Time.deltaTime * 5f);
		}
	}
}

/*
 * Spins the object 8 degrees around its local up axis every rendered frame.
 */
using UnityEngine;

public class CoinInDailyRewardRotation : MonoBehaviour
{
	private void Update()
	{
		transform.Rotate(Vector3.up * 8f);
	}
}

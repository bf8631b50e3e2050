/*
 * Turns the object by -3 degrees around its local z axis on each physics step.
 */
using UnityEngine;

public class FishRotate : MonoBehaviour
{
	private void FixedUpdate()
	{
		transform.Rotate(0f, 0f, -3f);
	}
}

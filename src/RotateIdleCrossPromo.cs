/*
 * Turns the object 2 degrees about negative z each physics step.
 */
using UnityEngine;

public class RotateIdleCrossPromo : MonoBehaviour {

	void FixedUpdate () {
		transform.Rotate (Vector3.back * 2f);
	}
}

/*
 * Every frame, keeps this object 5.81 units below waterTransform[0], sharing its x and z.
 */
using UnityEngine;

public class WaterMovementScript : MonoBehaviour {
	public Transform[] waterTransform;
	// Update is called once per frame
	void Update () {
		transform.position=new Vector3(waterTransform[0].position.x,waterTransform[0].position.y-5.81f,waterTransform[0].position.z);
	}
}

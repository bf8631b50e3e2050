using UnityEngine;

public class PlayButtonRotate : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // One degree per rendered frame, so speed follows frame rate.
        transform.Rotate(Vector3.back);
	}
}

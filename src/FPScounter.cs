/*
 * Draws a smoothed frame time and frame rate in the screen's top-left corner, using unscaled time
 * so that timeScale changes do not skew it.
 */
using UnityEngine;

public class FPScounter : MonoBehaviour
{
	float deltaTime = 0.0f;

	// Update is called once per frame
	void Update()
	{
		// Each frame closes 10% of the gap between the average and the new frame time.
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
	}

	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;
		GUIStyle style = new GUIStyle();

		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 100;
		style.normal.textColor = new Color(0f, 0f, 0.5f, 1f);

		float ms = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", ms, fps);
		GUI.Label(rect, text, style);
	}
}

/*
 * Pressing M saves a screenshot at the data path plus filePath, named by UTC timestamp, at size
 * times screen resolution, and logs the path.
 */
using System;
using UnityEngine;

public class ScreenShot : MonoBehaviour
{
    public int size = 1;
    public string filePath;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            string timestamp = DateTime.UtcNow.ToString("yyyy-MM-dd_HH-mm-ss");
            ScreenCapture.CaptureScreenshot(Application.dataPath + filePath + "/" + timestamp + ".png", size);
            Log.State("Screen captured: " + Application.dataPath + filePath + "/" + timestamp + ".png" + " at " + size + "x resolution");
        }
    }
}

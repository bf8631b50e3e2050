/*
 * Picks LOW or HIGH rendering quality from the GPU name and applies it to the main camera. Awake
 * runs the name test first. For LOW it switches Camera.main to vertex-lit rendering with stronger
 * ambient light, and for HIGH to the player settings path. It then writes the device name, the
 * quality and the path into textMesh.
 */
using TMPro;
using UnityEngine;

public class GraphicsSettingsController : MonoBehaviour
{
	public TextMeshPro textMesh;

	private QualityMode quality = QualityMode.HIGH;

	private void Awake()
	{
		SetGraphicsFilter();
		if (quality == QualityMode.LOW)
		{
			Camera.main.renderingPath = RenderingPath.VertexLit;
			RenderSettings.ambientIntensity = 2.2f;
		}
		else
		{
			Camera.main.renderingPath = RenderingPath.UsePlayerSettings;
		}
		textMesh.text = $"{SystemInfo.graphicsDeviceName}  {quality}   {Camera.main.renderingPath}";
	}

	private void SetGraphicsFilter()
	{
		// Each test looks for a lowercase substring anywhere in the name; names from unlisted
		// vendors get HIGH, and any name containing powervr gets LOW.
		if (SystemInfo.graphicsDeviceName.ToLower().Contains("adreno"))
		{
			if (SystemInfo.graphicsDeviceName.ToLower().Contains("320") || SystemInfo.graphicsDeviceName.ToLower().Contains("130") || SystemInfo.graphicsDeviceName.ToLower().Contains("200") || SystemInfo.graphicsDeviceName.ToLower().Contains("203") || SystemInfo.graphicsDeviceName.ToLower().Contains("205") || SystemInfo.graphicsDeviceName.ToLower().Contains("302") || SystemInfo.graphicsDeviceName.ToLower().Contains("304") || SystemInfo.graphicsDeviceName.ToLower().Contains("305") || SystemInfo.graphicsDeviceName.ToLower().Contains("306") || SystemInfo.graphicsDeviceName.ToLower().Contains("308"))
			{
				quality = QualityMode.LOW;
			}
			else
			{
				quality = QualityMode.HIGH;
			}
		}
		else if (SystemInfo.graphicsDeviceName.ToLower().Contains("mali"))
		{
			// A name containing 400 counts as LOW only if it also lacks mp4 and mp2, so "mali-400
			// mp2" stays HIGH.
			if (SystemInfo.graphicsDeviceName.ToLower().Contains("604") || SystemInfo.graphicsDeviceName.ToLower().Contains("624") || SystemInfo.graphicsDeviceName.ToLower().Contains("200") || SystemInfo.graphicsDeviceName.ToLower().Contains("300") || (SystemInfo.graphicsDeviceName.ToLower().Contains("400") && !SystemInfo.graphicsDeviceName.ToLower().Contains("mp4") && !SystemInfo.graphicsDeviceName.ToLower().Contains("mp2")))
			{
				quality = QualityMode.LOW;
			}
			else
			{
				quality = QualityMode.HIGH;
			}
		}
		else if (SystemInfo.graphicsDeviceName.ToLower().Contains("powervr"))
		{
			quality = QualityMode.LOW;
		}
		else
		{
			quality = QualityMode.HIGH;
		}
	}
}

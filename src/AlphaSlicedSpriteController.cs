using UnityEngine;

/// <summary>
/// Start and Update are empty, so alpha is never applied here.
/// </summary>
public class AlphaSlicedSpriteController : MonoBehaviour
{
	public float alpha;
	Color color;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}

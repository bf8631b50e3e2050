using UnityEngine;
using TMPro;

public class TextMeshProAlpha : MonoBehaviour
{
	public float alphaValue;

	private TextMeshPro _text;
	// Use this for initialization
	void Start()
	{
		_text = gameObject.GetComponent<TextMeshPro>();
	}

	// Update is called once per frame
	void Update()
	{
		// Writing only on change avoids rebuilding the text colour every frame, so animating
		// alphaValue fades it.
		if (alphaValue != _text.color.a)
		{
			_text.color = new Color(_text.color.r, _text.color.g, _text.color.b, alphaValue);
		}
	}
}

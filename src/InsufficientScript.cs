/*
 * Flashes the TextMeshPro text red and white in turn, ten 0.08 s steps (about 0.8 s), then
 * restores the color read in Start.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class InsufficientScript : MonoBehaviour
{
    private TextMeshPro _textMesh;

    private Color _startColor;

    // Use this for initialization
    void Start()
    {
        _textMesh = GetComponent<TextMeshPro>();
        _startColor = _textMesh.color;
    }

    public IEnumerator TextBlik()
    {
        for (int i = 0; i < 10; i++)
        {
            if(i % 2 == 0)
            {
                _textMesh.color = Color.red;
            }
            else
            {
                _textMesh.color = Color.white;
            }            
            yield return new WaitForSeconds(0.08f);
        }
        // _textMesh and _startColor are filled in Start, so StartBlinking must not be called
        // before Start has run.
        _textMesh.color = _startColor;
    }
    
    public void StartBlinking()
    {
        StartCoroutine(TextBlik());
    }
}
